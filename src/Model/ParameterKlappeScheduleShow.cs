using System;

using KLboxInbetriebnahme;
using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;
using KLboxInbetriebnahme.Model;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Model des Parameters
    /// </summary>
    [Serializable]
    public class ParameterKlappeScheduleShow : ParameterKlappeScheduleEdit
    {
        
    }
}
