/*
 * Shows a float device value through the Format string, or "-" when the element is styled as
 * disabled. Text that does not parse is formatted as 0.
 */
using System;

using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ReadOnlyParameterFloat : ReadOnlyParameterBase
    {
        public string Format { get; set; }
        
        public override string Value
        {
            get
            {
                if(IsElementEnabledStyle == false)
                    return "-";

                float checkvalue = 0;
                float.TryParse(RawValue, out checkvalue);
                return string.Format(Format, checkvalue);
            }
        }
    }
}
