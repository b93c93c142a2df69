using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using HERMES.Interface;
using KLboxInbetriebnahme.Generic;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Baisis Klasse für alle Parameter 
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ParameterHomeLeftGroup))]
    [XmlInclude(typeof(ParameterHomeRightGroup))]
    [XmlInclude(typeof(ParameterGroup))]
    [XmlInclude(typeof(ParameterVirtualGroup))]
    [XmlInclude(typeof(ParameterGroupWithEnterMsgIfDisabled))]
    [XmlInclude(typeof(ParameterGroupWithMsgAndAction))]
    [XmlInclude(typeof(ParameterGroupWithAction))]
    [XmlInclude(typeof(ParameterVirtualGroupWithAction))]
    [XmlInclude(typeof(ParameterGroupParameterEditor))]

    [XmlInclude(typeof(EditableParameterBase))]
    [XmlInclude(typeof(ReadOnlyParameterBase))]

    [XmlInclude(typeof(ParameterBinary))]
    [XmlInclude(typeof(ParameterMultiState))]
    [XmlInclude(typeof(ParameterMultiStateWithEnterMsg))]
    [XmlInclude(typeof(ParameterMultiStateWithConfirmation))]
    [XmlInclude(typeof(ParameterVirtualMultiState))]
    [XmlInclude(typeof(ParameterVirtualMultiStateBetriebsart))]
    [XmlInclude(typeof(ParameterVirtualMultiStateWithConfirmation))]
    [XmlInclude(typeof(ParameterVirtualFloat))]
    [XmlInclude(typeof(ParameterDataset))]
    [XmlInclude(typeof(ParameterSchalttest))]
    [XmlInclude(typeof(ParameterCodeInput))]
    [XmlInclude(typeof(ParameterKlBoxAutoSuche))]
    [XmlInclude(typeof(ParameterEnOceanDeviceEdit))]
    [XmlInclude(typeof(ParameterTime))]
    [XmlInclude(typeof(ParameterDate))]
    [XmlInclude(typeof(ParameterIpAdr))]
    [XmlInclude(typeof(ParameterFloat))]
    [XmlInclude(typeof(ParameterFloatWithMinMaxDependency))]

    [XmlInclude(typeof(ParameterKlappeScheduleEdit))]
    [XmlInclude(typeof(ParameterKlappeScheduleShow))]
    [XmlInclude(typeof(ParameterKlappeScheduleCopy))]
    [XmlInclude(typeof(ParameterLuftScheduleEdit))]
    [XmlInclude(typeof(ParameterLuftScheduleShow))]
    [XmlInclude(typeof(ParameterLuftScheduleCopy))]
    [XmlInclude(typeof(ParameterInbetriebnahmeAbschluss))]
    [XmlInclude(typeof(ParameterSingleError))]
    [XmlInclude(typeof(RootParameter))]

    [XmlInclude(typeof(ReadOnlyParameterFloat))]
    [XmlInclude(typeof(ReadOnlyParameterMultiState))]
    [XmlInclude(typeof(ReadOnlyParameterIpSubnet))]
    [XmlInclude(typeof(ReadOnlyParameterString))]
    [XmlInclude(typeof(ReadOnlyParameterVersion))]
    [XmlInclude(typeof(ReadOnlyParameterVirtual))]
    [XmlInclude(typeof(ReadOnlyParameterHinweis))]
    [XmlInclude(typeof(ReadOnlyParameterError))]
    [XmlInclude(typeof(ReadOnlyParameterDatumUhrzeit))]
    [XmlInclude(typeof(ReadOnlyParameterEnOceanDeviceStatus))]
    [XmlInclude(typeof(ParameterString))]
    public abstract class ParameterBase : INotifyPropertyChanged
    {
        // XmlSerializer only accepts a derived type through a ParameterBase reference when that
        // type is listed in the XmlInclude attributes above, so every new subclass must be added
        // there. The three lists hold the rules, and they are not evaluated in this class.
        protected List<ParameterVisibilityDependency> _visibilityDependency;
        protected List<ParameterVisibilityDependency> _enabledDependency;
        protected List<ParameterVisibilityDependency> _enabledStyleDependency;

        // These flags default to false, so a parameter starts hidden and disabled until something
        // sets them.
        protected bool isElementVisible;
        protected bool isElementEnabled;
        protected bool isElementEnabledStyle;

        /// <summary>
        /// Eigenschaft für alle benötigten Sachen innerhalb der abgeleiteten Klassen. 
        /// Wenn eigenschaftsspezifisch erweitert werden soll, 
        /// bitte in einer abgeleiteten Klasse kapseln.
        /// </summary>
        private string _rawValue;

        // This property is read-only. The RawValue setter also raises its change event.
        public abstract string Value { get; }

        // The handler is copied first, so an unsubscribe between the null check and the call
        // cannot leave a null delegate.
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Abhängigkeiten für die Sichtbarkeitsanzeige des Parameters
        /// </summary>
        public List<ParameterVisibilityDependency> VisibilityDependency
        {
            // Setting any of these lists raises no PropertyChanged, and the IsElement flags are
            // not recomputed here.
            get { return _visibilityDependency; }
            set { _visibilityDependency = value; }
        }

        /// <summary>
        /// Abhängigkeiten für die Eingabebarkeit des Parameters
        /// </summary>
        public List<ParameterVisibilityDependency> EnabledDependency
        {
            get { return _enabledDependency; }
            set { _enabledDependency = value; }
        }

        /// <summary>
        /// Abhängigkeiten für die Anzeige des Parameters
        /// </summary>
        public List<ParameterVisibilityDependency> EnabledStyleDependency
        {
            get { return _enabledStyleDependency; }
            set { _enabledStyleDependency = value; }
        }

        /// <summary>
        /// Wenn false, dann steht das Element im GUI nicht zur Bedienung bereit. 
        /// Abhängig vom Wert des Dependency Parameters.
        /// </summary>
        public bool IsElementVisible
        {
            get
            {
                return isElementVisible;
            }
            set
            {
                // Returning early on an equal value avoids change events, and the binding updates
                // they cause, when the state is recomputed to the same result.
                if (isElementVisible == value)
                    return;
                isElementVisible = value;
                OnPropertyChanged("IsElementVisible");
            }
        }

        /// <summary>
        /// Wenn false, dann steht das Element im GUI nicht zur Bedienung bereit. 
        /// Abhängig vom Wert des Dependency Parameters.
        /// </summary>
        public bool IsElementEnabled
        {
            get
            {
                return isElementEnabled;
            }
            set
            {
                if (isElementEnabled == value)
                    return;
                isElementEnabled = value;
                OnPropertyChanged("IsElementEnabled");
            }
        }

        /// <summary>
        /// Darüber wird das Styling das Controls geregelt wenn es deaktiviert ist
        /// </summary>
        public bool IsElementEnabledStyle
        {
            get
            {
                return isElementEnabledStyle;
            }
            set
            {
                if (isElementEnabledStyle == value)
                    return;
                isElementEnabledStyle = value;
                OnPropertyChanged("IsElementEnabledStyle");
            }
        }

        public bool ExcludedFromProtocoll { get; set; }

        public int DeviceParameterAccessType { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter
        /// Name welcher im Gruppenlayout angezeigt wird.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter.
        /// Zur Anzeige der InfoText.
        /// </summary>
        public string InfoText { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter.
        /// Zur Anzeige der Masseinheit.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter.
        /// Abspeichern der ID für die Deviceschnittstelle.
        /// </summary>
        public ushort ParaId { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter.
        /// Abspeichern der SubID für die Deviceschnittstelle.
        /// bei einem Standardparameter ist die SubID = 0
        /// </summary>
        public ushort SubId { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter.
        /// Abspeichern der Anzahl der SubIDs für die Deviceschnittstelle.
        /// </summary>
        public ushort SubIdCount { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter.
        /// Gibt Informationen wohin der Parameter hierarchisch in einer Struktur aufgehört.
        /// </summary>
        public ushort GroupId { get; set; }

        /// <summary>
        /// Die BaseGroupId ist ein Zusatzattribut für Treeview Parameter welche durch das Customcontrol GroupHeaderTreeView aus der Parameterstruktur herausgezogen werden.
        /// In diesem Attribut, welches die Ebene gibt in welcher sich der Parameter später im Control befindet.
        /// </summary>
        public ushort BaseGroupId { get; set; }

        /// <summary>
        /// Gibt die Sortierung der ProtocolParamtern teilweise aber auch die der Parameterliste im GroupWithHeader an
        /// </summary>
        public ushort SortIndex { get; set; }

        /// <summary>
        /// Gibt an, ob die Parametergruppe eine virtuelle Gruppe ist
        /// </summary>
        public bool IsVirtualGroup { get; set; }

        /// <summary>
        /// Datenkontext für den Parameter. 
        /// Genutzt, um den INbetriebnahmeparameter an das Device zu übergeben.
        /// </summary>
        public string RawValue
        {
            get
            {
                return _rawValue;
            }

            set
            {
                // Unlike the flag properties there is no equality check, so every assignment
                // raises both events, even with the same value.
                _rawValue = value;

                OnPropertyChanged("RawValue");
                OnPropertyChanged("Value"); // Info: Type Value() nutzt intern den RawValue
            }
        }


        /// <summary>
        /// Wird dazu benutzt, um im Inbetriebnahmestamm den Inhalt des Parameters zu überschreiben. 
        /// Abgeleitete Klassen können mit ihrem vollen Funktionsumfang arbeiten, bzw. die Struktur des eigentlichen Anzeigephilosophie erlangen.
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="crawler"></param>
        public virtual void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }

        /// <summary>
        /// Wird dazu benutzt, um den Inhalt des Parameters. (Interne Struktur des Parameters)
        /// Abgeleitete Klassen können mit ihrem vollen Funktionsumfang arbeiten.
        /// </summary>
        /// <param name="dev"></param>
        public virtual void WriteToDevice(Device dev)
        {
            // This writes RawValue to the device parameter found under ParaId, together with SubId
            // (0 for a standard parameter). It throws if dev is null. Derived classes with a
            // different layout override this.
            dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
        }

        /// <summary>
        /// Wird zur Erlangung von Informationen bezüglich bestimmter Informationen morphologie genutzt.
        /// Abgeleitete Klassen können mit ihrem vollen Funktionsumfang arbeiten.
        /// Abhängiger Codevom Anwendungsmodul.
        /// </summary>
        public virtual  object GetProperty(string Property)
        {
            // The base returns null for every name, so callers must handle null for parameters
            // that do not override this.
            return null;
        }

        /// <summary>
        /// ourcecode-knacker-variable. da alles irgendwie zurvollen Seite IUser abhängig ist
        /// und somit praktisch alles umgeschrieben werden muss,
        /// lässt sich der Flag einfach von außen durch das IUser implementierende button access control regeln.
        /// </summary>
        public bool IsAccessAllowed = true;

        // Derived types need a parameterless constructor for XmlSerializer, and theirs can chain
        // to this one.
        public  ParameterBase()
        {
        }

        /// <summary>
        /// Eigenschaft um z.B aus einem KL-Stamm-Parameter einen Benutzerparameter einzelen abzuspeichern.
        /// z.Z nur für TestTime-Parameter im DefaultParameters.cs
        /// </summary>
        /// <returns></returns>
        public ParameterBase ShallowCopy()
        {
            // The copy is shallow. It shares the dependency lists with the original and starts
            // with the same PropertyChanged subscribers. RawValue is a string, so reassigning it
            // on one instance leaves the other unchanged.
            return (ParameterBase)MemberwiseClone();
        }
    }
}
