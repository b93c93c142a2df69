using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Eine Regel für Sichtbarkeit, Bedienbarkeit oder Anzeigestil eines Parameters.
    /// Identifier wählt die Regel: "TestTrue" (immer wahr), "ServiceMode" (Servicemodus aktiv),
    /// "OemMode" (OEM-Modus aktiv) und "ParameterValue" (der Gerätewert ParaId/SubId ist einer
    /// der Werte in Values). Jeder andere Identifier ergibt false.
    /// </summary>
    [Serializable]
    public class ParameterVisibilityDependency
    {
        private bool _dependencyInfo;

        public string Identifier { get; set; }

        /// <summary>
        /// Zustand des Service- bzw. OEM-Modus. Wird von Model.WriteParameterToDevice gesetzt und
        /// von CheckDependency für diese beiden Regeln nachgeführt.
        /// </summary>
        [XmlIgnore]
        public bool State { get; set; }

        /// <summary>
        /// Geräteparameter, dessen Wert die Regel "ParameterValue" prüft.
        /// </summary>
        public ushort ParaId { get; set; }

        public ushort SubId { get; set; }

        /// <summary>
        /// Die Gerätewerte (Text wie vom Gerät gelesen), bei denen die Regel "ParameterValue" wahr ist.
        /// </summary>
        public List<string> Values { get; set; }

        /// <summary>
        /// Wertet die Regel aus und merkt sich das Ergebnis für GetDependencyInfo.
        /// </summary>
        public void CheckDependency(ParameterCrawler crawler, Device dev, bool isService, bool isOem)
        {
            bool result = false;

            switch (Identifier)
            {
                case "TestTrue":
                    result = true;
                    break;
                case "ServiceMode":
                    State = isService;
                    result = isService;
                    break;
                case "OemMode":
                    State = isOem;
                    result = isOem;
                    break;
                case "ParameterValue":
                    // Ein Gerät ohne diesen Parameter erfüllt die Regel nicht.
                    if (Values != null && dev.ParameterExists(ParaId))
                    {
                        string deviceValue = crawler.RawValue(ParaId, SubId, false);
                        result = Values.Contains(deviceValue);
                    }
                    break;
                default:
                    result = false;
                    break;
            }

            _dependencyInfo = result;
        }

        /// <summary>
        /// Ergebnis der letzten Prüfung durch CheckDependency.
        /// </summary>
        public bool GetDependencyInfo()
        {
            return _dependencyInfo;
        }
    }
}
