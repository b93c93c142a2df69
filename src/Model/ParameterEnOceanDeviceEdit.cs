using System;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Ein eingelerntes Funkgerät (EnOcean). Alles liegt unter ParaId: Sub 0 Sensor-ID (0 = Platz
    /// frei), Sub 1 Sensorname. WriteToDevice führt ParameterCommand aus: SubmitSensorName schreibt
    /// InputValue auf Sub 1, DeleteDevice schreibt 0 auf Sub 0 und gibt den Platz frei.
    /// Value ist der Sensorname, bei freiem Platz leer.
    /// </summary>
    [Serializable]
    public class ParameterEnOceanDeviceEdit : EditableParameterBase
    {
        private string _sensorId;
        private string _sensorName;
        private string _inputValue;

        /// <summary>
        /// Befehl, den WriteToDevice ausführt; wird vom Viewmodel vor dem Schreiben gesetzt.
        /// </summary>
        [XmlIgnore]
        public string ParameterCommand { get; set; }

        /// <summary>
        /// Der eingegebene neue Sensorname.
        /// </summary>
        [XmlIgnore]
        public string InputValue
        {
            get
            {
                return _inputValue;
            }
            set
            {
                _inputValue = value;
                OnPropertyChanged("InputValue");
            }
        }

        /// <summary>
        /// Sensor-ID des Geräts als Text.
        /// </summary>
        [XmlIgnore]
        public string SensorId
        {
            get
            {
                return _sensorId;
            }
            set
            {
                _sensorId = value;
                OnPropertyChanged("SensorId");
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Sensorname im Gerät.
        /// </summary>
        [XmlIgnore]
        public string SensorName
        {
            get
            {
                return _sensorName;
            }
            set
            {
                _sensorName = value;
                OnPropertyChanged("SensorName");
                OnPropertyChanged("Value");
            }
        }

        public override string Value
        {
            get
            {
                if (SensorId == "0")
                    return "";
                return SensorName;
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            SensorId = crawler.RawValue(ParaId, 0, false);
            SensorName = crawler.RawValue(ParaId, 1, false);
        }

        public override void WriteToDevice(Device dev)
        {
            switch (ParameterCommand)
            {
                case "SubmitSensorName":
                    dev.Parameters[ParaId].WriteToDevice(InputValue, 1);
                    break;
                case "DeleteDevice":
                    dev.Parameters[ParaId].WriteToDevice("0", 0);
                    break;
            }
        }
    }
}
