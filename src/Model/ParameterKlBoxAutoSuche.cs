using System;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Automatische Suche (Einlernen) der Funkgeräte an der KL-Box. Alles liegt unter ParaId:
    /// Sub 0 Suchmodus (0 aus, 1 ein), Sub 1 ID des zuletzt empfangenen Sensors (0 = keiner),
    /// Sub 2 Startadresse, Sub 3 Sensorname, Sub 4 Befehl (1 = empfangene Gerätedaten speichern).
    /// WriteToDevice führt ParameterCommand aus: SwitchSearchMode schaltet Sub 0 um,
    /// DropLastReceivedData schreibt 0 auf Sub 1, SubmitStartAddr schreibt InputValue als Byte auf
    /// Sub 2, SubmitSensorName schreibt InputValue auf Sub 3, SaveDeviceData schreibt 1 auf Sub 4.
    /// </summary>
    [Serializable]
    public class ParameterKlBoxAutoSuche : EditableParameterBase
    {
        private bool _isSearchModeActive;
        private string _receivedSensorId;
        private string _startAddrString;

        // The text being typed is kept in an object that ShallowCopy shares, so the edit copy on
        // which the view model asks IsLocalOkButtonVisible sees the text typed on the original.
        private ParameterValueState _input = new ParameterValueState();

        /// <summary>
        /// Befehl, den WriteToDevice ausführt; wird vom Viewmodel vor dem Schreiben gesetzt.
        /// </summary>
        [XmlIgnore]
        public string ParameterCommand { get; set; }

        /// <summary>
        /// Die Eingabe der offenen Ansicht: Startadresse oder Sensorname.
        /// </summary>
        [XmlIgnore]
        public string InputValue
        {
            get
            {
                return _input.Value;
            }
            set
            {
                _input.Value = value;
                OnPropertyChanged("InputValue");
            }
        }

        /// <summary>
        /// True, solange das Gerät im Suchmodus ist.
        /// </summary>
        [XmlIgnore]
        public bool IsSearchModeActive
        {
            get
            {
                return _isSearchModeActive;
            }
            set
            {
                _isSearchModeActive = value;
                OnPropertyChanged("IsSearchModeActive");
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// ID des zuletzt empfangenen Sensors als Text, "0" wenn keiner empfangen wurde.
        /// </summary>
        [XmlIgnore]
        public string ReceivedSensorId
        {
            get
            {
                return _receivedSensorId;
            }
            set
            {
                _receivedSensorId = value;
                OnPropertyChanged("ReceivedSensorId");
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Startadresse des Geräts als Text.
        /// </summary>
        [XmlIgnore]
        public string StartAddrString
        {
            get
            {
                return _startAddrString;
            }
            set
            {
                _startAddrString = value;
                OnPropertyChanged("StartAddrString");
            }
        }

        /// <summary>
        /// Stand der Suche für die Anzeige, mit dem empfangenen Sensor, sobald einer da ist.
        /// </summary>
        public override string Value
        {
            get
            {
                string text = "Suche aus";
                if (IsSearchModeActive)
                    text = "Suche ein";
                if (IsTeachInOkVisible())
                    text += ", Sensor " + ReceivedSensorId;
                return text;
            }
        }

        /// <summary>
        /// Ein Einlern-Telegramm ist empfangen, OK darf es speichern.
        /// </summary>
        public bool IsTeachInOkVisible()
        {
            return !string.IsNullOrEmpty(ReceivedSensorId) && ReceivedSensorId != "0";
        }

        /// <summary>
        /// "IsLocalOkButtonVisible": die Eingabe ist nicht leer. Die Regel gilt für beide
        /// Eingaben, denn der Parameter weiß nicht, welche Ansicht offen ist; dass die
        /// Startadresse ein Byte ist, prüft SubmitStartAddr.
        /// </summary>
        public override object GetProperty(string Property)
        {
            if (Property == "IsLocalOkButtonVisible")
                return !string.IsNullOrEmpty(InputValue);

            return null;
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            IsSearchModeActive = crawler.RawValue(ParaId, 0, false) == "1";
            ReceivedSensorId = crawler.RawValue(ParaId, 1, false);
            StartAddrString = crawler.RawValue(ParaId, 2, false);
        }

        public override void WriteToDevice(Device dev)
        {
            switch (ParameterCommand)
            {
                case "SwitchSearchMode":
                    if (IsSearchModeActive)
                        dev.Parameters[ParaId].WriteToDevice("0", 0);
                    else
                        dev.Parameters[ParaId].WriteToDevice("1", 0);
                    break;
                case "DropLastReceivedData":
                    dev.Parameters[ParaId].WriteToDevice("0", 1);
                    break;
                case "SubmitStartAddr":
                    // A text that is no byte is not sent.
                    byte startAddr;
                    if (byte.TryParse(InputValue, out startAddr))
                        dev.Parameters[ParaId].WriteToDevice<byte>(startAddr, 2);
                    break;
                case "SubmitSensorName":
                    dev.Parameters[ParaId].WriteToDevice(InputValue, 3);
                    break;
                case "SaveDeviceData":
                    dev.Parameters[ParaId].WriteToDevice("1", 4);
                    break;
            }
        }
    }
}
