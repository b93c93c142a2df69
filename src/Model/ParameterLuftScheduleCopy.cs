/*
 * Copies one edited air schedule day onto several target days on the device. It reads the current
 * words from the device, unpacks six segments per day into a fresh ZeitprogrammLuft, and
 * overwrites each selected target day with the day held in StoreZp. It then packs the words again
 * and writes them back. Unselected days keep the device's values. A segment's level 0xFF marks it
 * as switched off, both when reading and when writing.
 */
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
    /// Kopiert die Zeitprogrammdaten auf die Zieltage.
    /// </summary>
    [Serializable]
    public class ParameterLuftScheduleCopy : ParameterLuftScheduleEdit
    {
        /// <summary>
        /// Hält eventuelle im Zeitschloss gesetzte Daten.
        /// </summary>
        private bool[] _auswahlZielTageBoolean;



        /// <summary>
        /// Gibt die Zieltage als Boolean-Array zurück.
        /// </summary>
        public bool[] AuswahlZielTageBoolean
        {
            get
            {
                // Seven slots. A key that does not parse counts as 0 and marks slot 0, and keys
                // outside 0 to 6 are dropped.
                bool[] tmpSeltectedDays = new bool[7];

                List<ParameterValueStateSelection> list = new List<ParameterValueStateSelection>();
                list.AddRange(ParameterTargetSelection.Where(x => x.Selected));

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
                _auswahlZielTageBoolean = value;
            }
        }



        public List<ParameterValueStateSelection> ParameterTargetSelection { get; set; }



        public override void WriteToDevice(Device dev)
        {
            ZeitprogrammLuft zpLuft = new ZeitprogrammLuft();

            ushort[] valueFromDevice = dev.Parameters[ParaId].ReadFromDevice<ushort>();

            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                // Six words per day: word 13 gives seg 1, tag 2, and 42 words cover a week; later
                // words wrap back to day 0.
                uint seg = i % 6;
                uint tag = (i / 6) % 7;

                zpLuft.Tag[tag].Segment[seg].StartZeit = (ushort)(valueFromDevice[i] & 0x7FFF);

                // Bit 15 marks an active segment. Without it, the level is stored as 0xFF, the
                // switched-off marker, while the start time is still kept.
                if ((valueFromDevice[i] & 0x8000) > 0)
                    zpLuft.Tag[tag].Segment[seg].LuftStufe = Convert.ToByte((valueFromDevice[i] >> 11) & 0x0F);
                else
                    zpLuft.Tag[tag].Segment[seg].LuftStufe = 0xFF;
            }

            // Zieltage werden mithilfe des Modulos 7 auf die verfübaren Quelltage zurückgerechnet.
            for (int i = 0; i < StoreZp.AuswahlTargetTage.Length; i++)
            {
                // Target index i overwrites day i % 7, copying all six segments including any 0xFF
                // levels.
                if (StoreZp.AuswahlTargetTage[i] == true)
                {
                    for (int seg = 0; seg < 6; seg++)
                    {
                        zpLuft.Tag[(i % 7)].Segment[seg].StartZeit = StoreZp.Tag.Segment[seg].StartZeit;
                        zpLuft.Tag[(i % 7)].Segment[seg].LuftStufe = StoreZp.Tag.Segment[seg].LuftStufe;
                    }
                }
            }

            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                uint seg = i % 6;
                uint tag = (i / 6) % 7;

                // A segment still at 0xFF is written as 0, so bit 15 stays clear and the segment
                // reads back as switched off.
                if (zpLuft.Tag[tag].Segment[seg].LuftStufe != 255)
                {
                    valueFromDevice[i] = zpLuft.Tag[tag].Segment[seg].LuftStufe;
                    // The level goes into bits 11 to 14 and bit 15 is set, then the start time is
                    // ORed in.
                    valueFromDevice[i] = (ushort)((valueFromDevice[i] << 11) | 0x8000);
                    valueFromDevice[i] |= zpLuft.Tag[tag].Segment[seg].StartZeit;
                }
                else
                {
                    valueFromDevice[i] = 0;
                }
            }

            dev.Parameters[ParaId].WriteToDevice(valueFromDevice);
        }
    }
}
