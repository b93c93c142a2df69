using System;
using System.Globalization;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Uhrzeit: das Gerät hält die Minuten seit Mitternacht (ushort) unter ParaId/SubId.
    /// </summary>
    [Serializable]
    public class ParameterTime : EditableParameterBase
    {
        private TimeSpan _selectedTime;

        /// <summary>
        /// Die Uhrzeit im Editor; WriteToDevice schreibt sie.
        /// </summary>
        [XmlIgnore]
        public TimeSpan SelectedTime
        {
            get { return _selectedTime; }
            set
            {
                _selectedTime = value;
                OnPropertyChanged("SelectedTime");
            }
        }

        public override string Value
        {
            get
            {
                ushort minutes = 0;
                ushort.TryParse(RawValue, out minutes);
                return string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            RawValue = crawler.RawValue(ParaId, SubId, false);
        }

        public override void WriteToDevice(Device dev)
        {
            ushort minutes = (ushort)(SelectedTime.Hours * 60 + SelectedTime.Minutes);
            dev.Parameters[ParaId].WriteToDevice<ushort>(minutes, SubId);
            RawValue = minutes.ToString(CultureInfo.InvariantCulture);
        }
    }
}
