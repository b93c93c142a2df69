using System;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Ein Eintrag in der Abhängigkeitsliste eines Schalttests: welcher Test (Identifier) gerade
    /// aktiv ist (IsEnabled).
    /// </summary>
    [Serializable]
    public class ParameterDependencyElement
    {
        public string Identifier { get; set; }

        public bool IsEnabled { get; set; }
    }
}
