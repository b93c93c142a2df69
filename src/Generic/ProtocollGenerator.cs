/*
 * Collects parameters through AddParameterListElement, then CreateProtocollPdfAndDataset writes
 * two files with one shared base name into the folder given to the constructor: a PDF built with
 * iTextSharp, holding the data of the ParameterInbetriebnahmeAbschluss and a table of parameters
 * sorted by SortIndex, and an XML of KwlDataset.ExportDataStructure. The PDF uses the sorted list,
 * while the dataset walks the list in insertion order, so among duplicates the first one added
 * wins. Parameters must be added before the create call, since the list is read only there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using iTextSharp.text;
using iTextSharp.text.pdf;
using HERMES.Interface;
using KLboxInbetriebnahme.Model;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Erzeugt zum Abschluss der Inbetriebnahme das Protokoll als PDF und den Datensatz
    /// (KwlDataset) als XML im gewählten Ordner.
    /// </summary>
    public class ProtocollGenerator
    {
        private Device _device;
        private string _folder;
        private ParameterInbetriebnahmeAbschluss _abschluss;
        /// <summary>
        /// Filled by AddParameterListElement and never cleared, so a second create call writes the
        /// same parameters again plus any added since.
        /// </summary>
        private List<ParameterBase> _parameterList = new List<ParameterBase>();

        public ProtocollGenerator(Device dev, string folder, ParameterInbetriebnahmeAbschluss abschluss)
        {
            _device = dev;
            _folder = folder;
            _abschluss = abschluss;
        }

        /// <summary>
        /// Nimmt einen Parameter in Protokoll und Datensatz auf. Gruppen werden übersprungen.
        /// </summary>
        public void AddParameterListElement(ParameterBase p)
        {
            // Both checks are needed: a ParameterGroup and any parameter flagged IsVirtualGroup
            // are left out of both the PDF and the dataset.
            if (p is ParameterGroup || p.IsVirtualGroup)
                return;

            _parameterList.Add(p);
        }

        /// <summary>
        /// Schreibt "Inbetriebnahmeprotokoll_&lt;Gerät&gt;_&lt;Datum&gt;.pdf" und die gleichnamige ".xml".
        /// </summary>
        public void CreateProtocollPdfAndDataset()
        {
            DateTime now = DateTime.Now;

            string deviceName = _device.Name;
            // A null name becomes empty so the file name still builds, giving
            // "Inbetriebnahmeprotokoll__" followed by the timestamp.
            if (deviceName == null)
                deviceName = "";

            // The invariant culture keeps the timestamp free of culture-specific characters, and
            // both files share this baseName so PDF and XML pair up; a second call within the same
            // second replaces both, since they open with FileMode.Create.
            string baseName = "Inbetriebnahmeprotokoll_" + deviceName + "_" + now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);

            // OrderBy ist stabil: Parameter mit gleichem SortIndex behalten ihre Reihenfolge.
            List<ParameterBase> sortedList = _parameterList.OrderBy(p => p.SortIndex).ToList();

            CreatePdf(Path.Combine(_folder, baseName + ".pdf"), deviceName, now, sortedList);
            CreateDataset(Path.Combine(_folder, baseName + ".xml"));
        }

        private void CreatePdf(string path, string deviceName, DateTime now, List<ParameterBase> sortedList)
        {
            Font titleFont = FontFactory.GetFont(FontFactory.HELVETICA, 18, Font.BOLD);
            Font headerFont = FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.BOLD);
            Font textFont = FontFactory.GetFont(FontFactory.HELVETICA, 10, Font.NORMAL);

            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                Document document = new Document(PageSize.A4, 50, 50, 50, 50);
                PdfWriter.GetInstance(document, stream);
                document.Open();

                document.Add(new Paragraph("Inbetriebnahmeprotokoll", titleFont));
                document.Add(new Paragraph(" ", textFont));

                PdfPTable infoTable = new PdfPTable(new float[] { 1f, 3f });
                infoTable.WidthPercentage = 100;
                AddRow(infoTable, "Gerät", deviceName, textFont);
                // This format holds only digits, dots, a colon and a space, so the invariant
                // culture gives the same text everywhere.
                AddRow(infoTable, "Datum", now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture), textFont);
                AddRow(infoTable, "Auswahl", _abschluss.Auswahl, textFont);
                AddRow(infoTable, "Kunde", _abschluss.Kunde, textFont);
                AddRow(infoTable, "Anlagenstandort", _abschluss.Anlagenstandort, textFont);
                AddRow(infoTable, "Installateur", _abschluss.Installateur, textFont);
                AddRow(infoTable, "Bemerkung", _abschluss.Bemerkung, textFont);
                document.Add(infoTable);

                document.Add(new Paragraph(" ", textFont));

                PdfPTable parameterTable = new PdfPTable(new float[] { 3f, 2f, 1f });
                parameterTable.WidthPercentage = 100;
                // HeaderRows = 1 repeats the first row, the three column titles, at the top of
                // every page the table spans.
                parameterTable.HeaderRows = 1;
                parameterTable.AddCell(new Phrase("Parameter", headerFont));
                parameterTable.AddCell(new Phrase("Wert", headerFont));
                parameterTable.AddCell(new Phrase("Einheit", headerFont));

                foreach (ParameterBase p in sortedList)
                {
                    // ExcludedFromProtocoll drops the row here and also keeps the parameter out of
                    // the dataset.
                    if (p.ExcludedFromProtocoll)
                        continue;

                    parameterTable.AddCell(new Phrase(TextOf(p.Name), textFont));
                    parameterTable.AddCell(new Phrase(ReadValue(p), textFont));
                    parameterTable.AddCell(new Phrase(TextOf(p.Unit), textFont));
                }
                document.Add(parameterTable);

                // Close finishes the PDF before the using block disposes the stream.
                document.Close();
            }
        }

        private void CreateDataset(string path)
        {
            KwlDataset.ExportDataStructure data = new KwlDataset.ExportDataStructure();

            // Iterates the unsorted list, so the dataset follows insertion order, not SortIndex.
            foreach (ParameterBase p in _parameterList)
            {
                // Nur Einstellungen (keine Messwerte) des angeschlossenen Geräts; Werte des
                // Zusatzgeräts (Zugriffsart 1) gehören nicht in dessen Datensatz.
                if (!(p is EditableParameterBase) || p.ExcludedFromProtocoll || p.ParaId == 0 || p.DeviceParameterAccessType != 0)
                    continue;

                uint value;
                // NumberStyles.None accepts only plain digits: "12" gives 12, while "-1", "1.5", "
                // 7" or a value above uint.MaxValue fails and the parameter is skipped.
                if (!uint.TryParse(p.RawValue, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                    continue;

                // Derselbe Geräteparameter kann in mehreren Menüs stehen: nur einmal aufnehmen.
                bool exists = false;
                // Linear search over the entries added so far; the pair ParameterId/ParameterSubId
                // is the key, and the first parameter added with it wins.
                foreach (KwlDataset.ExportParameterData element in data.ParameterData)
                {
                    if (element.ParameterId == p.ParaId && element.ParameterSubId == p.SubId)
                        exists = true;
                }
                if (exists)
                    continue;

                KwlDataset.ExportParameterData entry = new KwlDataset.ExportParameterData();
                entry.ParameterId = p.ParaId;
                entry.ParameterSubId = p.SubId;
                entry.Werkseinstellungen = value;
                data.ParameterData.Add(entry);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(KwlDataset.ExportDataStructure));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(stream, data);
            }
        }

        private static void AddRow(PdfPTable table, string label, string text, Font font)
        {
            table.AddCell(new Phrase(label, font));
            table.AddCell(new Phrase(TextOf(text), font));
        }

        /// <summary>
        /// Value mancher Typen wirft bei nicht gesetztem RawValue: dann bleibt die Zelle leer.
        /// </summary>
        private static string ReadValue(ParameterBase p)
        {
            try
            {
                return TextOf(p.Value);
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static string TextOf(string text)
        {
            // Null becomes an empty string so every cell and row gets text.
            if (text == null)
                return "";
            return text;
        }
    }
}
