/*
 * FileJobTests covers the files the program writes and reads. The commissioning steps collect
 * customer data, and a protocol generator turns the connected menu into a PDF and an XML dataset.
 * That dataset is deserialized and uploaded back to the device with progress reported to the view
 * model. Menus are written by WriteToFile and read back by ReadFromDir, or read from a zip
 * encrypted with AES through ReadFromFile. Each test works in its own temporary folder and deletes
 * it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

using HERMES.Interface;
using iTextSharp.text.pdf;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using KLboxInbetriebnahme.ViewModel;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class FileJobTests
    {
        /// <summary>
        /// A GUID in the name keeps concurrent tests from sharing a folder.
        /// </summary>
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "klbox-jobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static List<string> NamesOf(Model.Model model)
        {
            // Type and name together identify an element, so a round trip that changes either one
            // fails the comparison.
            return model.CompleteParameterList.Select(p => p.GetType().Name + ":" + p.Name).ToList();
        }

        // Job 19: the closing steps, then the protocol and dataset of the connected menu. Jobs 21
        // and 26: that dataset is uploaded with progress to the view model; the restarted device
        // is gone and the connection view comes back.
        [Fact]
        public void Job19_21_26_ProtocolThenFactoryUpload()
        {
            Window w = Window.Connect("USB");
            w.Open<ParameterInbetriebnahmeAbschluss>("Service", "Fachmann", "Inbetriebnahme abschließen");
            ParameterInbetriebnahmeAbschluss steps = (ParameterInbetriebnahmeAbschluss)w.Vm.EditParameter;
            steps.Auswahl = "Erstinbetriebnahme";
            w.Ok();
            steps.Kunde = "Müller GmbH";
            w.Ok();
            // Back from the step after the customer data returns to the customer data. Three more
            // OKs then reach the summary step.
            w.Back();
            Assert.Equal(InbetriebnahmeViewState.InbetriebnahmeViewState_Kundendaten, steps.ViewState);
            w.Ok();
            w.Ok();
            w.Ok();
            Assert.Equal(InbetriebnahmeViewState.InbetriebnahmeViewState_ZusammenfassungWeiter, steps.ViewState);

            // The next OK asks for the folder (a Windows Forms dialog); then, as
            // Model.CreateInstallationDokument goes on, every element goes to the generator.
            string folder = NewFolder();
            try
            {
                // The generator is fed every element of the complete list, as the model does after
                // the folder dialog.
                ProtocollGenerator generator = new ProtocollGenerator(w.Device, folder, steps);
                foreach (ParameterBase p in w.Model.CompleteParameterList)
                    generator.AddParameterListElement(p);
                generator.CreateProtocollPdfAndDataset();

                PdfReader reader = new PdfReader(Directory.GetFiles(folder, "*.pdf")[0]);
                StringBuilder text = new StringBuilder();
                for (int page = 1; page <= reader.NumberOfPages; page++)
                    text.Append(Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(page)));
                reader.Close();
                Assert.Contains("Müller GmbH", text.ToString());
                Assert.Contains("Raumsolltemperatur", text.ToString());
                Assert.DoesNotContain("Zeitprogramm", text.ToString());

                KwlDataset.ExportDataStructure data;
                using (FileStream stream = File.OpenRead(Directory.GetFiles(folder, "*.xml")[0]))
                {
                    data = (KwlDataset.ExportDataStructure)new XmlSerializer(typeof(KwlDataset.ExportDataStructure)).Deserialize(stream);
                }
                // Settings, not readings (104 humidity) and not what the protocol leaves out (491).
                List<string> entries = data.ParameterData.Select(e => e.ParameterId + "=" + e.Werkseinstellungen).ToList();
                Assert.Contains("410=120", entries);
                Assert.Contains("480=2", entries);
                Assert.DoesNotContain(entries, e => e.StartsWith("104=") || e.StartsWith("491="));

                Device device = w.Device;
                List<string> uploaded = new List<string>();
                w.Vm.PropertyChanged += (s, e) =>
                {
                    // The handler takes its snapshot at the SAVING_SETTINGS state. At that point
                    // 2000, 2001 and 2002 hold the uploaded ids, sub ids and values, and 94 holds
                    // the new serial number. Take trims each list to the dataset's length.
                    if (e.PropertyName == "FactoryProgressState" && w.Vm.FactoryProgressState == (uint)FactorySettingsUpdateState.SAVING_SETTINGS)
                    {
                        foreach (ushort id in new ushort[] { 2000, 2001, 2002 })
                            uploaded.Add(string.Join("|", device.Parameters[id].ReadFromDevice<string>().Take(data.ParameterData.Count)));
                        uploaded.Add(device.Parameters[94].RawValue());
                    }
                };
                Assert.True(w.Model.UploadFactorySettings(data, "LT2-2501-00001"));

                // At the end, both the progress maximum and the progress value equal the number of
                // entries, and the state is RESTARTING_DEVICE.
                Assert.Equal(data.ParameterData.Count, w.Vm.FactoryProgressMax);
                Assert.Equal((double)data.ParameterData.Count, w.Vm.FactoryProgressValue);
                Assert.Equal((uint)FactorySettingsUpdateState.RESTARTING_DEVICE, w.Vm.FactoryProgressState);
                Assert.Equal(new string[]
                {
                    string.Join("|", data.ParameterData.Select(e => e.ParameterId)),
                    string.Join("|", data.ParameterData.Select(e => e.ParameterSubId)),
                    string.Join("|", data.ParameterData.Select(e => e.Werkseinstellungen)),
                    "LT2-2501-00001"
                }, uploaded);
                // The restart drops the device, and the timer brings the connection view back.
                Assert.True(Window.WaitFor(() => w.View is ConnectionViewTypeViewModel));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // Job 22: WriteToFile is read back by ReadFromDir; ReadFromFile opens the encrypted zip.
        [Fact]
        public void Job22_MenuFilesAreWrittenAndRead()
        {
            string folder = NewFolder();
            try
            {
                Model.Model menu = Model.Model.ReadFromDir(Path.Combine(AppContext.BaseDirectory, "ControllerContentGen2"));
                Directory.CreateDirectory(Path.Combine(folder, "menu"));
                menu.WriteToFile(Path.Combine(folder, "menu", "Menu.xml"));
                // Writing the Gen2 menu and reading its folder back must yield the same elements
                // in the same order.
                Assert.Equal(NamesOf(menu), NamesOf(Model.Model.ReadFromDir(Path.Combine(folder, "menu"))));

                // A menu as WriteToFile writes it, zipped and encrypted with the program's key.
                Model.Model small = new Model.Model();
                ParameterFloat aussen = new ParameterFloat() { Name = "Außenluft Stufe 1", ParaId = 411, Format = "{0:0}" };
                // The element's ServiceMode visibility dependency must reappear as the model's
                // single VisibilityDependencyList entry after loading.
                aussen.VisibilityDependency = new List<ParameterVisibilityDependency>() { new ParameterVisibilityDependency() { Identifier = "ServiceMode" } };
                aussen.EnabledDependency = new List<ParameterVisibilityDependency>();
                aussen.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                small.CompleteParameterList.Add(aussen);
                string xml = Path.Combine(folder, "small.xml");
                small.WriteToFile(xml);
                string encrypted = Path.Combine(folder, "menu.enc");
                using (Aes aes = Aes.Create())
                {
                    // AES needs a 32-byte key (AES-256) and a 16-byte IV, which these ASCII
                    // strings supply.
                    aes.Key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0000000000000000");
                    aes.IV = Encoding.ASCII.GetBytes("IV_PLACEHOLDER00");
                    // The usings are disposed innermost first: the zip writes its directory, the
                    // CryptoStream writes the final padded block, and then the file closes.
                    using (FileStream file = File.Create(encrypted))
                    using (CryptoStream crypto = new CryptoStream(file, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    using (ZipArchive zip = new ZipArchive(crypto, ZipArchiveMode.Create))
                    {
                        zip.CreateEntryFromFile(xml, "Menu.xml");
                    }
                }

                // Loading the encrypted zip must give back the one element with its type and name.
                Model.Model loaded = Model.Model.ReadFromFile(encrypted);
                Assert.Equal(new List<string>() { "ParameterFloat:Außenluft Stufe 1" }, NamesOf(loaded));
                Assert.Equal("ServiceMode", Assert.Single(loaded.VisibilityDependencyList).Identifier);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
