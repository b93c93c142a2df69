using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl mit einem Bestätigungstext aus dem Inhalt.
    /// </summary>
    [Serializable]
    public class ParameterMultiStateWithConfirmation : ParameterMultiState
    {
        /// <summary>
        /// Bestätigungstext.
        /// </summary>
        public string ActualMessage { get; set; }
    }
}
