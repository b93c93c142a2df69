using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using KLboxInbetriebnahme;
using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;
using KLboxInbetriebnahme.Model;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Model des Parameters
    /// </summary>
    [Serializable]
    public class ParameterLuftScheduleEdit : EditableParameterBase
    {
        /// <summary>
        /// Enthaltener Zeitprogrammtyp
        /// </summary>
        public ZpLuftSelectedElementType ZpElemtenType;

        /// <summary>
        /// Aktueller Status (Tag,Segment,etc.)
        /// </summary>
        public ZpViewState_e ViewState;

        /// <summary>
        /// Liste der Graph-Daten zu den jeweiligen 6 Segmenten des Timerprogramms.
        /// </summary>
        public MultiDataValue[] ZpGraphDataSeg1 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg2 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg3 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg4 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg5 { get; set; }
        public MultiDataValue[] ZpGraphDataSeg6 { get; set; }

        /// <summary>
        /// Zwischenspeicher der Benutzereingaben
        /// </summary>
        public ZeitprogrammLuftEdit StoreZp { get; set; }


        /// <summary>
        /// Liste der Tage an denen das Zeitprogramm editiert werden kann
        /// </summary>
        public List<ParameterValueStateSelection> ParameterStatesSelection { get; set; }



        /// <summary>
        /// Erzeugt das Model mit einem leeren Zeitprogramm.
        /// </summary>
        public ParameterLuftScheduleEdit()
        {
            // ReadFromDevice and the day and segment getters index into this object without a null
            // check.
            ZeitprogrammDaten = new ZeitprogrammLuft();
        }



        /// <summary>
        /// Ermittelt den aktuell ausgewählten Tag.
        /// </summary>
        public ParameterValueStateSelection ActualState()
        {
            // Returns the entry whose Key equals RawValue, or null when none matches.
            // ParameterStatesSelection must be set before any of the day members are used.
            return ParameterStatesSelection.FirstOrDefault(x => x.Key == RawValue);
        }



        /// <summary>
        /// Enthält das eigentliche Zeitprogramm.
        /// </summary>
        public ZeitprogrammLuft ZeitprogrammDaten;



        /// <summary>
        /// ZP-Daten des aktuell ausgewählten Tages.
        /// </summary>
        public ZeitprogrammLuftTag ZeitprogrammAktuellerTag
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
                list.AddRange( ParameterStatesSelection.Where(x => x.Selected) );

                foreach (ParameterValueStateSelection check in list)
                {
                    int checkInt;
                    int.TryParse(check.Key, out checkInt);

                    if (checkInt < tmpSeltectedDays.Length && checkInt >= 0)
                        tmpSeltectedDays[checkInt] = true;
                }

                return tmpSeltectedDays;
            }

            set
            {
                _auswahlTageBoolean = value;
            }
        }


        /// <summary>
        /// Hält eventuell ein im Zeitschloss gesetztes Datum.
        /// </summary>
        private bool[] _auswahlTageBoolean;



        /// <summary>
        /// Liefert die gesetzten Tage als Auswahl an, die angezeigt werden können.
        /// </summary>
        public string AuswahlTage
        {
            get
            {
                string strAnzeige = "";

                List<ParameterValueStateSelection> list = new List<ParameterValueStateSelection>();
                list.AddRange(ParameterStatesSelection.Where(x => x.Selected));

                // More than three selected days are shown as short codes taken from the key. Up to
                // three use each entry's own Value text. Example: keys 1, 2, 3, 4 give
                // "Mo,Di,Mi,Do".
                if (list.Count > 3)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i != 0)
                            strAnzeige += ",";

                        // A key outside 0 to 6 adds no text, but the separator before it is still
                        // written.
                        switch (list[i].Key)
                        {
                            case "0": strAnzeige += "So";
                                break;
                            case "1": strAnzeige += "Mo";
                                break;
                            case "2": strAnzeige += "Di";
                                break;
                            case "3": strAnzeige += "Mi";
                                break;
                            case "4": strAnzeige += "Do";
                                break;
                            case "5": strAnzeige += "Fr";
                                break;
                            case "6": strAnzeige += "Sa";
                                break;
                            default: break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i != 0)
                            strAnzeige += ",";

                        strAnzeige += list[i].Value;
                    }
                }

                return strAnzeige;
            }
        }



        /// <summary>
        /// Aktuelles Segment 1 des aktuell ausgewählten Tages <see cref="ZeitprogrammAktuellerTag"/>
        /// </summary>
        public ZeitProgrammSegment AktuellesSegment1 { get { return ZeitprogrammAktuellerTag.Segment[0]; } }



        /// <summary>
        /// Aktuelles Segment 2 des aktuell ausgewählten Tages <see cref="ZeitprogrammAktuellerTag"/>
        /// </summary>
        public ZeitProgrammSegment AktuellesSegment2 { get { return ZeitprogrammAktuellerTag.Segment[1]; } }



        /// <summary>
        /// Aktuelles Segment 3 des aktuell ausgewählten Tages <see cref="ZeitprogrammAktuellerTag"/>
        /// </summary>
        public ZeitProgrammSegment AktuellesSegment3 { get { return ZeitprogrammAktuellerTag.Segment[2]; } }



        /// <summary>
        /// Aktuelles Segment 4 des aktuell ausgewählten Tages <see cref="ZeitprogrammAktuellerTag"/>
        /// </summary>
        public ZeitProgrammSegment AktuellesSegment4 { get { return ZeitprogrammAktuellerTag.Segment[3]; } }



        /// <summary>
        /// Aktuelles Segment 5 des aktuell ausgewählten Tages <see cref="ZeitprogrammAktuellerTag"/>
        /// </summary>
        public ZeitProgrammSegment AktuellesSegment5 { get { return ZeitprogrammAktuellerTag.Segment[4]; } }



        /// <summary>
        /// Aktuelles Segment 6 des aktuell ausgewählten Tages <see cref="ZeitprogrammAktuellerTag"/>
        /// </summary>
        public ZeitProgrammSegment AktuellesSegment6 { get { return ZeitprogrammAktuellerTag.Segment[5]; } }



        /// <summary>
        /// Aktuellen Wert aus dem Gerät auslesen
        /// </summary>
        /// <param name="dev">Angeschlossenes Device</param>
        /// <param name="crawler">Initialisiertes ParameterCrawler-Objekt</param>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            // Each word is one segment. Bit 15 set means the segment carries an air level, bits 11
            // to 14 hold that level, and the low 11 bits hold the start time.
            ushort[] value = crawler.ReadFromDevice<ushort>(ParaId);

            for (uint i = 0; i < value.Length; i++)
            {
                // Six segments per day and seven days make 42 words per week, and further words
                // wrap back to day 0. Example: word 13 is day 2, segment 1.
                uint seg = i % 6;
                uint tag = (i / 6) % 7;

                ZeitprogrammDaten.Tag[tag].Segment[seg].StartZeit = (ushort)(value[i] & 0x7FF);

                // Without bit 15 the level is stored as 0xFF, which WriteToDevice turns back into
                // a zero word. Example: 0x9A58 gives level 3 and start time 600.
                if ((value[i] & 0x8000) > 0)
                    ZeitprogrammDaten.Tag[tag].Segment[seg].LuftStufe = System.Convert.ToByte((value[i] >> 11) & 0x0F);
                else
                    ZeitprogrammDaten.Tag[tag].Segment[seg].LuftStufe = 0xFF;
            }
        }



        /// <summary>
        /// Aktuellen Wert ins Gerät schreiben
        /// </summary>
        /// <param name="dev">Angeschlossenes Device</param>
        public override void WriteToDevice(Device dev)
        {
            ZeitprogrammLuft zpLuft = new ZeitprogrammLuft();

            // The device array is read first so that days not selected keep their current device
            // content. Only the selected days are replaced.
            ushort[] valueFromDevice = dev.Parameters[ParaId].ReadFromDevice<ushort>();

            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                uint seg = i % 6;
                uint tag = (i / 6) % 7;

                zpLuft.Tag[tag].Segment[seg].StartZeit = (ushort)(valueFromDevice[i] & 0x7FFF);

                if ((valueFromDevice[i] & 0x8000) > 0)
                    zpLuft.Tag[tag].Segment[seg].LuftStufe = Convert.ToByte((valueFromDevice[i] >> 11) & 0x0F);
                else
                    zpLuft.Tag[tag].Segment[seg].LuftStufe = 0xFF;
            }


            // Each true index of StoreZp.AuswahlTage is used directly as the day index. All six
            // segments of StoreZp.Tag are copied onto that day.
            for (int i = 0; i < StoreZp.AuswahlTage.Length; i++)
            {
                if (StoreZp.AuswahlTage[i])
                {
                    for (int seg = 0; seg < 6; seg++)
                    {
                        zpLuft.Tag[i].Segment[seg].StartZeit = StoreZp.Tag.Segment[seg].StartZeit;
                        zpLuft.Tag[i].Segment[seg].LuftStufe = StoreZp.Tag.Segment[seg].LuftStufe;
                    }
                }
            }

            // Re-encodes in the same layout ReadFromDevice decodes. The level must stay within 0
            // to 15 and the start time below 0x800, or the bits overlap.
            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                uint seg = i % 6;
                uint tag = (i / 6) % 7;

                // Level 255 marks an empty segment and is written as 0, which leaves bit 15 clear.
                if (zpLuft.Tag[tag].Segment[seg].LuftStufe != 255)
                {
                    valueFromDevice[i] = zpLuft.Tag[tag].Segment[seg].LuftStufe;
                    valueFromDevice[i] = (ushort)((valueFromDevice[i] << 11) | 0x8000); 
                    valueFromDevice[i] |= zpLuft.Tag[tag].Segment[seg].StartZeit;
                }
                else
                {
                    valueFromDevice[i] = 0;
                }
            }

            // The whole array is written back in one call, including the unchanged days.
            dev.Parameters[ParaId].WriteToDevice(valueFromDevice);
        }



        /// <summary>
        /// Graph-Daten für einen bestimmten Wochentag aus dem ZP fabizieren
        /// </summary>
        public void CreateGraphDataFromSchedule(ZeitprogrammLuftTag Tag)
        {
            // Each active segment gets four points: at its start time from 0 up to its air level,
            // and at its end back down to 0. It ends where the next active segment starts, the
            // last at 1440. A deactivated segment (level 0xFF) gets no points.
            MultiDataValue[][] graphData = new MultiDataValue[6][];

            for (int seg = 0; seg < graphData.Length; seg++)
            {
                graphData[seg] = new MultiDataValue[0];
                if (Tag.Segment[seg].LuftStufe == 0xFF)
                    continue;

                ushort ende = 1440;
                for (int next = seg + 1; next < graphData.Length; next++)
                {
                    if (Tag.Segment[next].LuftStufe != 0xFF)
                    {
                        ende = Tag.Segment[next].StartZeit;
                        break;
                    }
                }

                graphData[seg] = new MultiDataValue[]
                {
                    new MultiDataValue() { IndependentValue = Tag.Segment[seg].StartZeit, DependentValue = 0 },
                    new MultiDataValue() { IndependentValue = Tag.Segment[seg].StartZeit, DependentValue = Tag.Segment[seg].LuftStufe },
                    new MultiDataValue() { IndependentValue = ende, DependentValue = Tag.Segment[seg].LuftStufe },
                    new MultiDataValue() { IndependentValue = ende, DependentValue = 0 }
                };
            }

            ZpGraphDataSeg1 = graphData[0];
            ZpGraphDataSeg2 = graphData[1];
            ZpGraphDataSeg3 = graphData[2];
            ZpGraphDataSeg4 = graphData[3];
            ZpGraphDataSeg5 = graphData[4];
            ZpGraphDataSeg6 = graphData[5];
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
