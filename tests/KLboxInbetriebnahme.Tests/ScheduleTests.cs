using System;
using System.Collections.Generic;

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

        private static ushort Word(int level, int start)
        {
            return (ushort)(0x8000 | (level << 11) | start);
        }

        private static void CopyDay(ushort[] words, int perDay, int from, int to)
        {
            Array.Copy(words, from * perDay, words, to * perDay, perDay);
        }

        [Fact]
        public void LuftSchedule_ReadsWordsAndWritesOnlyChosenDays()
        {
            ushort[] words = new ushort[42];
            for (int i = 0; i < 42; i++)
                words[i] = Word(1 + (i % 6) % 4, 60 * (i % 6 + 1) + i / 6);
            words[5] = 0;
            Device dev = TestDevice.Create("Gen2", "700=" + string.Join("|", words));

            ParameterLuftScheduleEdit edit = new ParameterLuftScheduleEdit();
            edit.ParaId = 700;
            edit.ParameterStatesSelection = Days(7, 2, 4);
            TestDevice.Read(edit, dev);
            Assert.Equal(2, edit.ZeitprogrammDaten.Tag[2].Segment[1].LuftStufe);
            Assert.Equal(122, edit.ZeitprogrammDaten.Tag[2].Segment[1].StartZeit);
            Assert.Equal(255, edit.ZeitprogrammDaten.Tag[0].Segment[5].LuftStufe);

            ZeitprogrammLuftEdit zp = new ZeitprogrammLuftEdit();
            zp.Tag = edit.ZeitprogrammAktuellerTag.DeepClone();
            zp.AuswahlTage = edit.AuswahlTageBoolean.DeepClone();
            zp.Tag.Segment[0].StartZeit = 300;
            zp.Tag.Segment[0].LuftStufe = 4;
            zp.Tag.Segment[5].LuftStufe = 255;
            edit.StoreZp = zp;
            edit.WriteToDevice(dev);

            ushort[] expected = (ushort[])words.Clone();
            expected[12] = Word(4, 300);
            expected[17] = 0;
            CopyDay(expected, 6, 2, 4);
            Assert.Equal(expected, dev.Parameters[700].ReadFromDevice<ushort>());

            // Copy: day 4 onto the target days 0 and 6; the other days stay.
            ParameterLuftScheduleCopy copy = new ParameterLuftScheduleCopy();
            copy.ParaId = 700;
            copy.ParameterStatesSelection = Days(7, 4);
            copy.ParameterTargetSelection = Days(7, 0, 6);
            TestDevice.Read(copy, dev);
            ZeitprogrammLuftEdit zpCopy = new ZeitprogrammLuftEdit();
            zpCopy.Tag = copy.ZeitprogrammAktuellerTag.DeepClone();
            zpCopy.AuswahlTargetTage = copy.AuswahlZielTageBoolean.DeepClone();
            copy.StoreZp = zpCopy;
            copy.WriteToDevice(dev);

            CopyDay(expected, 6, 4, 0);
            CopyDay(expected, 6, 4, 6);
            Assert.Equal(expected, dev.Parameters[700].ReadFromDevice<ushort>());
        }

        [Fact]
        public void KlappeSchedule_ReadsWordsAndWritesOnlyChosenDays()
        {
            ushort[] words = new ushort[14];
            for (int i = 0; i < 14; i++)
                words[i] = Word(i % 2, 360 + 600 * (i % 2) + i / 2);
            // A word without bit 15 still carries mode and time; it is written back with bit 15.
            words[0] = (ushort)((1 << 11) | 100);
            Device dev = TestDevice.Create("Gen2", "710=" + string.Join("|", words));

            ParameterKlappeScheduleEdit edit = new ParameterKlappeScheduleEdit();
            edit.ParaId = 710;
            edit.ParameterStatesSelection = Days(7, 1, 5);
            TestDevice.Read(edit, dev);
            Assert.Equal(1, edit.ZeitprogrammDaten.Tag[3].Segment[1].Modus);
            Assert.Equal(963, edit.ZeitprogrammDaten.Tag[3].Segment[1].StartZeit);

            ZeitprogrammKlappeEdit zp = new ZeitprogrammKlappeEdit();
            zp.Tag = edit.ZeitprogrammAktuellerTag.DeepClone();
            zp.AuswahlTage = edit.AuswahlTageBoolean.DeepClone();
            zp.Tag.Segment[0].StartZeit = 420;
            zp.Tag.Segment[0].Modus = 1;
            edit.StoreZp = zp;
            edit.WriteToDevice(dev);

            ushort[] expected = (ushort[])words.Clone();
            expected[0] = Word(1, 100);
            expected[2] = Word(1, 420);
            CopyDay(expected, 2, 1, 5);
            Assert.Equal(expected, dev.Parameters[710].ReadFromDevice<ushort>());

            // Copy: 14 target entries, entry i lands on day i % 7 (3 and 12 -> days 3 and 5).
            ParameterKlappeScheduleCopy copy = new ParameterKlappeScheduleCopy();
            copy.ParaId = 710;
            copy.ParameterStatesSelection = Days(7, 1);
            copy.ParameterTargetSelection = Days(14, 3, 12);
            TestDevice.Read(copy, dev);
            ZeitprogrammKlappeEdit zpCopy = new ZeitprogrammKlappeEdit();
            zpCopy.Tag = copy.ZeitprogrammAktuellerTag.DeepClone();
            zpCopy.AuswahlTargetTage = copy.AuswahlZielTageBoolean.DeepClone();
            copy.StoreZp = zpCopy;
            copy.WriteToDevice(dev);

            CopyDay(expected, 2, 1, 3);
            CopyDay(expected, 2, 1, 5);
            Assert.Equal(expected, dev.Parameters[710].ReadFromDevice<ushort>());
        }

        private static void AssertSegment(MultiDataValue[] points, int start, int end, int level)
        {
            Assert.Equal(4, points.Length);
            int[] expected = { start, 0, start, level, end, level, end, 0 };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(expected[2 * i], Convert.ToInt32(points[i].IndependentValue));
                Assert.Equal(expected[2 * i + 1], Convert.ToInt32(points[i].DependentValue));
            }
        }

        [Fact]
        public void ScheduleShow_PlotsEverySegmentUpToTheNextStart()
        {
            int[] starts = { 0, 360, 480, 720, 1080, 1320 };
            int[] levels = { 1, 2, 3, 4, 5, 1 };
            ushort[] luftWords = new ushort[42];
            for (int i = 0; i < 6; i++)
                luftWords[6 * 3 + i] = Word(levels[i], starts[i]);
            ushort[] klappeWords = new ushort[14];
            klappeWords[6] = Word(1, 300);
            klappeWords[7] = Word(0, 1200);
            Device dev = TestDevice.Create("Gen2", "700=" + string.Join("|", luftWords), "710=" + string.Join("|", klappeWords));

            ParameterLuftScheduleShow luft = new ParameterLuftScheduleShow();
            luft.ParaId = 700;
            luft.ParameterStatesSelection = Days(7, 3);
            TestDevice.Read(luft, dev);
            luft.CreateGraphDataFromSchedule(luft.ZeitprogrammAktuellerTag.DeepClone());
            MultiDataValue[][] luftSegments = { luft.ZpGraphDataSeg1, luft.ZpGraphDataSeg2, luft.ZpGraphDataSeg3,
                luft.ZpGraphDataSeg4, luft.ZpGraphDataSeg5, luft.ZpGraphDataSeg6 };
            for (int i = 0; i < 6; i++)
                AssertSegment(luftSegments[i], starts[i], i < 5 ? starts[i + 1] : 1440, levels[i]);

            ParameterKlappeScheduleShow klappe = new ParameterKlappeScheduleShow();
            klappe.ParaId = 710;
            klappe.ParameterStatesSelection = Days(7, 3);
            TestDevice.Read(klappe, dev);
            klappe.CreateGraphDataFromSchedule(klappe.ZeitprogrammAktuellerTag.DeepClone());
            AssertSegment(klappe.ZpGraphDataSeg1, 300, 1200, 1);
            AssertSegment(klappe.ZpGraphDataSeg2, 1200, 1440, 0);
        }
    }
}
