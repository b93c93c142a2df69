using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Gruppe, die eine Meldung zeigt, wenn sie betreten wird, solange sie gesperrt ist
    /// (IsElementEnabledStyle false). Das OK auf der Meldung öffnet die Gruppe.
    /// </summary>
    [Serializable]
    public class ParameterGroupWithEnterMsgIfDisabled : ParameterGroup
    {
        /// <summary>
        /// Die Meldung, die gezeigt wird, solange die Gruppe gesperrt ist.
        /// </summary>
        public string ActualMessage { get; set; }
    }
}
