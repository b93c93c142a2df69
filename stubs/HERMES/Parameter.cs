// Stand-in for the maker's device library: a simulated device described by device files
// (one XML file per device), not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace HERMES.Interface
{
    /// <summary>
    /// One parameter of a simulated device: its sub values, kept as invariant-culture text. Text
    /// is handed out and taken in with the current culture's decimal mark, as the device library
    /// hands numbers over.
    /// A command parameter reads back "0" once the device has carried the command out, that is at
    /// the next ReadFromDevice() after a write.
    /// </summary>
    public class Parameter
    {
        private readonly Device device;
        private readonly bool isCommand;
        private readonly object sync = new object();
        private List<string> values;
        private bool commandPending;

        internal Parameter(Device device, bool isCommand, string[] values)
        {
            this.device = device;
            this.isCommand = isCommand;
            this.values = new List<string>(values);
        }

        /// <summary>
        /// The text of sub 0 as last known.
        /// </summary>
        public string RawValue()
        {
            lock (sync)
            {
                return values.Count > 0 ? ToCurrentCulture(values[0]) : "";
            }
        }

        /// <summary>
        /// Reads the parameter from the device. A command written before is done by now: it reads 0.
        /// </summary>
        public void ReadFromDevice()
        {
            CheckConnected();
            lock (sync)
            {
                if (commandPending)
                {
                    for (int i = 0; i < values.Count; i++)
                    {
                        values[i] = "0";
                    }
                    commandPending = false;
                }
            }
        }

        public T ReadFromDevice<T>(ushort sub)
        {
            CheckConnected();
            lock (sync)
            {
                return ConvertText<T>(values[sub]);
            }
        }

        /// <summary>
        /// The values of all sub ids.
        /// </summary>
        public T[] ReadFromDevice<T>()
        {
            CheckConnected();
            lock (sync)
            {
                T[] result = new T[values.Count];
                for (int i = 0; i < values.Count; i++)
                {
                    result[i] = ConvertText<T>(values[i]);
                }
                return result;
            }
        }

        public void WriteToDevice(string value, ushort sub)
        {
            CheckConnected();
            value = ToInvariant(value);
            lock (sync)
            {
                while (values.Count <= sub)
                {
                    values.Add("0");
                }
                values[sub] = value;
                commandPending = isCommand;
            }
        }

        public void WriteToDevice<T>(T value)
        {
            WriteToDevice(ToText(value), 0);
        }

        public void WriteToDevice<T>(T value, ushort sub)
        {
            WriteToDevice(ToText(value), sub);
        }

        /// <summary>
        /// Replaces all sub values: the array length becomes the sub count.
        /// </summary>
        public void WriteToDevice<T>(T[] values)
        {
            CheckConnected();
            List<string> texts = new List<string>();
            foreach (T value in values)
            {
                texts.Add(ToText(value));
            }
            lock (sync)
            {
                this.values = texts;
                commandPending = isCommand;
            }
        }

        /// <summary>
        /// The sub values as they are now (for the crawler's snapshot).
        /// </summary>
        internal string[] CurrentValues()
        {
            lock (sync)
            {
                return values.ToArray();
            }
        }

        /// <summary>
        /// Text to T with the invariant culture; empty text is default(T). A string is handed out
        /// with the current culture's decimal mark.
        /// </summary>
        internal static T ConvertText<T>(string text)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)ToCurrentCulture(text);
            }
            if (string.IsNullOrEmpty(text))
            {
                return default(T);
            }
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A number in invariant text ("8.5") in the current culture's form ("8,5"); other text as it is.
        /// </summary>
        private static string ToCurrentCulture(string text)
        {
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return text.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            }
            return text;
        }

        /// <summary>
        /// A number in the current culture's form back to invariant text; other text as it is.
        /// </summary>
        private static string ToInvariant(string text)
        {
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
            {
                return text.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
            }
            return text;
        }

        private static string ToText<T>(T value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private void CheckConnected()
        {
            if (!device.IsConnected)
            {
                throw new InvalidOperationException("Device '" + device.Name + "' is not connected.");
            }
        }
    }
}
