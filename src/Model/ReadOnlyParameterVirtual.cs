/*
 * Shows the raw text as it is; with ParaId 0 nothing is read, so RawValue keeps whatever it
 * already held.
 */
using System;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Anzeige ohne Geräteparameter bei ParaId 0; kann als Gruppe dienen (IsVirtualGroup).
    /// </summary>
    [Serializable]
    public class ReadOnlyParameterVirtual : ReadOnlyParameterBase
    {
        public override string Value
        {
            get
            {
                // An unset value shows as empty text rather than null.
                if (RawValue == null)
                    return "";
                return RawValue;
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (ParaId != 0)
                base.ReadFromDevice(dev, crawler);
        }
    }
}
