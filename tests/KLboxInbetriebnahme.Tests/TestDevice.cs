/*
 * Builds throwaway simulated devices for tests. Create writes a device XML into a fresh temp
 * folder, points the device-directory environment variable at it and lets a new
 * HERMESParaInterface find the device by this vendor id, then restores the variable and deletes
 * the folder. Read and Get then query the returned Device.
 */
using System;
using System.IO;
using System.Text;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;

namespace KLboxInbetriebnahme.Tests
{
    public static class TestDevice
    {
        /// <summary>
        /// Written into the XML and passed again to UsbLookForDevices, so the lookup matches the
        /// file just written.
        /// </summary>
        public const int VendorId = 9384;

        /// <summary>
        /// A device file in a fresh folder, found over "USB" as the program finds it. Entries:
        /// "Id=Value" (sub values split by '|'), "!Id=Value" for a command parameter.
        /// </summary>
        public static Device Create(string name, params string[] parameters)
        {
            StringBuilder xml = new StringBuilder();
            xml.AppendLine("<Device Name=\"" + name + "\" Connection=\"Usb\" VendorId=\"" + VendorId + "\">");
            foreach (string entry in parameters)
            {
                bool isCommand = entry.StartsWith("!");
                // Splitting into at most 2 parts keeps any later '=' in the value: "!601=5|7"
                // gives Id "601", Command="true" and Value "5|7".
                string[] parts = entry.TrimStart('!').Split(new char[] { '=' }, 2);
                xml.AppendLine("  <Parameter Id=\"" + parts[0] + "\"" + (isCommand ? " Command=\"true\"" : "")
                    + " Value=\"" + parts[1] + "\" />");
            }
            xml.AppendLine("</Device>");

            string dir = Path.Combine(Path.GetTempPath(), "klbox-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Saved so that finally restores the variable even when the lookup throws.
            string oldDir = Environment.GetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable);
            try
            {
                File.WriteAllText(Path.Combine(dir, "device.xml"), xml.ToString());
                Environment.SetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable, dir);
                HERMESParaInterface paraInterface = new HERMESParaInterface();
                paraInterface.UsbLookForDevices(VendorId, 0);
                // The first device found is taken before finally deletes the folder, so the file
                // exists only during the lookup.
                return paraInterface.Devices[0];
            }
            finally
            {
                Environment.SetEnvironmentVariable(HERMESParaInterface.DeviceDirVariable, oldDir);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Polls the device and reads the parameter, as the model's timer does.
        /// </summary>
        public static void Read(ParameterBase para, Device dev)
        {
            // Each call builds a new crawler for the device.
            para.ReadFromDevice(dev, new ParameterCrawler(dev));
        }

        public static string Get(Device dev, ushort id, ushort sub)
        {
            // sub picks one '|'-split sub value: for "601=5|7", sub 1 reads "7".
            return dev.Parameters[id].ReadFromDevice<string>(sub);
        }
    }
}
