/*
 * Turns the device's error number into display text: zero or unparsable raw text shows "-", a
 * matching ErrorList entry gives its ErrorText, and any other number gives UnknownErrorString.
 */
using System;
using System.Collections.Generic;

using KLboxInbetriebnahme.Generic;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Aktueller Fehler des Geräts: RawValue ist die Fehlernummer aus ParaId.
    /// </summary>
    [Serializable]
    public class ReadOnlyParameterError : ReadOnlyParameterBase
    {
        public List<ErrorDefinition> ErrorList { get; set; }

        public string UnknownErrorString { get; set; }

        public override string Value
        {
            get
            {
                ushort errorId = 0;
                ushort.TryParse(RawValue, out errorId);
                // A failed parse leaves 0, so text such as "abc" or "70000" also shows "-".
                if (errorId == 0)
                    return "-";
                foreach (ErrorDefinition err in ErrorList)
                {
                    if (err.ErrorId == errorId)
                        return err.ErrorText;
                }
                return UnknownErrorString;
            }
        }
    }
}
