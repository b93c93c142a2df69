using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Status eines Geräts am Funkbus: der Gerätewert wird über ParameterStates als Text gezeigt,
    /// wie bei ReadOnlyParameterMultiState.
    /// </summary>
    [Serializable]
    public class ReadOnlyParameterEnOceanDeviceStatus : ReadOnlyParameterMultiState
    {
    }
}
