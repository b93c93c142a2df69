using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl eines Datensatzes: der Gerätewert ist der Key des gewählten Zustands.
    /// </summary>
    [Serializable]
    public class ParameterDataset : ParameterMultiState
    {
    }
}
