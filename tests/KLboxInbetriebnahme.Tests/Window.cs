using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;
using KLboxInbetriebnahme.ViewModel;

// HERMES_DEVICE_DIR is process-wide: the tests that set it must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace KLboxInbetriebnahme.Tests
{
    /// <summary>
    /// The program's own MainViewModel with the shipped content and simulated devices, driven by
    /// the commands that MainWindow.xaml.cs sends.
    /// </summary>
    internal class Window
    {
        public readonly MainViewModel Vm = new MainViewModel();

        // The menu as Connect read it. The timer drops an element whose read throws: on Linux
        // ParameterSingleError, which needs WPF's dispatcher.
        public List<ParameterBase> Read = new List<ParameterBase>();

        /// <summary>
        /// The ConnectCommand ("USB" or "HESPV2") with the device files of the folder (null: the
        /// shipped HERMESDevices, else a subfolder of it or a path); then waits for the first
        /// whole pass of the model's timer.
        /// </summary>
        public static Window Connect(string how, string folder = null)
        {
            Window w = new Window();
            w.Vm.PropertyChanged += (s, e) =>
            {
                // Connect pops the connection view before Initialize starts the timer.
                if (e.PropertyName == "IsBackButtonVisible" && w.Read.Count == 0)
                    w.Read.AddRange(w.Model.CompleteParameterList);
            };
            w.Reconnect(how, folder);
            return w;
        }

        public void Reconnect(string how, string folder = null)
        {
            string oldDir = Environment.GetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable);
            Environment.SetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable,
                folder == null ? null : Path.Combine(AppContext.BaseDirectory, "HERMESDevices", folder));
            try
            {
                Vm.ConnectCommand.Execute(how);
            }
            finally
            {
                Environment.SetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable, oldDir);
            }
            if (Read.Count > 0 && !WaitFor(() => Model.CompleteParameterList.Last().IsElementVisible))
                throw new TimeoutException("The model's timer did not read the menu.");
        }

        /// <summary>
        /// A copy of the shipped Gen2 device whose command parameters keep what is written, so that
        /// a test reads what the program wrote before the timer's poll would reset it.
        /// </summary>
        public static string KeepingCommands()
        {
            string folder = Path.Combine(Path.GetTempPath(), "klbox-devices-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "HERMESDevices", "Gen2.xml"));
            File.WriteAllText(Path.Combine(folder, "Gen2.xml"), text.Replace(" Command=\"true\"", ""));
            return folder;
        }

        // The model that Connect read (no public member shows it).
        public Model.Model Model
        {
            get
            {
                return (Model.Model)typeof(MainViewModel).GetField("KLboxModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Vm);
            }
        }

        public Device Device
        {
            get { return Model.ParaInterface.Devices[0]; }
        }

        public string Get(ushort id, ushort sub = 0)
        {
            return Device.Parameters[id].ReadFromDevice<string>(sub);
        }

        public ViewTypeViewModelBase View
        {
            get { return (ViewTypeViewModelBase)Vm.SelectedView; }
        }

        /// <summary>
        /// The entries of the lists that the view on top shows.
        /// </summary>
        public IEnumerable<ParameterBase> Shown
        {
            get
            {
                if (View is HomeViewTypeViewModel)
                    return Vm.HomeLeftGroupsParameter.Concat(Vm.HomeRightGroupsParameter);
                if (View is ParameterGroupViewTypeViewModel)
                    return Vm.ParameterGroupsParameter;
                return Vm.ChildrenOfSelectedParameter;
            }
        }

        /// <summary>
        /// Clicks the shown entries of these names, one after the other; returns the last.
        /// </summary>
        public T Open<T>(params string[] names) where T : ParameterBase
        {
            ParameterBase entry = null;
            foreach (string name in names)
            {
                entry = Shown.First(p => p.Name == name);
                Click(entry);
            }
            return (T)entry;
        }

        // ParameterItem_Click.
        public void Click(ParameterBase parameter)
        {
            ViewTypeViewModelBase view = Vm.ViewStack.Peek();
            Vm.SelectedParameter = parameter;
            Vm.ChangeViewCommand.Execute("Edit");
            if (Vm.ViewStack.Peek() == view)
                Vm.SelectedParameter = view.Parameter;
        }

        // OkButton_Click.
        public void Ok()
        {
            if (Vm.SelectedView is MessageViewTypeViewModel && !(Vm.EditParameter is EditableParameterBase))
                Vm.EditParameterCommand.Execute("MessageOk");
            else
                Vm.EditParameterCommand.Execute("Inherit");
        }

        public void Back()
        {
            Vm.ChangeViewCommand.Execute("Back");
        }

        public void Home()
        {
            Vm.ChangeViewCommand.Execute("Home");
        }

        // Polls for up to 5 s: the model reads the device every 100 ms.
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 250; i++)
            {
                if (condition())
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }
    }
}
