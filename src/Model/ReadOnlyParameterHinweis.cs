using System;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Hinweis: zeigt den InfoText, liest nichts vom Gerät.
    /// </summary>
    [Serializable]
    public class ReadOnlyParameterHinweis : ReadOnlyParameterBase
    {
        public override string Value
        {
            get { return InfoText; }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }
    }
}
