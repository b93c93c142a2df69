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
        // A one-element array, so that ShallowCopy shares it: the view model presets the time on
        // the original after the edit copy was made, and the editor shows the copy.
        private TimeSpan[] _selectedTime = new TimeSpan[1];

        /// <summary>
        /// Die Uhrzeit im Editor; WriteToDevice schreibt sie.
        /// </summary>
        [XmlIgnore]
        public TimeSpan SelectedTime
        {
            get { return _selectedTime[0]; }
            set
            {
                _selectedTime[0] = value;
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

        public override void WriteToDevice(Device dev)
        {
            ushort minutes = (ushort)(SelectedTime.Hours * 60 + SelectedTime.Minutes);
            dev.Parameters[ParaId].WriteToDevice<ushort>(minutes, SubId);
            RawValue = minutes.ToString(CultureInfo.InvariantCulture);
        }
    }
}
