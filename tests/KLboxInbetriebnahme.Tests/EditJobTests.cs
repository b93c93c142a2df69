using System;
using System.Collections.Generic;
using System.Threading;

using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    // Changes through the shipped content as MainViewModel's OK makes them: an edit copy
    // (ShallowCopy) is changed and handed to Model.WriteParameterToDevice.
    public class EditJobTests
    {
        private static T Copy<T>(Connected c, string name) where T : ParameterBase
        {
            return (T)c.Find<T>(name).ShallowCopy();
        }

        // Job 7: typed text, the 839 write before 840, + and - within the limits.
        [Fact]
        public void Job07_NumbersAreTypedOrStepped()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterFloat soll = Copy<ParameterFloat>(c, "Raumsolltemperatur");
            soll.InputValue = "22,5";
            c.Write(soll);
            Assert.Equal("22.5", c.Get(400, 0));

            ParameterFloat nenn = Copy<ParameterFloat>(c, "Nennvolumenstrom");
            nenn.InputValue = "150";
            if (nenn.ParaId == 840)
                c.Write(new ParameterFloat() { ParaId = 839, SubId = 0, RawValue = "1" });
            c.Write(nenn);
            Assert.Equal("1", c.Get(839, 0));
            Assert.Equal("150", c.Get(840, 0));

            // The limits of "Volumenstrom Stufe 2" are the device's 411 and 412.
            ParameterFloatWithMinMaxDependency stufe2 = c.Find<ParameterFloatWithMinMaxDependency>("Volumenstrom Stufe 2");
            ParameterFloat edit = (ParameterFloat)stufe2.ShallowCopy();
            edit.ValueIncrement();
            c.Write(edit);
            Assert.Equal("125", c.Get(410, 0));
            c.Device.Parameters[412].WriteToDevice("125", 0);
            Assert.True(Connected.WaitFor(() => stufe2.RawValue == "125" && !stufe2.CanIncrement()));

            foreach (string name in new string[] { "Dauer Intensivlüftung", "Sommerbypass" })
            {
                EditableParameterBase minus = Copy<EditableParameterBase>(c, name);
                minus.ValueDecrement();
                c.Write(minus);
            }
            Assert.Equal("25|0", c.Get(420, 0) + "|" + c.Get(430, 0));
        }

        // Job 8: the chosen key is written; the group that depends on it shows disabled.
        [Fact]
        public void Job08_ChosenStatesAreWritten()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterGroupWithEnterMsgIfDisabled schutz = c.Find<ParameterGroupWithEnterMsgIfDisabled>("Feuchteschutz");
            Assert.True(schutz.IsElementEnabledStyle);

            // The reset (after its confirmation) is a command: the device shows it until it is done.
            string[,] choices = { { "Feuchteregelung", "0" }, { "Lüftungsstufe manuell", "3" }, { "Datensatz", "2" },
                { "Filterzähler zurücksetzen", "1" } };
            for (int i = 0; i < choices.GetLength(0); i++)
            {
                EditableParameterBase edit = Copy<EditableParameterBase>(c, choices[i, 0]);
                edit.RawValue = choices[i, 1];
                c.Write(edit);
                Assert.Equal(choices[i, 1], c.Get(edit.ParaId, 0));
            }
            ParameterDataset dataset = c.Find<ParameterDataset>("Datensatz");
            Assert.True(Connected.WaitFor(() => !schutz.IsElementEnabledStyle && dataset.Value == "Altbau"));
        }

        // Job 9: summer is read through SommerParaId; an ECO mode is then written.
        [Fact]
        public void Job09_OperatingModeFollowsSummerOfTheDevice()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterVirtualMultiStateBetriebsart mode = c.Find<ParameterVirtualMultiStateBetriebsart>("Betriebsart");
            c.Device.Parameters[501].WriteToDevice("0", 0);
            Assert.True(Connected.WaitFor(() => !mode.IstSommer));
            c.Device.Parameters[501].WriteToDevice("1", 0);
            Assert.True(Connected.WaitFor(() => mode.IstSommer));

            ParameterVirtualMultiStateBetriebsart edit = (ParameterVirtualMultiStateBetriebsart)mode.ShallowCopy();
            edit.RawValue = "5";
            Assert.True(edit.CheckEcoBeforeChange());
            Assert.True(edit.IstSommer);
            c.Write(edit);
            Assert.Equal("5", c.Get(500, 0));
            Assert.True(Connected.WaitFor(() => mode.Value == "ECO Abluft"));
        }

        // Job 10: the text from the original's SelectedValue, time, date and address from the copy.
        [Fact]
        public void Job10_TextTimeDateAndAddressAreWritten()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterString name = c.Find<ParameterString>("Anlagenname");
            name.SelectedValue = name.Value;
            name.SelectedValue = "Wohnung OG";
            c.Write(name);
            Assert.Equal("Wohnung OG", c.Get(440, 0));

            // Edit presets the original after the copy was made; the editor shows the copy.
            ParameterTime time = Copy<ParameterTime>(c, "Uhrzeit");
            c.Find<ParameterTime>("Uhrzeit").SelectedTime = new TimeSpan(7, 40, 0);
            Assert.Equal(new TimeSpan(7, 40, 0), time.SelectedTime);
            time.SelectedTime = new TimeSpan(7, 45, 0);
            c.Write(time);
            Assert.Equal("465", c.Get(450, 0));

            ParameterDate date = Copy<ParameterDate>(c, "Datum");
            date.SelectedDate = new DateTime(2026, 1, 2);
            c.Write(date);
            Assert.Equal("2026|1|2", c.All(460));

            ParameterIpAdr ip = Copy<ParameterIpAdr>(c, "IP-Adresse");
            ip.IpAdresse = "192.168.0.20";
            c.Write(ip);
            Assert.Equal("192|168|0|20", c.All(470));
            Assert.True(Connected.WaitFor(() => c.Find<ParameterIpAdr>("IP-Adresse").Value == "192.168.0.20"));
        }

        // Job 13: in the switch-test group (515 = 1 while in it) a test switches and locks the others.
        [Fact]
        public void Job13_SwitchTestThroughTheContent()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterVirtualGroupWithAction group = c.Find<ParameterVirtualGroupWithAction>("Schalttest");
            c.Run(group.ActionOnEnter);
            Assert.Equal("1", c.Get(515, 0));

            ParameterSchalttest bypass = c.Find<ParameterSchalttest>("Bypassklappe");
            ParameterSchalttest zuluft = c.Find<ParameterSchalttest>("Ventilator Zuluft");
            Assert.True(bypass.CanSwitchState());
            c.Write(bypass);
            Assert.Equal("1", c.Get(512, 0));
            Assert.True(Connected.WaitFor(() => bypass.Value == "Ein" && !zuluft.CanSwitchState()));

            c.Run(group.ActionOnLeave);
            Assert.Equal("0", c.Get(515, 0));
        }

        // Job 14: the shipped error list names the error; confirming writes 313.
        // (ReadFromDevice needs WPF: RawValue is set in the form it builds.)
        [Fact]
        public void Job14_ErrorIsShownAndConfirmed()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterSingleError error = c.Find<ParameterSingleError>("Letzter Fehler");
            error.RawValue = c.Get(304, 0) + "|" + c.Get(305, 0) + "|02.03.2025|14:25";
            Assert.Equal("Filterwechsel fällig", error.Value);
            Assert.True(error.IsConfirmable);
            c.Write((EditableParameterBase)error.ShallowCopy());
            Assert.Equal("1", c.Device.Parameters[313].RawValue());
        }

        // Job 15: the code input shows the service-only or OEM-only elements; the timer keeps them so.
        [Fact]
        public void Job15_CodeInputShowsServiceAndOemElements()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterFloat service = c.Find<ParameterFloat>("Volumenstrom Stufe 1");
            ParameterMultiState oem = c.Find<ParameterMultiState>("Gerätevariante");
            Assert.False(service.IsElementVisible || oem.IsElementVisible);

            ParameterCodeInput code = Copy<ParameterCodeInput>(c, "Code-Eingabe");
            code.IsServiceModeEnabled = true;
            c.Write(code);
            Thread.Sleep(300);
            Assert.True(service.IsElementVisible && !oem.IsElementVisible);

            code.IsServiceModeEnabled = false;
            code.IsOemModeEnabled = true;
            c.Write(code);
            Thread.Sleep(300);
            Assert.True(!service.IsElementVisible && oem.IsElementVisible);
        }

        // Jobs 16, 17: the filter group writes 610 on enter and leave; the accessory group connects
        // the device on the saved port for its elements; leaving disconnects it, the model reads on.
        [Fact]
        public void Job16_17_ActionGroupsWriteAndConnectTheAccessory()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterGroupWithMsgAndAction filter = c.Find<ParameterGroupWithMsgAndAction>("Filterwechsel");
            c.Run(filter.ActionOnEnter);
            Assert.Equal("1", c.Get(610, 0));
            c.Run(filter.ActionOnLeave);
            Assert.Equal("0", c.Get(610, 0));

            ParameterGroupWithAction accessory = c.Find<ParameterGroupWithAction>("Raumbedienteil");
            ReadOnlyParameterString serial = c.Find<ReadOnlyParameterString>("Seriennummer Bedienteil");
            ReadOnlyParameterVersion version = c.Find<ReadOnlyParameterVersion>("Softwareversion Bedienteil");
            Assert.Null(serial.Value);
            c.Model.SerialInterfacePortString = "COM3";
            c.Run(accessory.ActionOnEnter);
            Assert.True(Connected.WaitFor(() => serial.Value == "RB-2311-00042" && version.Value == "1.0.3"));

            c.Run(accessory.ActionOnLeave);
            Assert.Null(c.Model.SerialParaInterface);
            ReadOnlyParameterFloat feuchte = c.Find<ReadOnlyParameterFloat>("Feuchte Abluft");
            c.Device.Parameters[104].WriteToDevice("52", 0);
            Assert.True(Connected.WaitFor(() => feuchte.Value == "52"));
            Assert.Contains(accessory, c.Model.CompleteParameterList);
        }

        // Job 18: the controller's radio-bus elements through ControllerContent and its device.
        [Fact]
        public void Job18_RadioBusDevicesThroughTheControllerContent()
        {
            Connected c = Connected.Connect("USB", "Controller");
            ParameterKlBoxAutoSuche search = c.Find<ParameterKlBoxAutoSuche>("Funkgeräte suchen");
            ParameterEnOceanDeviceEdit sensor = c.Find<ParameterEnOceanDeviceEdit>("Funkgerät 1");
            Assert.Equal("verbunden", c.Find<ReadOnlyParameterEnOceanDeviceStatus>("Status Funkgerät 1").Value);
            Assert.Equal("Raumsensor Wohnen", sensor.Value);

            search.ParameterCommand = "SwitchSearchMode";
            c.Write(search);
            Assert.True(Connected.WaitFor(() => search.Value == "Suche ein"));

            search.InputValue = "12";
            search.ParameterCommand = "SubmitStartAddr";
            c.Write(search);
            Assert.Equal("12", c.Get(700, 2));

            sensor.InputValue = "Bad";
            sensor.ParameterCommand = "SubmitSensorName";
            c.Write(sensor);
            Assert.True(Connected.WaitFor(() => sensor.Value == "Bad"));
        }

        // Job 25: StoreData's two writes of the command parameter 4 (checked before the next poll).
        [Fact]
        public void Job25_StoreToFlashAndNVRam()
        {
            Connected c = Connected.Connect("USB", null);
            c.Model.StoreParameterToFlash();
            Assert.Equal("1", c.Device.Parameters[4].RawValue());
            c.Model.StoreParameterToNVRam();
            Assert.Equal("2", c.Device.Parameters[4].RawValue());
        }
    }
}
