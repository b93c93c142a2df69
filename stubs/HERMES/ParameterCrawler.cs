// Stand-in for the maker's device library: a simulated device described by device files
// (one XML file per device), not the real library.
using System.Collections.Generic;

namespace HERMES.Interface
{
    /// <summary>
    /// Reads all values of a device at once; its reads return the values of the last
    /// ParameterCrawlerDoWork (one is taken when it is made).
    /// </summary>
    public class ParameterCrawler
    {
        private readonly Device device;
        private Dictionary<ushort, string[]> snapshot;

        public ParameterCrawler(Device d)
        {
            device = d;
            ParameterCrawlerDoWork();
        }

        /// <summary>
        /// Reads every parameter of the device into the snapshot.
        /// </summary>
        public void ParameterCrawlerDoWork()
        {
            Dictionary<ushort, string[]> values = new Dictionary<ushort, string[]>();
            foreach (KeyValuePair<ushort, Parameter> entry in device.Parameters)
            {
                entry.Value.ReadFromDevice();
                values[entry.Key] = entry.Value.CurrentValues();
            }
            snapshot = values;
        }

        /// <summary>
        /// The values of all sub ids (KeyNotFoundException when the device lacks the id).
        /// </summary>
        public T[] ReadFromDevice<T>(ushort id)
        {
            string[] texts = snapshot[id];
            T[] result = new T[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                result[i] = Parameter.ConvertText<T>(texts[i]);
            }
            return result;
        }

        /// <summary>
        /// The value of one sub id (KeyNotFoundException when the device lacks the id).
        /// </summary>
        public T ReadFromDevice<T>(ushort id, ushort sub)
        {
            return Parameter.ConvertText<T>(snapshot[id][sub]);
        }

        /// <summary>
        /// The text of one sub id (a number with the current culture's decimal mark); "" when the
        /// device or the sub lacks it.
        /// </summary>
        public string RawValue(ushort id, ushort sub, bool x)
        {
            string[] texts;
            if (snapshot.TryGetValue(id, out texts) && sub < texts.Length)
            {
                return Parameter.ConvertText<string>(texts[sub]);
            }
            return "";
        }
    }
}
