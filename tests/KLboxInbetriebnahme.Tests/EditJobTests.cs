/*
 * Each test in EditJobTests drives one change through the window the way a user would: Connect,
 * Open along a menu path, then the editor's own properties or commands, then Ok, Back or Home.
 * Results are checked in two ways. Window.Get reads a device parameter directly after a
 * synchronous write. Window.WaitFor polls an element's shown Value until the timer's next read has
 * caught up. Tests that pass Window.KeepingCommands to Connect get a folder path back and delete
 * that folder in their finally block, even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using KLboxInbetriebnahme.Model;
using KLboxInbetriebnahme.ViewModel;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    // Changes as the window makes them: Edit on an entry, the editor's input, OK.
    public class EditJobTests
    {
        /// <summary>
        /// Selects a state in the open multi-state editor by its key, the way a click on a list
        /// entry would.
        /// </summary>
        private static void Choose(Window w, string key)
        {
            // The cast throws InvalidCastException unless the selected parameter derives from
            // ParameterMultiState. First throws InvalidOperationException when no state has the
            // key, so a wrong key fails the test at once.
            w.Vm.SelectedValueString = ((ParameterMultiState)w.Vm.SelectedParameter).ParameterStates.First(s => s.Key == key);
        }

        // Job 7: typed text within the limits, the 839 write before 840, + and - within the limits.
        [Fact]
        public void Job07_NumbersAreTypedOrStepped()
        {
            Window w = Window.Connect("USB");
            ParameterFloat soll = w.Open<ParameterFloat>("Einstellungen", "Lüftung", "Raumsolltemperatur");
            Assert.IsType<ParameterStringValueEditViewTypeViewModel>(w.View);
            ParameterFloat input = (ParameterFloat)w.Vm.EditParameter;
            // Only "22,5" may show OK: "28,5" lies outside the element's limits and "abc" is no
            // number. The command name asks the view model to recheck OK after each input.
            foreach (string text in new string[] { "28,5", "abc", "22,5" })
            {
                input.InputValue = text;
                w.Vm.EditParameterCommand.Execute("HasOkButtonVisibilityChanged");
                Assert.Equal(text == "22,5", w.Vm.IsOkButtonVisible);
            }
            w.Ok();
            // The shown Value uses a dot for the same number, so the check waits for the device's
            // text rather than the typed one.
            Assert.True(Window.WaitFor(() => soll.Value == "22.5"));

            // The limits of "Volumenstrom Stufe 2" are the device's 411 and 412.
            ParameterFloatWithMinMaxDependency stufe2 = w.Open<ParameterFloatWithMinMaxDependency>("Volumenstrom Stufe 2");
            Assert.IsType<ParameterEditViewTypeViewModel>(w.View);
            // One increment step on the stored value must end at exactly 125 once OK writes it.
            w.Vm.EditParameterCommand.Execute("IncrementTempValue");
            w.Ok();
            Assert.True(Window.WaitFor(() => stufe2.Value == "125"));
            // Writing 125 into 412 lowers the upper limit to the current value, so a further step
            // would leave the range. Both CanIncrement and the command's CanExecute then report
            // false.
            w.Device.Parameters[412].WriteToDevice("125", 0);
            Assert.True(Window.WaitFor(() => !stufe2.CanIncrement()));
            w.Open<ParameterFloatWithMinMaxDependency>("Volumenstrom Stufe 2");
            Assert.False(w.Vm.EditParameterCommand.CanExecute("IncrementTempValue"));
            w.Back();

            // One decrement on each element is enough to make OK visible, because it changes the
            // value. Intensive ventilation then reads 25 and the binary bypass switches to "Aus".
            foreach (string name in new string[] { "Dauer Intensivlüftung", "Sommerbypass" })
            {
                w.Open<EditableParameterBase>(name);
                w.Vm.EditParameterCommand.Execute("DecrementTempValue");
                Assert.True(w.Vm.IsOkButtonVisible);
                w.Ok();
            }
            Assert.True(Window.WaitFor(() => w.Shown.First(p => p.Name == "Dauer Intensivlüftung").Value == "25"));
            Assert.True(Window.WaitFor(() => w.Shown.First(p => p.Name == "Sommerbypass").Value == "Aus"));

            // The program writes 839 before 840.
            w.Home();
            w.Open<ParameterFloat>("Service", "Fachmann", "Nennvolumenstrom");
            ((ParameterFloat)w.Vm.EditParameter).InputValue = "150";
            w.Ok();
            // Entering the nominal volume flow writes 1 into 839 as well as the typed 150 into
            // 840.
            Assert.Equal("1", w.Get(839));
            Assert.Equal("150", w.Get(840));
        }

        // Job 8: the chosen key is written; a message comes first where the type asks for one.
        [Fact]
        public void Job08_ChosenStatesAreWritten()
        {
            // The returned folder is the device source for Connect and is removed in finally, so
            // every exit path deletes it.
            string devices = Window.KeepingCommands();
            try
            {
                Window w = Window.Connect("USB", devices);
                w.Open<ParameterMultiState>("Einstellungen", "Lüftung", "Feuchteregelung");
                Assert.IsType<ParameterMultiStateEditViewTypeViewModel>(w.View);
                // The editor opens on the device's current key, 2, before any choice is made.
                Assert.Equal("2", w.Vm.SelectedValueString.Key);
                Choose(w, "0");
                w.Ok();
                ParameterBase feuchteregelung = w.Shown.First(p => p.Name == "Feuchteregelung");
                Assert.True(Window.WaitFor(() => feuchteregelung.Value == "Aus"));

                // This type puts its message before the editor. The first OK only dismisses the
                // message; the second writes key 1.
                w.Open<ParameterMultiStateWithEnterMsg>("Frostschutz");
                Assert.IsType<MessageViewTypeViewModel>(w.View);
                w.Ok();
                Assert.IsType<ParameterMultiStateEditViewTypeViewModel>(w.View);
                Choose(w, "1");
                w.Ok();

                w.Open<ParameterVirtualMultiState>("Lüftungsstufe manuell");
                Choose(w, "3");
                w.Ok();

                // "Nein" closes at once; "Ja" writes after the confirmation.
                ParameterBase reset = w.Open<ParameterVirtualMultiStateWithConfirmation>("Filterzähler zurücksetzen");
                // Key 0 ("Nein") writes nothing and returns to the list at once. Key 1 ("Ja")
                // first shows a confirmation, and only its OK returns to the list and lets the
                // reset reach the device.
                Choose(w, "0");
                w.Ok();
                Assert.IsType<ParameterViewTypeViewModel>(w.View);
                w.Open<ParameterVirtualMultiStateWithConfirmation>("Filterzähler zurücksetzen");
                Choose(w, "1");
                w.Ok();
                Assert.IsType<MessageViewTypeViewModel>(w.View);
                w.Ok();
                Assert.IsType<ParameterViewTypeViewModel>(w.View);
                // One WaitFor covers the three earlier writes, since the timer may show them in
                // any order.
                Assert.True(Window.WaitFor(() => w.Shown.First(p => p.Name == "Frostschutz").Value == "Vorheizregister"
                    && w.Shown.First(p => p.Name == "Lüftungsstufe manuell").Value == "Stufe 3" && reset.Value == "Ja"));

                // With the humidity control off its group shows its message before it opens.
                w.Back();
                // With humidity control set to 0 above, this group is disabled, so its message
                // comes before the group view.
                w.Open<ParameterGroupWithEnterMsgIfDisabled>("Feuchteschutz");
                Assert.IsType<MessageViewTypeViewModel>(w.View);
                w.Ok();
                Assert.IsType<ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel>(w.View);

                w.Home();
                ParameterDataset dataset = w.Open<ParameterDataset>("Service", "Fachmann", "Datensatz");
                // Dataset key 2 is shown by its state name, "Altbau", once the timer reads it
                // back.
                Choose(w, "2");
                w.Ok();
                Assert.True(Window.WaitFor(() => dataset.Value == "Altbau"));
            }
            finally
            {
                Directory.Delete(devices, true);
            }
        }

        // Job 9: an ECO mode needs a confirmation in summer and is refused in winter.
        [Fact]
        public void Job09_OperatingModeFollowsSummerOfTheDevice()
        {
            Window w = Window.Connect("USB");
            // The mode's choices depend on summer (501). With the device in summer, key 5 asks for
            // a confirmation, and only OK on that message writes it.
            ParameterVirtualMultiStateBetriebsart mode = w.Open<ParameterVirtualMultiStateBetriebsart>("Einstellungen", "Lüftung", "Betriebsart");
            Choose(w, "5");
            w.Ok();
            Assert.IsType<MessageViewTypeViewModel>(w.View);
            Assert.StartsWith("ECO-Abluft-Betrieb", mode.ActualMessage);
            w.Ok();
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            Assert.True(Window.WaitFor(() => mode.Value == "ECO Abluft"));
            w.Home();
            Assert.IsType<HomeViewTypeViewModel>(w.View);

            // Setting 501 to 0 switches the device to winter. The element's IstSommer follows on
            // the timer's next read.
            w.Device.Parameters[501].WriteToDevice("0", 0);
            Assert.True(Window.WaitFor(() => !mode.IstSommer));
            w.Open<ParameterVirtualMultiStateBetriebsart>("Einstellungen", "Lüftung", "Betriebsart");
            Choose(w, "4");
            w.Ok();
            // In winter key 4 is refused with this message, and OK returns to the editor rather
            // than to the list. Key 2 is then allowed and written.
            Assert.Equal("Betriebsart im Winterbetrieb nicht möglich", mode.ActualMessage);
            w.Ok();
            Assert.IsType<ParameterVirtualMultiStateEditViewTypeViewModel>(w.View);
            Choose(w, "2");
            w.Ok();
            Assert.True(Window.WaitFor(() => mode.Value == "Zeitprogramm"));
            Assert.Contains(w.Shown, p => p.Name == "Betriebsart");
        }

        // Job 10: text in the original, time, date and address in the edit copy.
        [Fact]
        public void Job10_TextTimeDateAndAddressAreWritten()
        {
            Window w = Window.Connect("USB");
            ParameterString name = w.Open<ParameterString>("Einstellungen", "Netzwerk", "Anlagenname");
            // The text element is edited in place through SelectedParameter, while the IP address
            // goes through the EditParameter copy. Both are written on OK.
            Assert.Equal("Wohnung EG", name.SelectedValue);
            ((ParameterString)w.Vm.SelectedParameter).SelectedValue = "Wohnung OG";
            w.Ok();
            ParameterIpAdr ip = w.Open<ParameterIpAdr>("IP-Adresse");
            ((ParameterIpAdr)w.Vm.EditParameter).IpAdresse = "192.168.0.20";
            w.Ok();
            Assert.True(Window.WaitFor(() => name.Value == "Wohnung OG" && ip.Value == "192.168.0.20"));

            w.Back();
            ParameterTime time = w.Open<ParameterTime>("Datum und Uhrzeit", "Uhrzeit");
            ((ParameterTime)w.Vm.EditParameter).SelectedTime = new TimeSpan(7, 45, 0);
            w.Ok();
            ParameterDate date = w.Open<ParameterDate>("Datum");
            ((ParameterDate)w.Vm.EditParameter).SelectedDate = new DateTime(2026, 1, 2);
            w.Ok();
            // The time is stored as minutes since midnight: 7 × 60 + 45 = 465. The date is stored
            // as year|month|day without leading zeros: 2026|1|2.
            Assert.True(Window.WaitFor(() => time.RawValue == "465" && date.RawValue == "2026|1|2"));
        }

        // Job 13: inside the switch-test group (515 = 1) a test switches at once and locks the
        // others; Back leaves the group (515 = 0).
        [Fact]
        public void Job13_SwitchTest()
        {
            Window w = Window.Connect("USB");
            w.Open<ParameterVirtualGroupWithAction>("Service", "Schalttest");
            // Opening the switch-test group writes 1 into 515 at once, before any test is chosen.
            Assert.Equal("1", w.Get(515));
            ParameterSchalttest zuluft = w.Open<ParameterSchalttest>("Ventilator Zuluft");
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            ParameterSchalttest bypass = (ParameterSchalttest)w.Shown.First(p => p.Name == "Bypassklappe");
            Assert.True(Window.WaitFor(() => zuluft.Value == "Ein" && !bypass.CanSwitchState()));
            // The three values are joined with | into one string, so a single Equal reports all
            // three on a mismatch.
            Assert.Equal("1|0|2", w.Get(517) + "|" + w.Get(518) + "|" + w.Get(508));
            // Pressed twice before the next read: off, then on again.
            w.Click(zuluft);
            // Two clicks before the timer reads again must cancel out, leaving 517, 518 and 508 as
            // they were.
            w.Click(zuluft);
            Assert.Equal("1|0|2", w.Get(517) + "|" + w.Get(518) + "|" + w.Get(508));

            w.Back();
            Assert.IsType<ParameterGroupViewTypeViewModel>(w.View);
            // Back out of the group writes 0 into 515, which ends the switch test on the device.
            Assert.Equal("0", w.Get(515));
        }

        // Job 14: the error view; its confirmation writes 313.
        [Fact]
        public void Job14_ErrorIsConfirmed()
        {
            string devices = Window.KeepingCommands();
            try
            {
                Window w = Window.Connect("USB", devices);
                w.Open<ParameterGroup>("Anzeige", "Betriebszustand");
                // On Linux the timer drops this entry (its read needs WPF): it is clicked as read.
                w.Click(w.Read.OfType<ParameterSingleError>().First());
                Assert.IsType<ParameterSingleErrorViewTypeViewModel>(w.View);
                // "Inherit" is the confirmation command. It writes 1 into 313 and returns to the
                // list.
                w.Vm.EditParameterCommand.Execute("Inherit");
                Assert.Equal("1", w.Get(313));
                Assert.IsType<ParameterViewTypeViewModel>(w.View);
            }
            finally
            {
                Directory.Delete(devices, true);
            }
        }

        // Job 15: the code input shows the service-only or the OEM-only elements.
        [Fact]
        public void Job15_CodeInputShowsServiceAndOemElements()
        {
            Window w = Window.Connect("USB");
            w.Open<ParameterGroup>("Service", "Fachmann");
            // Service-only elements stay hidden until the code input turns service mode on.
            Assert.DoesNotContain("Volumenstrom Stufe 1", w.Shown.Select(p => p.Name));

            w.Open<ParameterCodeInput>("Code-Eingabe");
            ((ParameterCodeInput)w.Vm.EditParameter).IsServiceModeEnabled = true;
            w.Ok();
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            Assert.Contains("Volumenstrom Stufe 1", w.Shown.Select(p => p.Name));
            Assert.DoesNotContain("Gerätevariante", w.Shown.Select(p => p.Name));

            // Service and OEM modes are switched separately. Turning service off while OEM is on
            // hides the service element again and shows the OEM-only one.
            w.Open<ParameterCodeInput>("Code-Eingabe");
            ((ParameterCodeInput)w.Vm.EditParameter).IsServiceModeEnabled = false;
            ((ParameterCodeInput)w.Vm.EditParameter).IsOemModeEnabled = true;
            w.Ok();
            Assert.DoesNotContain("Volumenstrom Stufe 1", w.Shown.Select(p => p.Name));
            Assert.Contains("Gerätevariante", w.Shown.Select(p => p.Name));
        }

        // Job 16: the filter group writes 610 after its enter message and after its leave message.
        [Fact]
        public void Job16_GroupWithMessagesAndActions()
        {
            Window w = Window.Connect("USB");
            w.Open<ParameterGroupWithMsgAndAction>("Service", "Filterwechsel");
            // The group shows its enter message before the group itself, and OK on it switches
            // filter change mode to "Ein".
            Assert.IsType<MessageViewTypeViewModel>(w.View);
            Assert.True(w.Vm.IsOkButtonVisible);
            w.Ok();
            Assert.IsType<ParameterGroupWithMsgAndActionViewTypeViewModel>(w.View);
            ParameterBase mode = w.Shown.First(p => p.Name == "Filterwechselmodus");
            Assert.True(Window.WaitFor(() => mode.Value == "Ein"));

            w.Back();
            Assert.IsType<MessageViewTypeViewModel>(w.View);
            // Back on the leave message stays in the group; the next Back asks again.
            w.Back();
            Assert.IsType<ParameterGroupWithMsgAndActionViewTypeViewModel>(w.View);
            w.Back();
            Assert.IsType<MessageViewTypeViewModel>(w.View);
            w.Ok();
            Assert.IsType<ParameterGroupViewTypeViewModel>(w.View);
            Assert.True(Window.WaitFor(() => mode.Value == "Aus"));

            // The connection is lost inside the group: Back and Home are hidden, and after a new
            // connection Back leaves a group without the old group's message.
            w.Open<ParameterGroupWithMsgAndAction>("Filterwechsel");
            w.Ok();
            List<string> changed = new List<string>();
            w.Vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Calling the connection-lost handler directly must raise change notifications for
            // both buttons so the bound view hides them.
            w.Model.OnDeviceConnectionLost(w.Model, EventArgs.Empty);
            Assert.Contains("IsBackButtonVisible", changed);
            Assert.Contains("IsHomeButtonVisible", changed);
            w.Reconnect("USB");
            w.Open<ParameterBase>("Service");
            // After reconnecting, Back goes straight to Home, so no leave message from the earlier
            // group remains.
            w.Back();
            Assert.IsType<HomeViewTypeViewModel>(w.View);
        }

        // Job 17: the room unit group connects the accessory on the saved serial port and
        // disconnects it on leaving; the port is kept over a new connection.
        [Fact]
        public void Job17_AccessoryOnTheSavedSerialPort()
        {
            // Without a saved port nothing connects, and leaving is no error.
            Window w = Window.Connect("USB");
            // With no port saved, opening the group leaves SerialParaInterface null, and Home
            // still leaves without an error.
            ParameterGroupWithAction room = w.Open<ParameterGroupWithAction>("Service", "Raumbedienteil");
            Assert.Null(w.Model.SerialParaInterface);
            w.Home();
            Assert.IsType<HomeViewTypeViewModel>(w.View);

            // Saving COM3 and then losing the connection shows the connection view. After
            // Reconnect the saved port is still used.
            w.Vm.SelectedSerialPort = "COM3";
            w.Vm.SerialInputCommand.Execute("Save");
            w.Model.OnDeviceConnectionLost(w.Model, EventArgs.Empty);
            Assert.IsType<ConnectionViewTypeViewModel>(w.View);
            w.Reconnect("USB");

            w.Open<ParameterGroupWithAction>("Service", "Raumbedienteil");
            ParameterBase serial = w.Shown.First(p => p.Name == "Seriennummer Bedienteil");
            // The accessory's serial number arrives through the timer, so the check waits for it.
            Assert.True(Window.WaitFor(() => serial.Value == "RB-2311-00042"));
            // A click on a text opens nothing; Back then leaves the group.
            w.Click(serial);
            w.Back();
            Assert.IsType<ParameterGroupViewTypeViewModel>(w.View);
            // Back out of the group disconnects the accessory, and SerialParaInterface is null
            // again.
            Assert.Null(w.Model.SerialParaInterface);
        }

        // Job 18: the radio-bus elements of the controller.
        [Fact]
        public void Job18_RadioBusDevices()
        {
            Window w = Window.Connect("USB", "Controller");
            ParameterKlBoxAutoSuche search = w.Open<ParameterKlBoxAutoSuche>("Funk", "Funkgeräte", "Funkgeräte suchen");
            w.Vm.ChangeViewCommand.Execute("SwitchSearchMode");
            Assert.True(Window.WaitFor(() => search.Value == "Suche ein"));
            // A sensor is received; its data can be dropped.
            w.Device.Parameters[700].WriteToDevice("4711", 1);
            Assert.True(Window.WaitFor(() => search.Value == "Suche ein, Sensor 4711"));
            w.Vm.ChangeViewCommand.Execute("DropLastReceivedData");
            Assert.True(Window.WaitFor(() => search.Value == "Suche ein"));
            // OK saves a received sensor, so it is hidden while none is received.
            Assert.False(w.Vm.IsOkButtonVisible);

            w.Vm.ChangeViewCommand.Execute("StartManualAddr");
            Assert.IsType<ParameterKlBoxStartAddrEditViewTypeViewModel>(w.View);
            // The manual start address opens with the device's current value, 10. The typed 12 is
            // written on OK and read back as StartAddrString.
            Assert.Equal("10", search.InputValue);
            search.InputValue = "12";
            w.Vm.ChangeViewCommand.Execute("CheckIfOkButtonVisible");
            w.Ok();
            Assert.IsType<ParameterKlBoxAutoSucheViewTypeViewModel>(w.View);
            Assert.True(Window.WaitFor(() => search.StartAddrString == "12"));
            w.Device.Parameters[700].WriteToDevice("4712", 1);
            Assert.True(Window.WaitFor(() => search.Value == "Suche ein, Sensor 4712") && w.Vm.IsOkButtonVisible);
            w.Ok();
            // Saving the received sensor sets sub id 4 of 700 to 1.
            Assert.Equal("1", w.Get(700, 4));

            ParameterEnOceanDeviceEdit sensor = w.Open<ParameterEnOceanDeviceEdit>("Funkgerät 1");
            Assert.Equal("Raumsensor Wohnen", sensor.Value);
            w.Vm.ChangeViewCommand.Execute("ChangeName");
            sensor.InputValue = "Bad";
            w.Ok();
            Assert.True(Window.WaitFor(() => sensor.Value == "Bad"));
            // Deleting a radio device returns to the list. The freed slot's name then reads as an
            // empty text.
            w.Vm.ChangeViewCommand.Execute("DeleteDevice");
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            // A freed slot shows no name.
            Assert.True(Window.WaitFor(() => sensor.Value == ""));

            w.Open<ReadOnlyParameterEnOceanDeviceStatus>("Status Funkgerät 2");
            Assert.IsType<ReadOnlyParameterEnOceanDeviceStatusViewTypeViewModel>(w.View);
        }

        // Job 25: an OK that writes stores to flash, then to NVRam (the command parameter 4).
        [Fact]
        public void Job25_OkStoresToFlashAndNVRam()
        {
            string devices = Window.KeepingCommands();
            try
            {
                Window w = Window.Connect("USB", devices);
                w.Open<ParameterBinary>("Einstellungen", "Lüftung", "Sommerbypass");
                w.Vm.EditParameterCommand.Execute("DecrementTempValue");
                w.Ok();
                // Both waits must pass in turn: 4 first reads 1 (flash) and later 2 (NVRam), after
                // the same OK.
                Assert.True(Window.WaitFor(() => w.Get(4) == "1"));
                Assert.True(Window.WaitFor(() => w.Get(4) == "2"));
            }
            finally
            {
                Directory.Delete(devices, true);
            }
        }
    }
}
