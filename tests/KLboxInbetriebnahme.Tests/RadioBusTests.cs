using System;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class RadioBusTests
    {
        [Fact]
        public void RadioBusCommands_LandOnTheirSubIds()
        {
            // KL-Box: sub 0 search mode, 1 received sensor, 2 start address, 3 name, 4 save.
            Device dev = TestDevice.Create("Gen2", "900=0|4711|5|Alt|0", "901=1234|Küche");
            ParameterKlBoxAutoSuche search = new ParameterKlBoxAutoSuche() { ParaId = 900 };
            TestDevice.Read(search, dev);
            Assert.True(search.IsTeachInOkVisible());

            search.ParameterCommand = "SwitchSearchMode";
            search.WriteToDevice(dev);
            Assert.Equal("1", TestDevice.Get(dev, 900, 0));
            TestDevice.Read(search, dev);
            search.WriteToDevice(dev);
            Assert.Equal("0", TestDevice.Get(dev, 900, 0));

            search.ParameterCommand = "DropLastReceivedData";
            search.WriteToDevice(dev);
            Assert.Equal("0", TestDevice.Get(dev, 900, 1));
            TestDevice.Read(search, dev);
            Assert.False(search.IsTeachInOkVisible());

            // The view model asks OK on its edit copy while the view edits the original.
            ParameterBase copy = search.ShallowCopy();
            search.InputValue = "";
            Assert.False((bool)copy.GetProperty("IsLocalOkButtonVisible"));
            search.InputValue = "300";
            Assert.True((bool)copy.GetProperty("IsLocalOkButtonVisible"));
            search.ParameterCommand = "SubmitStartAddr";
            search.WriteToDevice(dev);
            Assert.Equal("5", TestDevice.Get(dev, 900, 2));
            search.InputValue = "12";
            search.WriteToDevice(dev);
            Assert.Equal("12", TestDevice.Get(dev, 900, 2));

            search.InputValue = "Bad";
            search.ParameterCommand = "SubmitSensorName";
            search.WriteToDevice(dev);
            Assert.Equal("Bad", TestDevice.Get(dev, 900, 3));

            search.ParameterCommand = "SaveDeviceData";
            search.WriteToDevice(dev);
            Assert.Equal("1", TestDevice.Get(dev, 900, 4));

            // EnOcean device: sub 0 sensor id (0 = free), sub 1 name.
            ParameterEnOceanDeviceEdit sensor = new ParameterEnOceanDeviceEdit() { ParaId = 901 };
            TestDevice.Read(sensor, dev);
            Assert.Equal("Küche", sensor.Value);
            sensor.InputValue = "Flur";
            sensor.ParameterCommand = "SubmitSensorName";
            sensor.WriteToDevice(dev);
            Assert.Equal("Flur", TestDevice.Get(dev, 901, 1));
            sensor.ParameterCommand = "DeleteDevice";
            sensor.WriteToDevice(dev);
            Assert.Equal("0", TestDevice.Get(dev, 901, 0));
        }
    }
}
