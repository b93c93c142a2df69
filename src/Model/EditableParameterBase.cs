using System;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Basis aller Parameter, die der Installateur ändern kann. Typen mit Zahlenwert überschreiben
    /// die Schritte für + und -, alle anderen lassen sie gesperrt. ReadFromDevice liest RawValue
    /// unter ParaId/SubId; Typen mit anderem Aufbau überschreiben es.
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

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            RawValue = crawler.RawValue(ParaId, SubId, false);
        }
    }
}
