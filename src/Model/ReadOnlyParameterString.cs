/*
 * Shows the raw device value unchanged, without checking the disabled style.
 */
using System;

using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ReadOnlyParameterString : ReadOnlyParameterBase
    {
        public override string Value
        {
            get
            {
                return RawValue;
            }
        }
    }
}
