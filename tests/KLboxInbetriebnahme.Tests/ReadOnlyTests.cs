/*
 * Reads each kind of read-only parameter from a test device and checks the display text that Value
 * derives from RawValue. The cases cover float formatting, state and region lookup, joined sub
 * ids, date and time, and error texts. A failed lookup and a disabled element both show "-".
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using HERMES.Interface;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class ReadOnlyTests
    {
        /// <summary>
        /// Sets the id, sub id and sub id count before the read, and enables the element, since the
        /// float check below shows that Value gives "-" when the element is not enabled.
        /// </summary>
        private static T Read<T>(Device dev, ushort id, ushort subId, ushort subIdCount) where T : ReadOnlyParameterBase, new()
        {
            T para = new T();
            para.ParaId = id;
            para.SubId = subId;
            para.SubIdCount = subIdCount;
            para.IsElementEnabledStyle = true;
            TestDevice.Read(para, dev);
            return para;
        }

        [Fact]
        public void ReadOnlyValues_FormatTheDeviceText()
        {
            // ReadOnlyParameterFloat parses and formats with the current culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // With the invariant culture, "21.5" parses and prints with a dot; the previous
            // culture is restored after the float checks.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Pipe-separated values fill consecutive sub ids, so 104 holds 7, 3 and 12 on sub ids
            // 0 to 2.
            Device dev = TestDevice.Create("Gen2", "100=21.5", "101=3", "102=25", "104=7|3|12", "105=2024|3|4|9|5", "106=17");

            ReadOnlyParameterFloat temp = Read<ReadOnlyParameterFloat>(dev, 100, 0, 1);
            temp.Format = "{0:0.0} °C";
            Assert.Equal("21.5 °C", temp.Value);
            temp.IsElementEnabledStyle = false;
            Assert.Equal("-", temp.Value);
            CultureInfo.CurrentCulture = culture;

            ReadOnlyParameterMultiState state = Read<ReadOnlyParameterMultiState>(dev, 101, 0, 1);
            state.ParameterStates = new List<ParameterValueState>()
            {
                new ParameterValueState() { Key = "0", Value = "Aus" },
                new ParameterValueState() { Key = "3", Value = "Stufe 3" }
            };
            Assert.Equal("Stufe 3", state.Value);
            state.RawValue = "4";
            // Key 4 has no state, so Value falls back to "-".
            Assert.Equal("-", state.Value);

            // Regions win over states; a region holds Begin < v <= End.
            ReadOnlyParameterMultiState region = Read<ReadOnlyParameterMultiState>(dev, 102, 0, 1);
            region.ParameterRegions = new List<ParameterValueRegion>()
            {
                new ParameterValueRegion() { Begin = 0, End = 20, Value = "niedrig" },
                new ParameterValueRegion() { Begin = 20, End = 40, Value = "mittel" }
            };
            region.ParameterStates = state.ParameterStates;
            Assert.Equal("mittel", region.Value);
            region.RawValue = "20";
            // 25 lies in (20, 40] and 20 lies in (0, 20]. 0 lies in no region and shows "-" even
            // though the shared states map "0" to "Aus".
            Assert.Equal("niedrig", region.Value);
            region.RawValue = "0";
            Assert.Equal("-", region.Value);

            // Several sub ids are read from SubId on and joined by '|'.
            ReadOnlyParameterVersion version = Read<ReadOnlyParameterVersion>(dev, 104, 1, 2);
            version.Format = "{0}";
            // Sub ids 1 and 2 of parameter 104 are read, which skips the 7 at sub id 0.
            Assert.Equal("3|12", version.RawValue);

            ReadOnlyParameterDatumUhrzeit date = Read<ReadOnlyParameterDatumUhrzeit>(dev, 105, 0, 5);
            // The five sub ids are year, month, day, hour and minute, shown zero-padded as
            // day.month.year hour:minute.
            Assert.Equal("04.03.2024 09:05", date.Value);
            date.RawValue = "2000|1|1|0|0";
            // The value 2000|1|1|0|0 shows "-" instead of a date.
            Assert.Equal("-", date.Value);

            ReadOnlyParameterError error = Read<ReadOnlyParameterError>(dev, 106, 0, 1);
            error.UnknownErrorString = "Unbekannt";
            error.ErrorList = new List<ErrorDefinition>() { new ErrorDefinition() { ErrorId = 17, ErrorText = "Übertemperatur" } };
            Assert.Equal("Übertemperatur", error.Value);
            error.RawValue = "18";
            // An id missing from ErrorList shows UnknownErrorString, while 0 shows "-" instead of
            // being reported as unknown.
            Assert.Equal("Unbekannt", error.Value);
            error.RawValue = "0";
            Assert.Equal("-", error.Value);
        }
    }
}
