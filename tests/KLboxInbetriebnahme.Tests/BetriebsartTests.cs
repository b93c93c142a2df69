using System;
using System.Collections.Generic;

using HERMES.Interface;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class BetriebsartTests
    {
        // As MainViewModel's "Inherit": the key goes onto the edit copy; an ECO mode is
        // written only in summer (after the confirmation), any other mode at once.
        [Theory]
        [InlineData("1", "4", true, true)]
        [InlineData("1", "5", true, true)]
        [InlineData("0", "4", true, false)]
        [InlineData("0", "2", false, true)]
        public void Betriebsart_EcoNeedsSummer(string sommer, string key, bool isEco, bool isWritten)
        {
            Device dev = TestDevice.Create("Gen2", "800=1", "801=" + sommer);
            ParameterVirtualMultiStateBetriebsart mode = new ParameterVirtualMultiStateBetriebsart();
            mode.ParaId = 800;
            mode.SommerParaId = 801;
            mode.ParameterStates = new List<ParameterValueState>();
            TestDevice.Read(mode, dev);
            Assert.Equal(sommer == "1", mode.IstSommer);

            ParameterVirtualMultiStateBetriebsart edit = (ParameterVirtualMultiStateBetriebsart)mode.ShallowCopy();
            edit.RawValue = key;
            Assert.Equal(isEco, edit.CheckEcoBeforeChange());
            if (!edit.CheckEcoBeforeChange() || edit.IstSommer)
                edit.WriteToDevice(dev);

            Assert.Equal(isWritten ? key : "1", TestDevice.Get(dev, 800, 0));
        }
    }
}
