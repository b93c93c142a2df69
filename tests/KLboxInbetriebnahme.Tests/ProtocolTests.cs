/*
 * Builds an installation protocol from a small parameter list on a test device and inspects both
 * files the generator leaves in a fresh temp folder. One is a PDF whose first-page text must show
 * the device, the customer and the state text in SortIndex order. The other is an XML dataset,
 * read back with XmlSerializer. Each parameter is read from the device before it is added to the
 * generator, and CreateProtocollPdfAndDataset runs only after all of them are added. The folder is
 * deleted in a finally block, so it is removed even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using HERMES.Interface;
using iTextSharp.text.pdf;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// As Model.CreateInstallationDokument: every parameter of the list goes to the generator.
        /// </summary>
        [Fact]
        public void Protocol_WritesPdfAndDatasetOfTheCollectedParameters()
        {
            // Each "id=value" text sets one device parameter, and the ids match the ParaIds of the
            // list below.
            Device dev = TestDevice.Create("Testgeraet Gen2", "300=22", "301=1", "302=5", "304=7");
            ParameterInbetriebnahmeAbschluss abschluss = new ParameterInbetriebnahmeAbschluss();
            abschluss.Auswahl = "Erstinbetriebnahme";
            abschluss.Kunde = "Muster GmbH";

            // SortIndex 2 against the bypass's 1 places this row after the bypass in the PDF,
            // although it comes first in the list.
            ParameterFloat stufe = new ParameterFloat() { Name = "Zuluft Stufe 1", ParaId = 300, Format = "{0:0}", Unit = "m3/h", SortIndex = 2 };
            ParameterMultiState bypass = new ParameterMultiState() { Name = "Bypassklappe", ParaId = 301, SortIndex = 1 };
            bypass.ParameterStates = new List<ParameterValueState>() { new ParameterValueState() { Key = "1", Value = "offen" } };
            // ExcludedFromProtocoll keeps this parameter out of the PDF text and out of the
            // dataset, as the assertions below check.
            ParameterFloat hidden = new ParameterFloat() { Name = "Geheimwert", ParaId = 302, Format = "{0}", ExcludedFromProtocoll = true };
            // The group is read like the others but appears in neither output.
            ParameterGroup group = new ParameterGroup() { Name = "Gruppe Service", ParaId = 304, RawValue = "7" };
            List<ParameterBase> list = new List<ParameterBase>() { stufe, bypass, hidden, group, abschluss };
            // The crawler is built on the same device and is passed to every ReadFromDevice call.
            ParameterCrawler crawler = new ParameterCrawler(dev);
            foreach (ParameterBase p in list)
                p.ReadFromDevice(dev, crawler);

            // A GUID-named folder keeps runs apart, because the test counts every *.pdf and *.xml
            // file in it.
            string folder = Path.Combine(Path.GetTempPath(), "klbox-protocol-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ProtocollGenerator generator = new ProtocollGenerator(dev, folder, abschluss);
                foreach (ParameterBase p in list)
                    generator.AddParameterListElement(p);
                generator.CreateProtocollPdfAndDataset();

                string[] pdfs = Directory.GetFiles(folder, "*.pdf");
                Assert.Single(pdfs);
                Assert.StartsWith("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(pdfs[0]), 0, 4));
                PdfReader reader = new PdfReader(pdfs[0]);
                // GetPageContent returns the raw content-stream bytes; ISO-8859-1 maps each byte
                // to one character, so plain strings in the stream can be searched.
                string text = Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(1));
                reader.Close();
                Assert.Contains("Testgeraet Gen2", text);
                Assert.Contains("Muster GmbH", text);
                Assert.Contains("offen", text);
                // In SortIndex order; neither the excluded parameter nor the group.
                Assert.True(text.IndexOf("Bypassklappe") < text.IndexOf("Zuluft Stufe 1"));
                Assert.DoesNotContain("Geheimwert", text);
                Assert.DoesNotContain("Gruppe Service", text);

                string[] datasets = Directory.GetFiles(folder, "*.xml");
                Assert.Single(datasets);
                KwlDataset.ExportDataStructure data;
                using (FileStream stream = File.OpenRead(datasets[0]))
                {
                    data = (KwlDataset.ExportDataStructure)new XmlSerializer(typeof(KwlDataset.ExportDataStructure)).Deserialize(stream);
                }
                List<string> entries = new List<string>();
                foreach (KwlDataset.ExportParameterData entry in data.ParameterData)
                    entries.Add(entry.ParameterId + "/" + entry.ParameterSubId + "=" + entry.Werkseinstellungen);
                // The dataset holds the settings that the PDF shows.
                Assert.Equal(new string[] { "300/0=22", "301/0=1" }, entries);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
