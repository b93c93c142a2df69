using System;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Gruppe im Menü. Sie fasst die Parameter mit ihrer GroupId zusammen und hat selbst keinen
    /// Gerätewert (ParaId 0, Value leer). Alle abgeleiteten Gruppen erben das Lesen und Schreiben,
    /// das nichts tut.
    /// </summary>
    [Serializable]
    public class ParameterGroup : ParameterBase
    {
        /// <summary>
        /// Pfad des Symbols, das die Oberfläche für die Gruppe zeigt.
        /// </summary>
        public string IconPath { get; set; }

        /// <summary>
        /// Eine Gruppe hat keinen Wert.
        /// </summary>
        public override string Value
        {
            get
            {
                return "";
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }

        public override void WriteToDevice(Device dev)
        {
        }
    }
}
