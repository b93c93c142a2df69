using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;

using HERMES.Interface;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class ConnectJobTests
    {
        // Jobs 1 and 24: the window and the four language dictionaries are compiled into the program.
        [Fact]
        public void Job01_24_WindowAndLanguageDictionariesAreCompiledIn()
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
        }

        // Job 2: the family is chosen by the device name; the model then reads the device on and on.
        [Fact]
        public void Job02_UsbConnectLoadsTheFamilysMenuAndFollowsTheDevice()
        {
            Connected gen2 = Connected.Connect("USB", null);
            Assert.Equal("LT2-2403-00187", gen2.Find<ReadOnlyParameterString>("Seriennummer").Value);
            ReadOnlyParameterFloat feuchte = gen2.Find<ReadOnlyParameterFloat>("Feuchte Abluft");
            gen2.Device.Parameters[104].WriteToDevice("47", 0);
            Assert.True(Connected.WaitFor(() => feuchte.Value == "47"));

            Connected kl100 = Connected.Connect("USB", "KL100");
            Assert.Equal("K100-2305-01022", kl100.Find<ReadOnlyParameterString>("Seriennummer").Value);
        }

        // Job 3: the bus finds the Gen2 device at address 1 (not the accessory at 5).
        [Fact]
        public void Job03_SerialBusConnectsTheGen2Device()
        {
            Connected bus = Connected.Connect("HESPV2", null);
            Assert.Equal(Device.CommInterfaceType.Serial, bus.Device.ConnectionType);
            Assert.Equal("LT2-2403-00188", bus.Find<ReadOnlyParameterString>("Seriennummer").Value);
        }

        // Job 5: the timer shows the groups and follows the "ParameterValue" rule of the content.
        [Fact]
        public void Job05_MenuElementsFollowTheirRules()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterFloat oeffnung = c.Find<ParameterFloat>("Bypass Öffnungstemperatur");
            Assert.True(c.Find<ParameterGroup>("Temperaturen").IsElementVisible);
            Assert.True(oeffnung.IsElementVisible);

            c.Device.Parameters[430].WriteToDevice("0", 0);
            Assert.True(Connected.WaitFor(() => !oeffnung.IsElementVisible));
            c.Device.Parameters[430].WriteToDevice("1", 0);
            Assert.True(Connected.WaitFor(() => oeffnung.IsElementVisible));
        }

        // Job 6: each read-only type of the Gen2 content, as the timer read it.
        [Fact]
        public void Job06_ReadOnlyElementsShowTheDeviceValues()
        {
            Connected c = Connected.Connect("USB", null);
            Assert.Equal("45", c.Find<ReadOnlyParameterFloat>("Feuchte Abluft").Value);
            Assert.Equal("Stufe 2", c.Find<ReadOnlyParameterMultiState>("Lüftungsstufe").Value);
            Assert.Equal("gut", c.Find<ReadOnlyParameterMultiState>("Luftqualität").Value);
            Assert.Equal("Filterwechsel fällig", c.Find<ReadOnlyParameterError>("Aktueller Fehler").Value);
            Assert.Equal("14.03.2025 09:30", c.Find<ReadOnlyParameterDatumUhrzeit>("Datum und Uhrzeit").Value);
            Assert.Equal("Filter alle 6 Monate prüfen.", c.Find<ReadOnlyParameterHinweis>("Hinweis").Value);
            Assert.Equal("EVVIVO-LT Gen2", c.Find<ReadOnlyParameterVirtual>("Gerätetyp").Value);
            Assert.Equal("2.1.5", c.Find<ReadOnlyParameterVersion>("Softwareversion").Value);
            Assert.Equal("255.255.255.0", c.Find<ReadOnlyParameterIpSubnet>("Subnetzmaske").Value);
        }

        // Job 23: Connect adds a group under 10000 per folder and an "Anleitung" element per PDF.
        [Fact]
        public void Job23_ManualsAreAddedAsMenuElements()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterGroup folder = c.Find<ParameterGroup>("Anleitungen");
            ParameterVirtualMultiState manual = c.Find<ParameterVirtualMultiState>("Kurzanleitung");
            Assert.Equal(10000, folder.BaseGroupId);
            Assert.Equal(folder.GroupId, manual.GroupId);
            Assert.Equal("Anleitung", manual.Identifier);
            Assert.Equal(Path.Combine(AppContext.BaseDirectory, "Dokumentation", "Anleitungen", "Kurzanleitung.pdf"), manual.ParameterStates[0].Key);
            Assert.True(folder.IsElementVisible && manual.IsElementVisible);
        }

        // Jobs 21, 26: the upload reports progress, fills and restarts the device; then the timer
        // finds no device and reports the lost connection.
        [Fact]
        public void Job21_26_FactoryUploadThenConnectionLost()
        {
            Connected c = Connected.Connect("USB", null);
            KwlDataset.ExportDataStructure data = new KwlDataset.ExportDataStructure();
            ushort[][] entries = { new ushort[] { 411, 0, 60 }, new ushort[] { 412, 0, 200 }, new ushort[] { 840, 0, 150 } };
            foreach (ushort[] e in entries)
                data.ParameterData.Add(new KwlDataset.ExportParameterData() { ParameterId = e[0], ParameterSubId = e[1], Werkseinstellungen = e[2] });

            List<string> calls = new List<string>();
            int maximum = 0;
            List<string> stored = new List<string>();
            c.Model.OnFactoryDatasetUploadProgressChange = (sender, e) =>
            {
                FactorySettingsUpdateProgress progress = (FactorySettingsUpdateProgress)sender;
                calls.Add(progress.State + ":" + progress.Progress.Value);
                maximum = progress.Progress.Maximum;
                if (progress.State == FactorySettingsUpdateState.SAVING_SETTINGS)
                {
                    foreach (ushort id in new ushort[] { 2000, 2001, 2002 })
                        stored.Add(c.All(id));
                    stored.Add(c.Get(94, 0));
                    stored.Add(c.Get(2003, 0));
                }
            };

            Assert.True(c.Model.UploadFactorySettings(data, "LT2-2501-00001"));

            Assert.Equal(new string[] { "IDLE:0", "UPLOADING_DATA:0", "UPLOADING_DATA:1", "UPLOADING_DATA:2",
                "UPLOADING_DATA:3", "SAVING_SETTINGS:3", "RESTORING_DEFAULT:3", "RESTARTING_DEVICE:3" }, calls);
            Assert.Equal(3, maximum);
            string zeros = "|0|0|0|0|0|0|0|0|0|0|0|0|0";
            Assert.Equal(new string[] { "411|412|840" + zeros, "0|0|0" + zeros, "60|200|150" + zeros, "LT2-2501-00001", "0" }, stored);
            Assert.Equal("336742804", c.Device.Parameters[28].RawValue());
            Assert.True(Connected.WaitFor(() => c.ConnectionLost));
        }
    }
}
