/*
 * Maps a raw device value to display text, or "-" when the element is styled as disabled. If any
 * regions are defined, the value is matched as a float against them; otherwise it is matched as an
 * integer against the state keys.
 */
using System;
using System.Collections.Generic;

using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ReadOnlyParameterMultiState : ReadOnlyParameterBase
    {
        public List<ParameterValueState> ParameterStates { get; set; }

        public List<ParameterValueRegion> ParameterRegions { get; set; }
        
        public override string Value
        {
            get
            {
                if (IsElementEnabledStyle == false)
                    return "-";
                
                // Regions take precedence, so ParameterStates is ignored whenever at least one
                // region exists.
                if (ParameterRegions != null && ParameterRegions.Count > 0)
                {
                    float checkValue = 0;
                    float.TryParse(RawValue, out checkValue);
                    foreach (ParameterValueRegion region in ParameterRegions)
                    {
                        // The lower bound is exclusive and the upper inclusive: a region from 0 to
                        // 10 matches 10 but not 0. The first match wins.
                        if (checkValue > region.Begin && checkValue <= region.End)
                        {
                            return region.Value;
                        }
                    }
                    return "-";
                }
                else
                {
                    // Unparseable text counts as 0 on both sides, so it matches a state keyed "0".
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
}
