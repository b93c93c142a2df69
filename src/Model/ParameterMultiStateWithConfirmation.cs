using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl mit Bestätigung; fügt ParameterMultiState nichts hinzu.
    /// </summary>
    [Serializable]
    public class ParameterMultiStateWithConfirmation : ParameterMultiState
    {
    }
}
