using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Eintrag, der keine Ansicht öffnet, sondern den Parametereditor des Herstellers startet.
    /// </summary>
    [Serializable]
    public class ParameterGroupParameterEditor : ParameterGroup
    {
    }
}
