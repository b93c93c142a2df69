using System;
using System.Collections.Generic;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl eines Datensatzes: der Gerätewert ist der Key des gewählten Zustands.
    /// </summary>
    [Serializable]
    public class ParameterDataset : EditableParameterBase
    {
        public List<ParameterValueState> ParameterStates { get; set; }

        public override string Value
        {
            get
            {
                foreach (ParameterValueState state in ParameterStates)
                {
                    if (state.Key == RawValue)
                        return state.Value;
                }
                return "-";
            }
        }
    }
}
