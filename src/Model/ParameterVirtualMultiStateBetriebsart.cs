using System;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Betriebsart. Die beiden ECO-Betriebsarten (Keys "4" und "5") brauchen eine Bestätigung,
    /// die vom Sommerbetrieb des Geräts abhängt.
    /// </summary>
    [Serializable]
    public class ParameterVirtualMultiStateBetriebsart : ParameterVirtualMultiState
    {
        private bool _istSommer;
        private string _actualMessage;

        /// <summary>
        /// Geräteparameter (Sub-ID 0), der "1" im Sommerbetrieb hält.
        /// </summary>
        public ushort SommerParaId { get; set; }

        /// <summary>
        /// Das Gerät ist im Sommerbetrieb (beim Lesen gesetzt).
        /// </summary>
        [XmlIgnore]
        public bool IstSommer
        {
            get { return _istSommer; }
            set
            {
                _istSommer = value;
                OnPropertyChanged("IstSommer");
            }
        }

        /// <summary>
        /// Meldung, die die Meldungsansicht zeigt.
        /// </summary>
        [XmlIgnore]
        public string ActualMessage
        {
            get { return _actualMessage; }
            set
            {
                _actualMessage = value;
                OnPropertyChanged("ActualMessage");
            }
        }

        /// <summary>
        /// True, wenn die gewählte Betriebsart eine ECO-Betriebsart ist.
        /// </summary>
        public bool CheckEcoBeforeChange()
        {
            return RawValue == "4" || RawValue == "5";
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            base.ReadFromDevice(dev, crawler);
            IstSommer = crawler.RawValue(SommerParaId, 0, false) == "1";
        }
    }
}
