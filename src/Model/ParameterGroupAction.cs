using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Aktion einer Gruppe beim Betreten oder Verlassen, aus dem Inhalt gelesen. Alle Werte sind
    /// Text; die Ansicht wertet sie aus.
    /// Command "ParaAccessWrite": schreibt Value auf ParaId/SubId.
    /// Command "ConnectDevice": verbindet das Gerät mit der Adresse ConnectAddr an der seriellen Schnittstelle.
    /// Command "DisconnectDevice": trennt dieses Gerät wieder.
    /// </summary>
    [Serializable]
    public class ParameterGroupAction
    {
        public string Command { get; set; }

        public string ParaId { get; set; }

        public string SubId { get; set; }

        public string Value { get; set; }

        public string ConnectAddr { get; set; }
    }
}
