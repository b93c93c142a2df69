using System;
using System.Diagnostics;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Auswahl, die nicht an einen Geräteparameter gebunden sein muss (ParaId 0: nichts wird
    /// gelesen oder geschrieben). Identifier "Anleitung": die Auswahl öffnet das Dokument, dessen
    /// Pfad der gewählte Key ist.
    /// </summary>
    [Serializable]
    public class ParameterVirtualMultiState : ParameterMultiState
    {
        public string Identifier { get; set; }

        /// <summary>
        /// Anzeige, wenn kein Zustand zum Rohwert passt.
        /// </summary>
        public string FallbackValue { get; set; }

        /// <summary>
        /// Text im Editor.
        /// </summary>
        public string EditText { get; set; }

        public string IconPath { get; set; }

        public override string Value
        {
            get
            {
                ParameterValueState state = ActualState();
                if (state == null)
                    return FallbackValue;
                return state.Value;
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            if (ParaId != 0)
                base.ReadFromDevice(dev, crawler);
        }

        public override void WriteToDevice(Device dev)
        {
            if (Identifier == "Anleitung")
            {
                if (!string.IsNullOrEmpty(RawValue))
                    Process.Start(new ProcessStartInfo(RawValue) { UseShellExecute = true });
            }
            else if (ParaId != 0)
                base.WriteToDevice(dev);
        }
    }
}
