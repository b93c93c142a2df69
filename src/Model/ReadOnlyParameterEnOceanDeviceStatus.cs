using System;
using System.Collections.Generic;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Status eines Geräts am Funkbus: der Gerätewert wird über ParameterStates als Text gezeigt.
    /// </summary>
    [Serializable]
    public class ReadOnlyParameterEnOceanDeviceStatus : ReadOnlyParameterBase
    {
        public List<ParameterValueState> ParameterStates { get; set; }

        public override string Value
        {
            get
            {
                if (IsElementEnabledStyle == false)
                    return "-";

                // Text, der keine Zahl ist, gilt als 0.
                int checkValue = 0;
                int.TryParse(RawValue, out checkValue);
                foreach (ParameterValueState element in ParameterStates)
                {
                    int key = 0;
                    int.TryParse(element.Key, out key);
                    if (checkValue == key)
                        return element.Value;
                }
                return "-";
            }
        }
    }
}
