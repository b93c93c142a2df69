using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Gruppe, die beim Betreten EnterMessage und beim Verlassen LeaveMessage zeigt. Das OK auf der
    /// Meldung führt die erste Aktion aus ActionOnEnter bzw. ActionOnLeave aus.
    /// </summary>
    [Serializable]
    public class ParameterGroupWithMsgAndAction : ParameterGroup
    {
        public enum ViewState_e
        {
            ViewState_GroupEntered,
            ViewState_MessageOnEnter,
            ViewState_MessageOnLeaveBack,
            ViewState_MessageOnLeaveHome
        }

        private ViewState_e _viewState;

        /// <summary>
        /// Leere Listen, falls der Inhalt keine Aktionen angibt.
        /// </summary>
        public ParameterGroupWithMsgAndAction()
        {
            ActionOnEnter = new List<ParameterGroupAction>();
            ActionOnLeave = new List<ParameterGroupAction>();
        }

        /// <summary>
        /// Zustand zur Laufzeit; gehört nicht in den Inhalt. Bestimmt die ActualMessage.
        /// </summary>
        [XmlIgnore]
        public ViewState_e ViewState
        {
            get
            {
                return _viewState;
            }
            set
            {
                _viewState = value;
                OnPropertyChanged("ViewState");
                OnPropertyChanged("ActualMessage");
            }
        }

        /// <summary>
        /// Aktionen beim Betreten der Gruppe.
        /// </summary>
        public List<ParameterGroupAction> ActionOnEnter { get; set; }

        /// <summary>
        /// Aktionen beim Verlassen der Gruppe.
        /// </summary>
        public List<ParameterGroupAction> ActionOnLeave { get; set; }

        /// <summary>
        /// Meldung beim Betreten der Gruppe.
        /// </summary>
        public string EnterMessage { get; set; }

        /// <summary>
        /// Meldung beim Verlassen der Gruppe (Zurück oder Home).
        /// </summary>
        public string LeaveMessage { get; set; }

        /// <summary>
        /// Die Meldung zum aktuellen Zustand; leer, solange die Gruppe betreten ist.
        /// </summary>
        public string ActualMessage
        {
            get
            {
                switch (ViewState)
                {
                    case ViewState_e.ViewState_MessageOnEnter:
                        return EnterMessage;
                    case ViewState_e.ViewState_MessageOnLeaveBack:
                    case ViewState_e.ViewState_MessageOnLeaveHome:
                        return LeaveMessage;
                    default:
                        return "";
                }
            }
        }
    }
}
