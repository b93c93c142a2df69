using System;
using System.Globalization;
using System.Xml.Serialization;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Zahlenwert des Geräts. Der Rohwert ist Text in der aktuellen Kultur (wie ihn die
    /// Gerätebibliothek liefert), angezeigt über Format.
    /// Änderung mit + / - in Schritten von Step oder als getippter Text, jeweils in Min..Max.
    /// </summary>
    [Serializable]
    public class ParameterFloat : EditableParameterBase
    {
        private string _inputValue;
        private bool _isLocalOkButtonVisible = true;

        /// <summary>
        /// Anzeigeformat, z.B. "{0:0.0}".
        /// </summary>
        public string Format { get; set; }

        public float Min { get; set; }

        public float Max { get; set; }

        public float Step { get; set; }

        public override string Value
        {
            get
            {
                return string.Format(Format, ParseFloat(RawValue));
            }
        }

        /// <summary>
        /// Text der Eingabe. Ein gültiger Wert (',' oder '.' als Dezimaltrenner, innerhalb der
        /// Grenzen) wird sofort in den Rohwert übernommen.
        /// </summary>
        [XmlIgnore]
        public string InputValue
        {
            get
            {
                if (_inputValue == null)
                    return Value;
                return _inputValue;
            }
            set
            {
                _inputValue = value;
                float input;
                _isLocalOkButtonVisible = float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out input)
                    && input >= Min && input <= Max;
                if (_isLocalOkButtonVisible)
                    RawValue = input.ToString();
                OnPropertyChanged("InputValue");
            }
        }

        /// <summary>
        /// "IsLocalOkButtonVisible": ob der zuletzt getippte Text gültig ist.
        /// </summary>
        public override object GetProperty(string Property)
        {
            if (Property == "IsLocalOkButtonVisible")
                return _isLocalOkButtonVisible;
            return null;
        }

        public override bool CanIncrement()
        {
            return NextValue(Step) <= (decimal)Max;
        }

        public override bool CanDecrement()
        {
            return NextValue(-Step) >= (decimal)Min;
        }

        public override void ValueIncrement()
        {
            if (CanIncrement())
                RawValue = ((float)NextValue(Step)).ToString();
        }

        public override void ValueDecrement()
        {
            if (CanDecrement())
                RawValue = ((float)NextValue(-Step)).ToString();
        }

        /// <summary>
        /// Zahl aus Text in der aktuellen Kultur; nicht lesbarer Text gilt als 0.
        /// </summary>
        protected static float ParseFloat(string text)
        {
            float value = 0;
            float.TryParse(text, out value);
            return value;
        }

        // Dezimal gerechnet, damit z.B. 21.5 + 0.1 genau 21.6 ergibt.
        private decimal NextValue(float step)
        {
            return (decimal)ParseFloat(RawValue) + (decimal)step;
        }
    }
}
