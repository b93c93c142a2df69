using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl, deren Wahl (außer Key "0") erst nach einer Bestätigung geschrieben wird.
    /// </summary>
    [Serializable]
    public class ParameterVirtualMultiStateWithConfirmation : ParameterVirtualMultiState
    {
        /// <summary>
        /// Bestätigungstext.
        /// </summary>
        public string ActualMessage { get; set; }
    }
}
