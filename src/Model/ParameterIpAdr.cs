/*
 * An IP address kept as four device bytes on consecutive sub-IDs. ReadFromDevice joins the four
 * raw values into RawValue, and Value shows it in dotted form. The editor text in IpAdresse
 * updates RawValue only when it is valid. WriteToDevice splits RawValue again and writes one part
 * per sub-ID.
 */
using System;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// IP-Adresse: ein Byte je Sub-ID (SubId bis SubId+3). RawValue ist "a|b|c|d".
    /// </summary>
    [Serializable]
    public class ParameterIpAdr : EditableParameterBase
    {
        private string _ipAdresse;

        public override string Value
        {
            get { return RawValue.Replace('|', '.'); }
        }

        /// <summary>
        /// Die Adresse im Editor in Punktschreibweise. Vier gültige Bytes werden in den Rohwert
        /// übernommen.
        /// </summary>
        [XmlIgnore]
        public string IpAdresse
        {
            get
            {
                // Until the editor sets a text, the device value is shown.
                if (_ipAdresse == null)
                    return Value;
                return _ipAdresse;
            }
            set
            {
                _ipAdresse = value;
                string[] parts = value.Split('.');
                if (parts.Length == 4)
                {
                    byte[] bytes = new byte[4];
                    bool valid = true;
                    for (int i = 0; i < 4; i++)
                        valid &= byte.TryParse(parts[i], out bytes[i]);
                    if (valid)
                        RawValue = string.Join("|", bytes);
                }
                OnPropertyChanged("IpAdresse");
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            string[] values = new string[4];
            for (int i = 0; i < 4; i++)
                values[i] = crawler.RawValue(ParaId, (ushort)(SubId + i), false);
            RawValue = string.Join("|", values);
        }

        public override void WriteToDevice(Device dev)
        {
            // RawValue must hold at least four parts; part i goes to sub-ID SubId+i.
            string[] parts = RawValue.Split('|');
            for (int i = 0; i < 4; i++)
                dev.Parameters[ParaId].WriteToDevice(parts[i], (ushort)(SubId + i));
        }
    }
}
