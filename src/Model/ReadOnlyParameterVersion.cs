/*
 * Formats a '|'-separated version value for display, or "-" when the element is styled as
 * disabled. The first part is shown whole, and each later part is split into its tens and its last
 * digit.
 */
using System;
using System.Linq;

using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ReadOnlyParameterVersion : ReadOnlyParameterBase
    {
        public string Format { get; set; }
        
        /// <summary>
        /// Berechnet einen umgewandelten Wert auf der Oberfläche.
        /// 
        /// Da die Versionen im Gerät in einem Wert mit Punkten angelegt sind,
        /// wird hier eine Trennung vorgenommen.
        /// </summary>
        public override string Value
        {
            get
            {
                if (IsElementEnabledStyle == false)
                    return "-";

                string returnValue = "";
                
                string[] parts = RawValue.Split('|');
                for (int i = 0; i < parts.Count(); i++)
                {
                    ushort part = 0;
                    // A part that does not parse as a ushort counts as 0.
                    ushort.TryParse(parts[i], out part);

                    if (i != 0)
                    {
                        returnValue += ".";
                        // Example with Format "{0}": "4|23" becomes "4.2.3", and a later part of 7
                        // gives "0.7". Integer division keeps every higher digit in the tens, so
                        // 123 gives "12.3".
                        returnValue += string.Format(Format, part / 10);
                        returnValue += ".";
                        returnValue += string.Format(Format, part % 10);
                    }
                    else
                    {
                        returnValue += string.Format(Format, part);
                    }
                }
                return returnValue;
            }
        }
    }
}
