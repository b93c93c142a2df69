using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

using iTextSharp.text.pdf;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class FileJobTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "klbox-jobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static List<string> TypesOf(Model.Model model)
        {
            List<string> types = new List<string>();
            foreach (ParameterBase p in model.CompleteParameterList)
                types.Add(p.GetType().Name + ":" + p.Name);
            return types;
        }

        // Job 19: the connected model's whole list, as CreateInstallationDokument hands it over.
        [Fact]
        public void Job19_ProtocolOfTheConnectedMenu()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterInbetriebnahmeAbschluss abschluss = c.Find<ParameterInbetriebnahmeAbschluss>("Inbetriebnahme abschließen");
            abschluss.Auswahl = "Erstinbetriebnahme";
            abschluss.Kunde = "Muster GmbH";
            string folder = NewFolder();
            try
            {
                ProtocollGenerator generator = new ProtocollGenerator(c.Device, folder, abschluss);
                foreach (ParameterBase p in c.Model.CompleteParameterList)
                    generator.AddParameterListElement(p);
                generator.CreateProtocollPdfAndDataset();

                PdfReader reader = new PdfReader(Directory.GetFiles(folder, "*.pdf")[0]);
                StringBuilder text = new StringBuilder();
                for (int page = 1; page <= reader.NumberOfPages; page++)
                    text.Append(Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(page)));
                reader.Close();
                Assert.Contains("Muster GmbH", text.ToString());
                Assert.Contains("Raumsolltemperatur", text.ToString());

                KwlDataset.ExportDataStructure data;
                using (FileStream stream = File.OpenRead(Directory.GetFiles(folder, "*.xml")[0]))
                {
                    data = (KwlDataset.ExportDataStructure)new XmlSerializer(typeof(KwlDataset.ExportDataStructure)).Deserialize(stream);
                }
                List<string> entries = new List<string>();
                foreach (KwlDataset.ExportParameterData entry in data.ParameterData)
                    entries.Add(entry.ParameterId + "=" + entry.Werkseinstellungen);
                Assert.Contains("410=120", entries);
                Assert.Contains("480=2", entries);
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
                Assert.Equal(TypesOf(menu), TypesOf(Model.Model.ReadFromDir(Path.Combine(folder, "menu"))));

                // An ASCII menu as WriteToFile writes it, zipped and encrypted with the program's key.
                Model.Model small = new Model.Model();
                ParameterFloat stufe = new ParameterFloat() { Name = "Stufe 1", ParaId = 411, Format = "{0:0}" };
                stufe.VisibilityDependency = new List<ParameterVisibilityDependency>() { new ParameterVisibilityDependency() { Identifier = "ServiceMode" } };
                stufe.EnabledDependency = new List<ParameterVisibilityDependency>();
                stufe.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                small.CompleteParameterList.Add(stufe);
                string xml = Path.Combine(folder, "small.xml");
                small.WriteToFile(xml);
                string encrypted = Path.Combine(folder, "menu.enc");
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0000000000000000");
                    aes.IV = Encoding.ASCII.GetBytes("IV_PLACEHOLDER00");
                    using (FileStream file = File.Create(encrypted))
                    using (CryptoStream crypto = new CryptoStream(file, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    using (ZipArchive zip = new ZipArchive(crypto, ZipArchiveMode.Create))
                    {
                        zip.CreateEntryFromFile(xml, "Menu.xml");
                    }
                }

                Model.Model loaded = Model.Model.ReadFromFile(encrypted);
                Assert.Equal(new List<string>() { "ParameterFloat:Stufe 1" }, TypesOf(loaded));
                Assert.Equal("ServiceMode", Assert.Single(loaded.VisibilityDependencyList).Identifier);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
