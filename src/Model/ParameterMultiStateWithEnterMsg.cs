using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl, vor deren Editor eine Meldung gezeigt wird, sofern ActualMessage gesetzt ist.
    /// </summary>
    [Serializable]
    public class ParameterMultiStateWithEnterMsg : ParameterMultiState
    {
        /// <summary>
        /// Meldung vor dem Editor.
        /// </summary>
        public string ActualMessage { get; set; }

        public bool ShowMessage()
        {
            return !string.IsNullOrEmpty(ActualMessage);
        }
    }
}
