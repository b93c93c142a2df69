// Stand-in for the maker's device library: a simulated device described by device files
// (one XML file per device), not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace HERMES.Interface
{
    /// <summary>
    /// A simulated device, loaded from its device file. Its values live in memory only.
    /// </summary>
    public class Device
    {
        public enum CommInterfaceType
        {
            Usb,
            Serial
        }

        public string Name { get; private set; }

        public CommInterfaceType ConnectionType { get; private set; }

        /// <summary>
        /// The parameters by id.
        /// </summary>
        public Dictionary<ushort, Parameter> Parameters { get; private set; }

        internal int VendorId { get; private set; }

        internal byte Address { get; private set; }

        internal bool IsConnected { get; private set; }

        private Device()
        {
            Parameters = new Dictionary<ushort, Parameter>();
            IsConnected = true;
        }

        /// <summary>
        /// Reads a device file:
        /// &lt;Device Name=".." Connection="Usb" VendorId="9384"&gt; (or Connection="Serial" Address="1")
        /// with &lt;Parameter Id=".." Command="true" Value="a|b|c" /&gt; elements.
        /// </summary>
        internal static Device Load(string file)
        {
            XElement root = XDocument.Load(file).Root;
            Device dev = new Device();
            dev.Name = (string)root.Attribute("Name");
            dev.ConnectionType = (CommInterfaceType)Enum.Parse(typeof(CommInterfaceType), (string)root.Attribute("Connection"));
            if (dev.ConnectionType == CommInterfaceType.Usb)
            {
                dev.VendorId = int.Parse((string)root.Attribute("VendorId"), CultureInfo.InvariantCulture);
            }
            else
            {
                dev.Address = byte.Parse((string)root.Attribute("Address"), CultureInfo.InvariantCulture);
            }

            foreach (XElement element in root.Elements("Parameter"))
            {
                ushort id = ushort.Parse((string)element.Attribute("Id"), CultureInfo.InvariantCulture);
                bool isCommand = (string)element.Attribute("Command") == "true";
                string value = (string)element.Attribute("Value") ?? "";
                dev.Parameters[id] = new Parameter(dev, isCommand, value.Split('|'));
            }
            return dev;
        }

        public bool ParameterExists(ushort id)
        {
            return Parameters.ContainsKey(id);
        }

        /// <summary>
        /// The simulated device needs no set-up: it is ready once it is found.
        /// </summary>
        public void DeviceInitialize(bool a, bool b)
        {
        }

        /// <summary>
        /// Ends the connection: reads and writes then fail as with a lost connection.
        /// </summary>
        public void Disconnect()
        {
            IsConnected = false;
        }

        /// <summary>
        /// Writes the text to the sub id of the parameter (KeyNotFoundException for an unknown id).
        /// </summary>
        public void WriteToDevice(ushort id, ushort sub, string value)
        {
            Parameters[id].WriteToDevice(value, sub);
        }
    }
}
