/*
 * A date whose device value spans three consecutive sub-IDs; ReadFromDevice joins them into
 * "Jahr|Monat|Tag" for Value to format, while WriteToDevice writes SelectedDate, not RawValue, and
 * then rebuilds RawValue from it.
 */
using System;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Datum: das Gerät hält Jahr, Monat und Tag unter SubId, SubId+1 und SubId+2.
    /// RawValue ist "Jahr|Monat|Tag".
    /// </summary>
    [Serializable]
    public class ParameterDate : EditableParameterBase
    {
        // Der Editor beginnt mit dem heutigen Datum dieses Rechners.
        private DateTime _selectedDate = DateTime.Today;

        /// <summary>
        /// Das Datum im Editor; WriteToDevice schreibt es.
        /// </summary>
        [XmlIgnore]
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                _selectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        public override string Value
        {
            get
            {
                // Expects at least three parts, as ReadFromDevice and WriteToDevice build them; a
                // part that does not parse as ushort shows as 0.
                string[] parts = RawValue.Split('|');
                ushort year = 0;
                ushort month = 0;
                ushort day = 0;
                ushort.TryParse(parts[0], out year);
                ushort.TryParse(parts[1], out month);
                ushort.TryParse(parts[2], out day);
                // Day first, then month, then year, padded to 2, 2 and 4 digits.
                return string.Format("{0:00}.{1:00}.{2:0000}", day, month, year);
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            RawValue = crawler.RawValue(ParaId, SubId, false) + "|"
                + crawler.RawValue(ParaId, (ushort)(SubId + 1), false) + "|"
                + crawler.RawValue(ParaId, (ushort)(SubId + 2), false);
        }

        public override void WriteToDevice(Device dev)
        {
            // Three separate writes in the order year, month, day; if one fails, the parts before
            // it are already written and RawValue is not updated.
            dev.Parameters[ParaId].WriteToDevice<ushort>((ushort)SelectedDate.Year, SubId);
            dev.Parameters[ParaId].WriteToDevice<ushort>((ushort)SelectedDate.Month, (ushort)(SubId + 1));
            dev.Parameters[ParaId].WriteToDevice<ushort>((ushort)SelectedDate.Day, (ushort)(SubId + 2));
            // RawValue is built without padding, so a month 3 is stored as "3", which Value still
            // parses.
            RawValue = SelectedDate.Year + "|" + SelectedDate.Month + "|" + SelectedDate.Day;
        }
    }
}
