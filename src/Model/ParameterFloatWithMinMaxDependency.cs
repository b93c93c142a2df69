/*
 * A float parameter whose bounds come from two other device parameters: it reads its own value
 * through the base read, then sets Min and Max from sub-ID 0 of MinParaId and MaxParaId.
 */
using System;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Zahlenwert, dessen Grenzen aus anderen Geräteparametern (Sub-ID 0) gelesen werden.
    /// </summary>
    [Serializable]
    public class ParameterFloatWithMinMaxDependency : ParameterFloat
    {
        public ushort MinParaId { get; set; }

        public ushort MaxParaId { get; set; }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            base.ReadFromDevice(dev, crawler);
            Min = ParseFloat(crawler.RawValue(MinParaId, 0, false));
            Max = ParseFloat(crawler.RawValue(MaxParaId, 0, false));
        }
    }
}
