/*
 * Runs a switch test for each output identifier against a device with every checked output
 * parameter at 0. Reading shows "Aus", and a write switches the identifier's outputs on. A second
 * read shows "Ein" with the element enabled, and a second write sets the outputs back to 0. Each
 * write flips the state that the preceding read found, so the test alternates Read and
 * WriteToDevice.
 */
using System;
using System.Collections.Generic;

using HERMES.Interface;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class SchalttestTests
    {
        /// <summary>
        /// All ten identifiers are added as dependencies of every test object, so Identifier is the
        /// only thing that differs between cases.
        /// </summary>
        private static readonly string[] Identifiers = { "VentZuluft", "VentAbluft", "Bypass", "PtcRegister",
            "Alarmkontakt", "SoleEwt", "Zone1", "Zone2", "LuftEwt", "Nachheizung" };

        private static Device AllOff()
        {
            return TestDevice.Create("Gen2", "515=0", "517=0", "518=0", "508=0", "512=0", "528=0", "527=0",
                "530=0", "531=0", "952=0", "977=0");
        }

        /// <summary>
        /// Builds the state texts "Aus" for 0 and "Ein" for 1 that Value is checked against.
        /// </summary>
        private static ParameterSchalttest Test(string identifier)
        {
            ParameterSchalttest test = new ParameterSchalttest() { Identifier = identifier };
            test.ParameterStates = new List<ParameterValueState>()
            {
                new ParameterValueState() { Key = "0", Value = "Aus" },
                new ParameterValueState() { Key = "1", Value = "Ein" }
            };
            test.ParameterDependency = new List<ParameterDependencyElement>();
            foreach (string id in Identifiers)
                test.ParameterDependency.Add(new ParameterDependencyElement() { Identifier = id });
            return test;
        }

        /// <summary>
        /// ids is a comma list such as "517,518,508". The result is the sub id 0 value of each id,
        /// joined the same way, for example "1,0,2".
        /// </summary>
        private static string Outputs(Device dev, string ids)
        {
            List<string> values = new List<string>();
            foreach (string id in ids.Split(','))
                values.Add(TestDevice.Get(dev, ushort.Parse(id), 0));
            return string.Join(",", values);
        }

        /// <summary>
        /// Both fan cases write 517, 518 and 508 together and set 508 to 2 in each; Zone1 and Zone2
        /// share 977 with the values 1 and 2.
        /// </summary>
        [Theory]
        [InlineData("VentZuluft", "517,518,508", "1,0,2")]
        [InlineData("VentAbluft", "517,518,508", "0,1,2")]
        [InlineData("Bypass", "512", "1")]
        [InlineData("PtcRegister", "531", "1")]
        [InlineData("Alarmkontakt", "530", "1")]
        [InlineData("SoleEwt", "528", "1")]
        [InlineData("Zone1", "977", "1")]
        [InlineData("Zone2", "977", "2")]
        [InlineData("LuftEwt", "527", "1")]
        [InlineData("Nachheizung", "952", "1")]
        public void Switch_TogglesTheOutputsParameters(string identifier, string ids, string onValues)
        {
            Device dev = AllOff();
            ParameterSchalttest test = Test(identifier);

            TestDevice.Read(test, dev);
            Assert.Equal("Aus", test.Value);

            test.WriteToDevice(dev);
            Assert.Equal(onValues, Outputs(dev, ids));

            TestDevice.Read(test, dev);
            Assert.True(test.IsEnabled);
            Assert.Equal("1", test.RawValue);
            Assert.Equal("Ein", test.Value);

            test.WriteToDevice(dev);
            // Off means 0 on every listed id, for example "0,0,0" for the fans.
            Assert.Equal(string.Join(",", Array.ConvertAll(ids.Split(','), id => "0")), Outputs(dev, ids));

            TestDevice.Read(test, dev);
            Assert.False(test.IsEnabled);
            Assert.Equal("0", test.RawValue);
        }
    }
}
