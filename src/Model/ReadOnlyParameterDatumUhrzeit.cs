using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Datum und Uhrzeit des Geräts: Jahr, Monat, Tag, Stunde, Minute unter den Sub-IDs 0..4
    /// (SubIdCount 5, RawValue "Jahr|Monat|Tag|Stunde|Minute").
    /// </summary>
    [Serializable]
    public class ReadOnlyParameterDatumUhrzeit : ReadOnlyParameterBase
    {
        public override string Value
        {
            get
            {
                string[] parts = RawValue.Split('|');
                if (parts.Length < 5)
                    return "-";
                ushort[] values = new ushort[5];
                for (int i = 0; i < 5; i++)
                    ushort.TryParse(parts[i], out values[i]);

                //Jahr 2000, Monat 0 oder Tag 0 -> leer
                if (values[0] == 2000 || values[1] == 0 || values[2] == 0)
                    return "-";
                return string.Format("{0:00}.{1:00}.{2:0000} {3:00}:{4:00}", values[2], values[1], values[0], values[3], values[4]);
            }
        }
    }
}
