using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Wurzel der Menüstruktur.
    /// </summary>
    [Serializable]
    public class RootParameter : ParameterGroup
    {
    }
}
