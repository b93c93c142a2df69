using System;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Abschluss der Inbetriebnahme. Die Schritte sammeln die Angaben für das Protokoll; OK auf dem
    /// letzten Schritt erzeugt Protokoll und Datensatz (Model.CreateInstallationDokument).
    /// Kein Geräteparameter: es wird nichts gelesen oder geschrieben.
    /// </summary>
    [Serializable]
    public class ParameterInbetriebnahmeAbschluss : EditableParameterBase
    {
        private InbetriebnahmeViewState _viewState;

        public InbetriebnahmeViewState ViewState
        {
            get { return _viewState; }
            set
            {
                _viewState = value;
                OnPropertyChanged("ViewState");
            }
        }

        /// <summary>
        /// Art der Inbetriebnahme (Schritt Auswahl).
        /// </summary>
        public string Auswahl { get; set; }

        public string Kunde { get; set; }

        public string Anlagenstandort { get; set; }

        public string Installateur { get; set; }

        public string Bemerkung { get; set; }

        public override string Value
        {
            get { return ""; }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }

        public override void WriteToDevice(Device dev)
        {
        }
    }
}
