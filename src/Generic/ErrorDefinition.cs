using System;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Ein bekannter Fehler des Geräts: Fehlernummer und Unternummer, der angezeigte Text und ob
    /// der Fehler quittiert werden kann.
    /// </summary>
    [Serializable]
    public class ErrorDefinition
    {
        public ushort ErrorId { get; set; }

        public ushort ErrorSubId { get; set; }

        public string ErrorText { get; set; }

        public bool IsConfirmable { get; set; }
    }
}
