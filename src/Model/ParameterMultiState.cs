using System;
using System.Collections.Generic;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl aus festen Zuständen: der Gerätewert ist der Key des gewählten Zustands.
    /// </summary>
    [Serializable]
    public class ParameterMultiState : EditableParameterBase
    {
        public List<ParameterValueState> ParameterStates { get; set; }

        /// <summary>
        /// Der Zustand, dessen Key der Rohwert ist (null, wenn keiner passt).
        /// </summary>
        public ParameterValueState ActualState()
        {
            foreach (ParameterValueState state in ParameterStates)
            {
                if (state.Key == RawValue)
                    return state;
            }
            return null;
        }

        public override string Value
        {
            get
            {
                ParameterValueState state = ActualState();
                if (state == null)
                    return "-";
                return state.Value;
            }
        }
    }
}
