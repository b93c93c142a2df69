/*
 * A device text parameter. The editor fills SelectedValue, and WriteToDevice sends it to
 * ParaId/SubId.
 */
using System;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Text des Geräts. SelectedValue ist der Text in Bearbeitung; WriteToDevice schreibt ihn.
    /// </summary>
    [Serializable]
    public class ParameterString : EditableParameterBase
    {
        private string _selectedValue;

        [XmlIgnore]
        public string SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                _selectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
        }

        public override string Value
        {
            get { return RawValue; }
        }

        public override void WriteToDevice(Device dev)
        {
            dev.Parameters[ParaId].WriteToDevice(SelectedValue, SubId);
            // RawValue takes the written text, so Value shows the new text without reading the
            // device again.
            RawValue = SelectedValue;
        }
    }
}
