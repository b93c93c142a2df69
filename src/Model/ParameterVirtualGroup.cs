using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Virtuelle Gruppe des Inhalts. Edit öffnet wie bei ParameterGroup die Liste ihrer Parameter.
    /// </summary>
    [Serializable]
    public class ParameterVirtualGroup : ParameterGroup
    {
    }
}
