// Stand-in for the maker's device library: a simulated device described by device files
// (one XML file per device), not the real library.
using System;
using System.Collections.Generic;
using System.IO;

namespace HERMES.Interface
{
    /// <summary>
    /// Finds the simulated devices. The attached devices are the files in the folder that the
    /// environment variable HERMES_DEVICE_DIR names, or else in the folder HERMESDevices beside
    /// the program. Every lookup loads fresh devices from the files.
    /// </summary>
    public class HERMESParaInterface
    {
        public const string DeviceDirVariable = "HERMES_DEVICE_DIR";

        /// <summary>
        /// The devices found so far.
        /// </summary>
        public List<Device> Devices { get; private set; }

        public HERMESParaInterface()
        {
            Devices = new List<Device>();
        }

        /// <summary>
        /// Adds every USB device with this vendor id and returns how many it added.
        /// </summary>
        public int UsbLookForDevices(int vendorId, int x)
        {
            int found = 0;
            foreach (Device dev in LoadAttachedDevices())
            {
                if (dev.ConnectionType == Device.CommInterfaceType.Usb && dev.VendorId == vendorId)
                {
                    Devices.Add(dev);
                    found++;
                }
            }
            return found;
        }

        /// <summary>
        /// Adds the serial devices on this port whose address is in [fromAddr, toAddr] and returns
        /// how many it found. Without a port there is no device.
        /// </summary>
        public int HeSpV2LookForDevices(string port, byte fromAddr, byte toAddr, bool a, bool b)
        {
            if (string.IsNullOrEmpty(port))
            {
                return 0;
            }

            int found = 0;
            foreach (Device dev in LoadAttachedDevices())
            {
                if (dev.ConnectionType == Device.CommInterfaceType.Serial && dev.Address >= fromAddr && dev.Address <= toAddr)
                {
                    Devices.Add(dev);
                    found++;
                }
            }
            return found;
        }

        /// <summary>
        /// Disconnects the device and removes it from Devices.
        /// </summary>
        public void DropDevice(Device d)
        {
            d.Disconnect();
            Devices.Remove(d);
        }

        /// <summary>
        /// Disconnects every device and clears Devices.
        /// </summary>
        public void ShutDown()
        {
            foreach (Device dev in Devices)
            {
                dev.Disconnect();
            }
            Devices.Clear();
        }

        /// <summary>
        /// The folder of the device files.
        /// </summary>
        private static string DeviceDirectory()
        {
            string dir = Environment.GetEnvironmentVariable(DeviceDirVariable);
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.Combine(AppContext.BaseDirectory, "HERMESDevices");
            }
            return dir;
        }

        private static List<Device> LoadAttachedDevices()
        {
            List<Device> result = new List<Device>();
            string dir = DeviceDirectory();
            if (!Directory.Exists(dir))
            {
                return result;
            }

            string[] files = Directory.GetFiles(dir, "*.xml");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                result.Add(Device.Load(file));
            }
            return result;
        }
    }
}
