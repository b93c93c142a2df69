using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Virtuelle Gruppe, die beim Betreten die Aktionen aus ActionOnEnter und beim Verlassen
    /// (Zurück oder Home) die aus ActionOnLeave ausführt. ViewState hält, wo die Ansicht mit der
    /// Gruppe steht. Die Ansicht prüft den genauen Typ, daher ein eigenes ViewState_e.
    /// </summary>
    [Serializable]
    public class ParameterVirtualGroupWithAction : ParameterVirtualGroup
    {
        public enum ViewState_e
        {
            ViewState_GroupEntered,
            ViewState_OnEnter,
            ViewState_OnLeaveBack,
            ViewState_OnLeaveHome
        }

        /// <summary>
        /// Leere Listen, falls der Inhalt keine Aktionen angibt.
        /// </summary>
        public ParameterVirtualGroupWithAction()
        {
            ActionOnEnter = new List<ParameterGroupAction>();
            ActionOnLeave = new List<ParameterGroupAction>();
        }

        /// <summary>
        /// Zustand zur Laufzeit; gehört nicht in den Inhalt.
        /// </summary>
        [XmlIgnore]
        public ViewState_e ViewState { get; set; }

        /// <summary>
        /// Aktionen beim Betreten der Gruppe.
        /// </summary>
        public List<ParameterGroupAction> ActionOnEnter { get; set; }

        /// <summary>
        /// Aktionen beim Verlassen der Gruppe.
        /// </summary>
        public List<ParameterGroupAction> ActionOnLeave { get; set; }
    }
}
