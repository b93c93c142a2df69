using System;
using System.Collections.Generic;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Der Datensatz eines Geräts (Werkseinstellungen): Parameter-ID, Sub-ID und Wert.
    /// Der Protokollgenerator schreibt ihn als XML, Model.UploadFactorySettings lädt ihn ins Gerät.
    /// </summary>
    public class KwlDataset
    {
        [Serializable]
        public class ExportDataStructure
        {
            public ExportDataStructure()
            {
                ParameterData = new List<ExportParameterData>();
            }

            public List<ExportParameterData> ParameterData { get; set; }
        }

        [Serializable]
        public class ExportParameterData
        {
            public ushort ParameterId { get; set; }

            public ushort ParameterSubId { get; set; }

            public uint Werkseinstellungen { get; set; }
        }
    }
}
