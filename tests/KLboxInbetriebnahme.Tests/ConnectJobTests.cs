using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;
using KLboxInbetriebnahme.ViewModel;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class ConnectJobTests
    {
        // Jobs 1 and 24: the window and the four language dictionaries are compiled into the
        // program; the view model starts with the connection view on top of Home.
        [Fact]
        public void Job01_24_StartShowsTheConnectionView()
        {
            List<string> keys = new List<string>();
            using (Stream stream = typeof(Model.Model).Assembly.GetManifestResourceStream("KLboxInbetriebnahme.g.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
            {
                foreach (DictionaryEntry entry in reader)
                    keys.Add((string)entry.Key);
            }
            Assert.Contains("mainwindow.baml", keys);
            foreach (string language in new string[] { "de", "en", "fr", "es" })
                Assert.Contains("resources/dictionary." + language + ".baml", keys);

            MainViewModel vm = new MainViewModel();
            Assert.IsType<ConnectionViewTypeViewModel>(vm.SelectedView);
            Assert.IsType<HomeViewTypeViewModel>(vm.ViewStack.Last());
            Assert.False(vm.IsBackButtonVisible || vm.IsHomeButtonVisible || vm.IsOkButtonVisible);
        }

        // Job 2: the family is chosen by the device name; Home shows its menu with the device's values.
        [Fact]
        public void Job02_UsbConnectShowsTheFamilysMenu()
        {
            Window gen2 = Window.Connect("USB");
            Assert.IsType<HomeViewTypeViewModel>(gen2.View);
            Assert.Equal(new string[] { "Anzeige", "Einstellungen", "Service" }, gen2.Shown.Select(p => p.Name));
            Assert.Equal("LT2-2403-00187", gen2.Open<ReadOnlyParameterString>("Anzeige", "Geräteinformation", "Seriennummer").Value);

            Window kl100 = Window.Connect("USB", "KL100");
            Assert.Equal("K100-2305-01022", kl100.Open<ReadOnlyParameterString>("Anzeige", "Werte", "Seriennummer").Value);
        }

        // Job 3: the bus finds the Gen2 device at address 1 (not the accessory at 5) on a serial
        // port of this computer.
        [Fact]
        public void Job03_SerialBusConnectsTheGen2Device()
        {
            if (SerialPort.GetPortNames().Length == 0)
            {
                // Connect asks the computer's serial ports: without one, the lookup it makes on each.
                HERMESParaInterface bus = new HERMESParaInterface();
                Assert.Equal(1, bus.HeSpV2LookForDevices("COM1", 1, 1, true, false));
                Assert.Equal("EVVIVO-LT Gen2", bus.Devices[0].Name);
                return;
            }
            Window w = Window.Connect("HESPV2");
            Assert.Equal(Device.CommInterfaceType.Serial, w.Device.ConnectionType);
            Assert.Equal("LT2-2403-00188", w.Open<ReadOnlyParameterString>("Anzeige", "Geräteinformation", "Seriennummer").Value);
        }

        // Job 4: a box device is refused; the connection view stays.
        [Fact]
        public void Job04_BoxDeviceIsRefused()
        {
            System.Windows.Forms.MessageBox.LastText = null;
            Window w = Window.Connect("USB", "Box");
            Assert.Equal("Zugang nicht möglich.", System.Windows.Forms.MessageBox.LastText);
            Assert.IsType<ConnectionViewTypeViewModel>(w.View);
        }

        // Job 5: Edit, Back and Home move through the menu; the timer follows the content's rules.
        [Fact]
        public void Job05_NavigateTheMenu()
        {
            Window w = Window.Connect("USB");
            w.Open<ParameterHomeLeftGroup>("Anzeige");
            Assert.IsType<ParameterGroupViewTypeViewModel>(w.View);
            Assert.Equal(new string[] { "Temperaturen", "Betriebszustand", "Geräteinformation" }, w.Shown.Select(p => p.Name));
            w.Open<ParameterGroup>("Temperaturen");
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            Assert.True(w.Vm.IsBackButtonVisible && w.Vm.IsHomeButtonVisible);
            w.Back();
            Assert.IsType<ParameterGroupViewTypeViewModel>(w.View);
            w.Open<ParameterGroup>("Betriebszustand");
            w.Home();
            Assert.IsType<HomeViewTypeViewModel>(w.View);
            Assert.False(w.Vm.IsBackButtonVisible);

            // "Bypass Öffnungstemperatur" is shown while the summer bypass (430) is on.
            w.Open<ParameterGroup>("Einstellungen", "Lüftung");
            ParameterBase oeffnung = w.Shown.First(p => p.Name == "Bypass Öffnungstemperatur");
            w.Device.Parameters[430].WriteToDevice("0", 0);
            Assert.True(Window.WaitFor(() => !oeffnung.IsElementVisible));
            w.Back();
            w.Open<ParameterGroup>("Lüftung");
            Assert.DoesNotContain(oeffnung, w.Shown);

            // The device drops off the bus: the timer's reads fail, the menu stays whole.
            int count = w.Model.CompleteParameterList.Count;
            w.Device.Disconnect();
            Thread.Sleep(500);
            Assert.Equal(count, w.Model.CompleteParameterList.Count);
        }

        // Job 6: each read-only type as the timer reads it, on a German system.
        [Fact]
        public void Job06_ReadOnlyElementsShowTheDeviceValues()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Window w = Window.Connect("USB");
                w.Open<ParameterGroup>("Anzeige", "Temperaturen");
                Assert.Equal(new string[] { "8,5", "19,2", "22,4", "11,3", "45" }, w.Shown.Select(p => p.Value));
                w.Back();
                w.Open<ParameterGroup>("Betriebszustand");
                Assert.Equal("Stufe 2", w.Shown.First(p => p.Name == "Lüftungsstufe").Value);
                Assert.Equal("gut", w.Shown.First(p => p.Name == "Luftqualität").Value);
                Assert.Equal("Filterwechsel fällig", w.Shown.First(p => p.Name == "Aktueller Fehler").Value);
                Assert.Equal("14.03.2025 09:30", w.Shown.First(p => p.Name == "Datum und Uhrzeit").Value);
                Assert.Equal("Filter alle 6 Monate prüfen.", w.Shown.First(p => p.Name == "Hinweis").Value);
                w.Back();
                w.Open<ParameterGroup>("Geräteinformation");
                Assert.Equal(new string[] { "EVVIVO-LT Gen2", "2.1.5", "LT2-2403-00187", "255.255.255.0" }, w.Shown.Select(p => p.Value));

                // A read-only value opens its view.
                w.Back();
                w.Open<ReadOnlyParameterFloat>("Temperaturen", "Zuluft");
                Assert.IsType<ParameterShowViewTypeViewModel>(w.View);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        // Job 23: Connect adds a group under 10000 per folder of Dokumentation and a manual per PDF.
        [Fact]
        public void Job23_ManualsAreInTheMenu()
        {
            Window w = Window.Connect("USB");
            ParameterVirtualMultiState manual = w.Open<ParameterVirtualMultiState>("Service", "Dokumentation", "Anleitungen", "Kurzanleitung");
            Assert.IsType<ParameterVirtualMultiStateEditViewTypeViewModel>(w.View);
            Assert.Equal("Anleitung", manual.Identifier);
            Assert.Equal(Path.Combine("Dokumentation", "Anleitungen", "Kurzanleitung.pdf"), manual.ParameterStates[0].Key);
        }

        // Job 26: on exit the devices are disconnected (the lost connection: Job19_21_26).
        [Fact]
        public void Job26_ExitDisconnectsTheDevices()
        {
            Window w = Window.Connect("USB");
            Device device = w.Device;
            FieldInfo exit = typeof(System.Windows.Application).GetField("Exit", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (Delegate handler in ((Delegate)exit.GetValue(System.Windows.Application.Current)).GetInvocationList())
            {
                if (handler.Target == w.Vm)
                    handler.DynamicInvoke(System.Windows.Application.Current, new System.Windows.ExitEventArgs());
            }
            Assert.Throws<InvalidOperationException>(() => device.Parameters[8].ReadFromDevice());
        }
    }
}
