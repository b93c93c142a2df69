using System;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class RadioBusTests
    {
        // OK needs an input; a start address that is no byte is not sent.
        [Fact]
        public void StartAddress_MustBeAByte()
        {
            // KL-Box: sub 0 search mode, 1 received sensor, 2 start address, 3 name, 4 save.
            Device dev = TestDevice.Create("Gen2", "900=0|0|5|Alt|0");
            ParameterKlBoxAutoSuche search = new ParameterKlBoxAutoSuche() { ParaId = 900 };
            TestDevice.Read(search, dev);

            // The view model asks OK on its edit copy while the view edits the original.
            ParameterBase copy = search.ShallowCopy();
            search.InputValue = "";
            Assert.False((bool)copy.GetProperty("IsLocalOkButtonVisible"));
            search.InputValue = "300";
            Assert.True((bool)copy.GetProperty("IsLocalOkButtonVisible"));
            search.ParameterCommand = "SubmitStartAddr";
            search.WriteToDevice(dev);
            Assert.Equal("5", TestDevice.Get(dev, 900, 2));
        }
    }
}
