/*
 * Checks that ParameterFloat's increment and decrement clamp at Max and Min. Parameter 300 is read
 * from a device holding 18.2 and stepped up once to Max, then stepped again with no change. The
 * same is done downward from 10.2 to Min.
 */
using System;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class FloatTests
    {
        [Fact]
        public void Float_StepsStopAtTheLimits()
        {
            // The text "300=18.2" gives parameter 300 its starting value, one Step below Max.
            Device dev = TestDevice.Create("Gen2", "300=18.2");
            ParameterFloat para = new ParameterFloat();
            para.ParaId = 300;
            para.Format = "{0:0.0}";
            para.Min = 10.1f;
            para.Max = 18.3f;
            para.Step = 0.1f;
            TestDevice.Read(para, dev);

            // + reaches Max exactly (in float 18.2 + 0.1 > 18.3) and stops there; - likewise at Min.
            Assert.True(para.CanIncrement());
            para.ValueIncrement();
            Assert.Equal("18.3", para.RawValue);
            Assert.False(para.CanIncrement());
            para.ValueIncrement();
            Assert.Equal("18.3", para.RawValue);

            // Setting RawValue directly bypasses the device; 10.2 is one Step above Min.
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
