using System;
using System.Collections.Generic;
using System.Linq;

using HERMES.Interface;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Model des Parameters: Zeitprogramm der Klappe mit zwei Segmenten je Tag. Jedes Segment ist
    /// ein Wort: Bit 15 gesetzt, Bit 11 bis 14 der Modus, die unteren 11 Bit die Startzeit in
    /// Minuten; 14 Wörter je Woche.
    /// </summary>
    [Serializable]
    public class ParameterKlappeScheduleEdit : EditableParameterBase
    {
        /// <summary>
        /// Aktueller Status (Tag,Segment,etc.)
        /// </summary>
        public ZpViewState_e ViewState;

        /// <summary>
        /// Liste der Graph-Daten zu den jeweiligen 2 Segmenten des Timerprogramms.
        /// </summary>
        public MultiDataValue[] ZpGraphDataSeg1 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg2 { get; set; }

        /// <summary>
        /// Zwischenspeicher der Benutzereingaben
        /// </summary>
        public ZeitprogrammKlappeEdit StoreZp { get; set; }


        /// <summary>
        /// Liste der Tage an denen das Zeitprogramm editiert werden kann
        /// </summary>
        public List<ParameterValueStateSelection> ParameterStatesSelection { get; set; }



        /// <summary>
        /// Erzeugt das Model mit einem leeren Zeitprogramm.
        /// </summary>
        public ParameterKlappeScheduleEdit()
        {
            // ReadFromDevice and the day getter index into this object without a null check.
            ZeitprogrammDaten = new ZeitprogrammKlappe();
        }



        /// <summary>
        /// Enthält das eigentliche Zeitprogramm.
        /// </summary>
        public ZeitprogrammKlappe ZeitprogrammDaten;



        /// <summary>
        /// ZP-Daten des aktuell ausgewählten Tages.
        /// </summary>
        public ZeitprogrammKlappeTag ZeitprogrammAktuellerTag
        {
            get
            {
                // Takes the first selected entry. At least one entry must be selected, otherwise
                // state is null.
                ParameterValueStateSelection state = ParameterStatesSelection.FirstOrDefault(x => x.Selected);
                uint tag;
                // A key that does not parse leaves tag at 0, so it reads day 0.
                uint.TryParse(state.Key, out tag);

                return ZeitprogrammDaten.Tag[tag];
            }
        }



        /// <summary>
        /// Gibt die gesetzten Tage auf der Oberfläche als Boolean-Array zurück.
        /// </summary>
        public bool[] AuswahlTageBoolean
        {
            get
            {
                // The index is the numeric day key, 0 to 6. Keys outside that range are dropped,
                // and a key that does not parse counts as 0.
                bool[] tmpSeltectedDays = new bool[7];

                List<ParameterValueStateSelection> list = new List<ParameterValueStateSelection>();
                list.AddRange(ParameterStatesSelection.Where(x => x.Selected));

                foreach (ParameterValueStateSelection check in list)
                {
                    int checkInt;
                    int.TryParse(check.Key, out checkInt);

                    if (checkInt < tmpSeltectedDays.Length && checkInt >= 0)
                        tmpSeltectedDays[checkInt] = true;
                }

                return tmpSeltectedDays;
            }
        }



        /// <summary>
        /// Aktuellen Wert aus dem Gerät auslesen
        /// </summary>
        /// <param name="dev">Angeschlossenes Device</param>
        /// <param name="crawler">Initialisiertes ParameterCrawler-Objekt</param>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            // Each word is one segment. Bits 11 to 14 hold the mode and the low 11 bits hold the
            // start time. Flap segments have no empty marker, so bit 15 is not checked.
            ushort[] value = crawler.ReadFromDevice<ushort>(ParaId);

            for (uint i = 0; i < value.Length; i++)
            {
                // Two segments per day and seven days make 14 words per week, and further words
                // wrap back to day 0. Example: word 5 is day 2, segment 1.
                uint seg = i % 2;
                uint tag = (i / 2) % 7;

                // Example: 0x8A58 gives mode 1 and start time 600.
                ZeitprogrammDaten.Tag[tag].Segment[seg].StartZeit = (ushort)(value[i] & 0x7FF);
                ZeitprogrammDaten.Tag[tag].Segment[seg].Modus = System.Convert.ToByte((value[i] >> 11) & 0x0F);
            }
        }



        /// <summary>
        /// Aktuellen Wert ins Gerät schreiben
        /// </summary>
        /// <param name="dev">Angeschlossenes Device</param>
        public override void WriteToDevice(Device dev)
        {
            ZeitprogrammKlappe zpKlappe = new ZeitprogrammKlappe();

            // The device array is read first so that days not selected keep their current device
            // content. Only the selected days are replaced.
            ushort[] valueFromDevice = dev.Parameters[ParaId].ReadFromDevice<ushort>();

            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                uint seg = i % 2;
                uint tag = (i / 2) % 7;

                zpKlappe.Tag[tag].Segment[seg].StartZeit = (ushort)(valueFromDevice[i] & 0x7FF);
                zpKlappe.Tag[tag].Segment[seg].Modus = Convert.ToByte((valueFromDevice[i] >> 11) & 0x0F);
            }


            // Each true index of StoreZp.AuswahlTage is used directly as the day index. Both
            // segments of StoreZp.Tag are copied onto that day.
            for (int i = 0; i < StoreZp.AuswahlTage.Length; i++)
            {
                if (StoreZp.AuswahlTage[i])
                {
                    for (int seg = 0; seg < 2; seg++)
                    {
                        zpKlappe.Tag[i].Segment[seg].StartZeit = StoreZp.Tag.Segment[seg].StartZeit;
                        zpKlappe.Tag[i].Segment[seg].Modus = StoreZp.Tag.Segment[seg].Modus;
                    }
                }
            }

            // Re-encodes in the same layout ReadFromDevice decodes, every word with bit 15 set.
            // The mode must stay within 0 to 15 and the start time below 0x800, or the bits
            // overlap.
            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                uint seg = i % 2;
                uint tag = (i / 2) % 7;

                valueFromDevice[i] = zpKlappe.Tag[tag].Segment[seg].Modus;
                valueFromDevice[i] = (ushort)((valueFromDevice[i] << 11) | 0x8000);
                valueFromDevice[i] |= zpKlappe.Tag[tag].Segment[seg].StartZeit;
            }

            // The whole array is written back in one call, including the unchanged days.
            dev.Parameters[ParaId].WriteToDevice(valueFromDevice);
        }



        /// <summary>
        /// Graph-Daten für einen bestimmten Wochentag aus dem ZP fabizieren
        /// </summary>
        public void CreateGraphDataFromSchedule(ZeitprogrammKlappeTag Tag)
        {
            // Each segment gets four points: at its start time from 0 up to its mode, and at its
            // end back down to 0. Segment 1 ends where segment 2 starts, segment 2 at 1440.
            MultiDataValue[][] graphData = new MultiDataValue[2][];

            for (int seg = 0; seg < graphData.Length; seg++)
            {
                ushort ende = 1440;
                if (seg < graphData.Length - 1)
                    ende = Tag.Segment[seg + 1].StartZeit;

                graphData[seg] = new MultiDataValue[]
                {
                    new MultiDataValue() { IndependentValue = Tag.Segment[seg].StartZeit, DependentValue = 0 },
                    new MultiDataValue() { IndependentValue = Tag.Segment[seg].StartZeit, DependentValue = Tag.Segment[seg].Modus },
                    new MultiDataValue() { IndependentValue = ende, DependentValue = Tag.Segment[seg].Modus },
                    new MultiDataValue() { IndependentValue = ende, DependentValue = 0 }
                };
            }

            ZpGraphDataSeg1 = graphData[0];
            ZpGraphDataSeg2 = graphData[1];
        }



        /// <summary>
        /// Aktuellen Wert als String zurückgeben
        /// </summary>
        public override string Value
        {
            get
            {
                return "";
            }
        }



        /// <summary>
        /// Löscht die Auswahl.
        /// </summary>
        public void ClearSelection()
        {
            foreach (ParameterValueStateSelection state in ParameterStatesSelection)
            {
                state.Selected = false;
            }
        }
    }

}
