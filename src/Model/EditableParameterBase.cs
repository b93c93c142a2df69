using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Basis aller Parameter, die der Installateur ändern kann. Typen mit Zahlenwert überschreiben
    /// die Schritte für + und -, alle anderen lassen sie gesperrt.
    /// </summary>
    [Serializable]
    public abstract class EditableParameterBase : ParameterBase
    {
        public virtual void ValueIncrement()
        {
        }

        public virtual void ValueDecrement()
        {
        }

        public virtual bool CanIncrement()
        {
            return false;
        }

        public virtual bool CanDecrement()
        {
            return false;
        }
    }
}
