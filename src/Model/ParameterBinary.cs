/*
 * Maps the device text "1" to "Ein" and every other raw value to "Aus"; + and - set the raw value
 * directly.
 */
using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Schalter mit den Gerätewerten 0 (Aus) und 1 (Ein): + schaltet ein, - schaltet aus.
    /// </summary>
    [Serializable]
    public class ParameterBinary : EditableParameterBase
    {
        public override string Value
        {
            get
            {
                if (RawValue == "1")
                    return "Ein";
                return "Aus";
            }
        }

        public override bool CanIncrement()
        {
            // Compared as text: a raw value other than "0" or "1" leaves both + and - enabled.
            return RawValue != "1";
        }

        public override bool CanDecrement()
        {
            return RawValue != "0";
        }

        public override void ValueIncrement()
        {
            RawValue = "1";
        }

        public override void ValueDecrement()
        {
            RawValue = "0";
        }
    }
}
