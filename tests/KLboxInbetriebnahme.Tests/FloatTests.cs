using System;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class FloatTests
    {
        [Fact]
        public void Float_KeepsTypedAndSteppedValuesWithinLimits()
        {
            Device dev = TestDevice.Create("Gen2", "300=15.5");
            ParameterFloat para = new ParameterFloat();
            para.ParaId = 300;
            para.Format = "{0:0.0}";
            para.Min = 10.1f;
            para.Max = 18.3f;
            para.Step = 0.1f;
            TestDevice.Read(para, dev);

            // Typed text outside the limits or no number: OK hidden, the value stays.
            foreach (string input in new string[] { "18.4", "10,0", "abc" })
            {
                para.InputValue = input;
                Assert.False((bool)para.GetProperty("IsLocalOkButtonVisible"));
                Assert.Equal("15.5", para.RawValue);
            }

            // Inside: ',' counts as the decimal mark, the device gets invariant text.
            para.InputValue = "18,2";
            Assert.True((bool)para.GetProperty("IsLocalOkButtonVisible"));
            Assert.Equal("18.2", para.RawValue);
            para.WriteToDevice(dev);
            Assert.Equal("18.2", TestDevice.Get(dev, 300, 0));

            // + reaches Max exactly (in float 18.2 + 0.1 > 18.3) and stops there; - likewise at Min.
            Assert.True(para.CanIncrement());
            para.ValueIncrement();
            Assert.Equal("18.3", para.RawValue);
            Assert.False(para.CanIncrement());
            para.ValueIncrement();
            Assert.Equal("18.3", para.RawValue);

            para.RawValue = "10.2";
            Assert.True(para.CanDecrement());
            para.ValueDecrement();
            Assert.Equal("10.1", para.RawValue);
            Assert.False(para.CanDecrement());
            para.ValueDecrement();
            Assert.Equal("10.1", para.RawValue);
        }
    }
}
