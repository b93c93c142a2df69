/*
 * Turns a '|'-separated raw value into dot-separated parts, each formatted with Format. For
 * example, "1|2" with "{0}" becomes "1.2". No disabled-style check is made.
 */
using System;
using System.Linq;

using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ReadOnlyParameterIpSubnet : ReadOnlyParameterBase
    {
        public string Format { get; set; }
        
        public override string Value
        {
            get
            {
                string returnValue = "";
                
                string[] parts = RawValue.Split('|');
                for (int i = 0; i < parts.Count(); i++)
                {
                    if (i != 0)
                        returnValue += ".";
                    
                    ushort checkvalue = 0;
                    // A part that is not a number from 0 to 65535 shows as 0. An empty RawValue
                    // yields one part, so one formatted 0.
                    ushort.TryParse(parts[i], out checkvalue);
                    returnValue += string.Format(Format, checkvalue);
                }
                return returnValue;
            }
        }
    }
}
