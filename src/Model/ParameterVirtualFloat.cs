using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Zahlenwert wie ParameterFloat, bearbeitet mit + / - statt mit getipptem Text.
    /// </summary>
    [Serializable]
    public class ParameterVirtualFloat : ParameterFloat
    {
    }
}
