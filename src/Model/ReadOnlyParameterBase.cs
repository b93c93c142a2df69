using System;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Basis aller Anzeigeparameter. Der Rohwert kommt aus dem Crawler; bei mehreren Sub-IDs
    /// werden die Werte ab SubId mit '|' verbunden.
    /// </summary>
    [Serializable]
    public abstract class ReadOnlyParameterBase : ParameterBase
    {
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (SubIdCount > 1)
            {
                string[] values = new string[SubIdCount];
                for (int i = 0; i < SubIdCount; i++)
                    values[i] = crawler.RawValue(ParaId, (ushort)(SubId + i), false);
                RawValue = string.Join("|", values);
            }
            else
                RawValue = crawler.RawValue(ParaId, SubId, false);
        }
    }
}
