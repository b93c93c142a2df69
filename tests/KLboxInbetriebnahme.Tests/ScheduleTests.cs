/*
 * Writes air and flap schedules directly through their parameter objects on a test device, without
 * the view model, and compares the word arrays written. Each word packs bit 15, a level from bit
 * 11 upward and a start minute in the low bits. Days builds selections, Word packs one word and
 * CopyDay repeats a copy inside the expected array. In each test the schedule is read first, the
 * edit object is then cloned from what was read and assigned to StoreZp, and only then does
 * WriteToDevice run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HERMES.Interface;
using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    /// <summary>
    /// As MainViewModel's "Inherit": the chosen day and the day selections are cloned into the
    /// edit object that goes to the write as StoreZp.
    /// </summary>
    public class ScheduleTests
    {
        /// <summary>
        /// Keys run from "0" to count-1, and only the listed indexes are selected, so Days(7, 3)
        /// selects index 3 alone.
        /// </summary>
        private static List<ParameterValueStateSelection> Days(int count, params int[] selected)
        {
            List<ParameterValueStateSelection> days = new List<ParameterValueStateSelection>();
            for (int i = 0; i < count; i++)
            {
                ParameterValueStateSelection day = new ParameterValueStateSelection();
                day.Key = i.ToString();
                day.Selected = Array.IndexOf(selected, i) >= 0;
                days.Add(day);
            }
            return days;
        }

        /// <summary>
        /// For example, Word(1, 0) = 0x8000 | 0x800 = 34816. Levels up to 15 fit bits 11 to 14, and
        /// a start above 2047 would run into the level bits.
        /// </summary>
        private static ushort Word(int level, int start)
        {
            return (ushort)(0x8000 | (level << 11) | start);
        }

        /// <summary>
        /// Copies perDay words from day "from" onto day "to" in place.
        /// </summary>
        private static void CopyDay(ushort[] words, int perDay, int from, int to)
        {
            Array.Copy(words, from * perDay, words, to * perDay, perDay);
        }

        // A deactivated segment (level 255) is written as 0 and plotted as nothing: the active
        // segment before it runs to the next active start.
        [Fact]
        public void LuftSchedule_DeactivatedSegments()
        {
            // The array holds seven days of six words. Only day 3 (words 18 to 23) is filled, with
            // levels 1, 2, 3, 4, 1, 2 at the listed starts.
            ushort[] words = new ushort[42];
            int[] starts = { 0, 360, 480, 720, 1080, 1320 };
            for (int i = 0; i < 6; i++)
                words[6 * 3 + i] = Word(1 + i % 4, starts[i]);
            // A 0 word in segment 3 is read as level 255, as the assertion below checks.
            words[6 * 3 + 2] = 0;
            Device dev = TestDevice.Create("Gen2", "700=" + string.Join("|", words));

            ParameterLuftScheduleEdit edit = new ParameterLuftScheduleEdit();
            edit.ParaId = 700;
            edit.ParameterStatesSelection = Days(7, 3);
            TestDevice.Read(edit, dev);
            Assert.Equal(255, edit.ZeitprogrammAktuellerTag.Segment[2].LuftStufe);
            // Segment 2 (start 360) runs past the deactivated segment 3 up to segment 4's start of
            // 720, which gives the points 360, 360, 720, 720.
            edit.CreateGraphDataFromSchedule(edit.ZeitprogrammAktuellerTag.DeepClone());
            Assert.Equal(new double[] { 360, 360, 720, 720 }, edit.ZpGraphDataSeg2.Select(p => Convert.ToDouble(p.IndependentValue)));
            Assert.Empty(edit.ZpGraphDataSeg3);

            ZeitprogrammLuftEdit zp = new ZeitprogrammLuftEdit();
            zp.Tag = edit.ZeitprogrammAktuellerTag.DeepClone();
            zp.AuswahlTage = edit.AuswahlTageBoolean.DeepClone();
            // Deactivating segment 5 in the clone makes the write put 0 in word 22, and every
            // other word stays as it was.
            zp.Tag.Segment[4].LuftStufe = 255;
            edit.StoreZp = zp;
            edit.WriteToDevice(dev);
            words[6 * 3 + 4] = 0;
            Assert.Equal(words, dev.Parameters[700].ReadFromDevice<ushort>());
        }

        // A flap word without bit 15 is written back with it; copy targets are 14 entries, entry
        // i lands on day i % 7 (3 and 12: days 3 and 5).
        [Fact]
        public void KlappeSchedule_WordsAndCopyTargets()
        {
            // There are fourteen words, two per day. Even words get level 0 at 360 + i/2, and odd
            // words get level 1 at 960 + i/2; for example, i = 3 gives Word(1, 961).
            ushort[] words = new ushort[14];
            for (int i = 0; i < 14; i++)
                words[i] = Word(i % 2, 360 + 600 * (i % 2) + i / 2);
            // Word 2 is day 1's first segment and has no bit 15. Reading it and writing it back
            // yields Word(1, 100).
            words[2] = (ushort)((1 << 11) | 100);
            Device dev = TestDevice.Create("Gen2", "710=" + string.Join("|", words));

            ParameterKlappeScheduleCopy copy = new ParameterKlappeScheduleCopy();
            copy.ParaId = 710;
            copy.ParameterStatesSelection = Days(7, 1);
            copy.ParameterTargetSelection = Days(14, 3, 12);
            TestDevice.Read(copy, dev);
            ZeitprogrammKlappeEdit zpCopy = new ZeitprogrammKlappeEdit();
            zpCopy.Tag = copy.ZeitprogrammAktuellerTag.DeepClone();
            zpCopy.AuswahlTargetTage = copy.AuswahlZielTageBoolean.DeepClone();
            copy.StoreZp = zpCopy;
            // Day 1, now carrying bit 15, is copied onto days 3 and 5, and every other day stays
            // as read.
            copy.WriteToDevice(dev);

            ushort[] expected = (ushort[])words.Clone();
            expected[2] = Word(1, 100);
            CopyDay(expected, 2, 1, 3);
            CopyDay(expected, 2, 1, 5);
            Assert.Equal(expected, dev.Parameters[710].ReadFromDevice<ushort>());
        }
    }
}
