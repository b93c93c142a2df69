using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;

namespace KLboxInbetriebnahme.Tests
{
    /// <summary>
    /// The parts joined as MainViewModel.Connect joins them: shipped devices, content, manuals, timer.
    /// </summary>
    public class Connected
    {
        // Connect's name checks in their order, and the content folder of each family (a box has none).
        private static readonly string[] Names = { "Aon LT", "Box", "EVVIVO-100", "EVVIVO-LT" };
        private static readonly string[] Contents = { "ControllerContent", null, "KL100Content", "ControllerContentGen2" };

        public Model.Model Model;
        public Device Device;
        public string Content;
        public bool ConnectionLost;
        // The elements as read (the timer drops one whose read throws: ParameterSingleError on Linux).
        public List<ParameterBase> Elements;

        // "USB" or "HESPV2" with the device files of HERMESDevices/folder (null: HERMESDevices).
        public static Connected Connect(string how, string folder)
        {
            HERMESParaInterface paraInt = new HERMESParaInterface();
            string oldDir = Environment.GetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable);
            Environment.SetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable,
                folder == null ? null : Path.Combine(AppContext.BaseDirectory, "HERMESDevices", folder));
            try
            {
                if (how == "USB")
                {
                    paraInt.UsbLookForDevices(0x24A8, -1);
                    paraInt.UsbLookForDevices(0x1252, -1);
                }
                else
                    paraInt.HeSpV2LookForDevices("COM1", 1, 1, true, false);
            }
            finally
            {
                Environment.SetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable, oldDir);
            }

            Connected c = new Connected();
            int family = -1;
            foreach (Device device in paraInt.Devices)
            {
                device.DeviceInitialize(true, device.ConnectionType == Device.CommInterfaceType.Serial);
                int match = Array.FindIndex(Names, n => device.Name.Contains(n));
                if (match == 1)
                    return null;
                // A later family replaces an earlier one, as in Connect.
                if (match > family)
                {
                    family = match;
                    c.Device = device;
                }
            }
            if (family < 0)
                return null;

            c.Content = Contents[family];
            c.Model = KLboxInbetriebnahme.Model.Model.ReadFromDir(Path.Combine(AppContext.BaseDirectory, c.Content));
            c.Model.OnDeviceConnectionLost = (s, e) => c.ConnectionLost = true;
            c.Model = KLboxInbetriebnahme.Model.Model.AddDokumentationParameter(c.Model, Path.Combine(AppContext.BaseDirectory, "Dokumentation"));
            c.Elements = new List<ParameterBase>(c.Model.CompleteParameterList);
            c.Model.Initialize(paraInt, c.Device);
            // Once the last element is visible, the timer has gone through the whole list.
            ParameterBase last = c.Elements[c.Elements.Count - 1];
            if (!WaitFor(() => last.IsElementVisible))
                throw new TimeoutException("The model's timer did not read the list.");
            return c;
        }

        public T Find<T>(string name) where T : ParameterBase
        {
            return Elements.OfType<T>().First(p => p.Name == name);
        }

        public string Get(ushort id, ushort sub)
        {
            return TestDevice.Get(Device, id, sub);
        }

        public string All(ushort id)
        {
            return string.Join("|", Device.Parameters[id].ReadFromDevice<string>());
        }

        public void Write(EditableParameterBase para)
        {
            Model.WriteParameterToDevice(para);
        }

        // A group's enter or leave actions, as MainViewModel runs them.
        public void Run(List<ParameterGroupAction> actions)
        {
            foreach (ParameterGroupAction action in actions)
            {
                switch (action.Command)
                {
                    case "ParaAccessWrite":
                        ParameterFloat writeablePar = new ParameterFloat();
                        ushort paraId;
                        bool successfull = ushort.TryParse(action.ParaId, out paraId);
                        writeablePar.ParaId = paraId;
                        successfull &= ushort.TryParse(action.SubId, out paraId);
                        writeablePar.SubId = paraId;
                        writeablePar.RawValue = action.Value;
                        if (successfull)
                            Model.WriteParameterToDevice(writeablePar);
                        break;
                    case "ConnectDevice":
                        HERMESParaInterface heSPPara = new HERMESParaInterface();
                        byte addr;
                        byte.TryParse(action.ConnectAddr, out addr);
                        if (Model.SerialInterfacePortString != string.Empty)
                            if (heSPPara.HeSpV2LookForDevices(Model.SerialInterfacePortString, addr, addr, true, true) > 0)
                                Model.InitializeHespDevice(heSPPara, heSPPara.Devices[0]);
                        break;
                    case "DisconnectDevice":
                        Model.SerialParaInterface.ShutDown();
                        Model.DeInitializeHespDevice();
                        break;
                }
            }
        }

        // Polls for up to 3 s: the model reads the device every 100 ms.
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150; i++)
            {
                if (condition())
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }
    }
}
