using System;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Ein Wertebereich eines Anzeigeparameters: ein Gerätewert mit Begin &lt; Wert &lt;= End wird
    /// als Value angezeigt.
    /// </summary>
    [Serializable]
    public class ParameterValueRegion
    {
        public float Begin { get; set; }

        public float End { get; set; }

        public string Value { get; set; }
    }
}
