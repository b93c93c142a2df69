/*
 * Copies one edited flap schedule day onto several target days on the device. WriteToDevice reads
 * the device's current words and unpacks them into a fresh ZeitprogrammKlappe. It then writes the
 * day held in StoreZp over each selected target day, packs the words again and writes them back.
 * Days that are not selected keep whatever the device returned. AuswahlZielTageBoolean turns the
 * selected target entries into a flag array indexed by their keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
    public class ParameterKlappeScheduleCopy : ParameterKlappeScheduleEdit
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
                // Fourteen slots, so a key such as "9" sets slot 9; keys outside 0 to 13 are
                // dropped by the range check below.
                bool[] tmpSeltectedDays = new bool[14];

                List<ParameterValueStateSelection> list = new List<ParameterValueStateSelection>();
                list.AddRange(ParameterTargetSelection.Where(x => x.Selected));

                foreach (ParameterValueStateSelection check in list)
                {
                    int checkInt;
                    // A key that does not parse leaves checkInt at 0, so it marks slot 0.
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
            ZeitprogrammKlappe zpKlappe = new ZeitprogrammKlappe();

            // Starting from the device's current words is what keeps unselected days unchanged
            // after the write.
            ushort[] valueFromDevice = dev.Parameters[ParaId].ReadFromDevice<ushort>();

            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                // Two words per day, with days repeating every seven: word 5 gives seg 1, tag 2,
                // and word 15 gives seg 1, tag 0.
                uint seg = i % 2;
                uint tag = (i / 2) % 7;

                // StartZeit keeps the low 15 bits of the word, and the mode is taken from bits 11
                // to 14.
                zpKlappe.Tag[tag].Segment[seg].StartZeit = (ushort)(valueFromDevice[i] & 0x7FFF);
                zpKlappe.Tag[tag].Segment[seg].Modus = Convert.ToByte((valueFromDevice[i] >> 11) & 0x0F);
            }

            // Zieltage werden mithilfe des Modulos 7 auf die verfübaren Quelltage zurückgerechnet.
            for (int i = 0; i < StoreZp.AuswahlTargetTage.Length; i++)
            {
                // Target index i is folded onto day i % 7, so target 9 overwrites day 2.
                if (StoreZp.AuswahlTargetTage[i] == true)
                {
                    for (int seg = 0; seg < 2; seg++)
                    {
                        zpKlappe.Tag[(i % 7)].Segment[seg].StartZeit = StoreZp.Tag.Segment[seg].StartZeit;
                        zpKlappe.Tag[(i % 7)].Segment[seg].Modus = StoreZp.Tag.Segment[seg].Modus;
                    }
                }
            }

            for (uint i = 0; i < valueFromDevice.Length; i++)
            {
                uint seg = i % 2;
                uint tag = (i / 2) % 7;

                valueFromDevice[i] = zpKlappe.Tag[tag].Segment[seg].Modus;
                // The mode goes into bits 11 to 14 and bit 15 is always set, then the start time
                // is ORed in.
                valueFromDevice[i] = (ushort)((valueFromDevice[i] << 11) | 0x8000);
                valueFromDevice[i] |= zpKlappe.Tag[tag].Segment[seg].StartZeit;
            }

            dev.Parameters[ParaId].WriteToDevice(valueFromDevice);
        }
    }
}
