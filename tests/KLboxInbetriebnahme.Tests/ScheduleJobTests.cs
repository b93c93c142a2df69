using System;
using System.Linq;

using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    // As MainViewModel's OK steps: the chosen day is cloned into the edit object, a single value
    // is set, the edit object is written as StoreZp.
    public class ScheduleJobTests
    {
        private static ushort[] Words(Connected c, ushort id)
        {
            return c.Device.Parameters[id].ReadFromDevice<ushort>();
        }

        private static ushort[] Day(ushort[] words, int perDay, int day)
        {
            return words.Skip(perDay * day).Take(perDay).ToArray();
        }

        private static string Points(MultiDataValue[] points)
        {
            return string.Join(" ", points.Select(p => p.IndependentValue + "/" + p.DependentValue));
        }

        [Fact]
        public void Job11_AirScheduleEditShowCopy()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterLuftScheduleEdit edit = c.Find<ParameterLuftScheduleEdit>("Zeitprogramm Lüftung bearbeiten");
            ParameterLuftScheduleEdit editCopy = (ParameterLuftScheduleEdit)edit.ShallowCopy();
            edit.ParameterStatesSelection[1].Selected = true;
            edit.ParameterStatesSelection[2].Selected = true;
            ZeitprogrammLuftEdit zp = new ZeitprogrammLuftEdit();
            zp.Tag = editCopy.ZeitprogrammAktuellerTag.DeepClone();
            zp.AuswahlTage = editCopy.AuswahlTageBoolean.DeepClone();
            zp.FillVentStepSelectionWithoutZone();
            zp.SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg2;
            zp.SelectedTime = new TimeSpan(7, 0, 0);
            zp.SetzeZeitImZeitprogramm();
            zp.SelectedElementType = ZpLuftSelectedElementType.StufeSeg2;
            zp.SelectedParameterState = zp.ParameterStates.First(s => s.Key == "4");
            zp.SetzeLuftstufeImZeitprogramm();
            editCopy.StoreZp = zp;
            c.Write(editCopy);
            ushort[] words = Words(c, 540);
            ushort changed = 0x8000 | (4 << 11) | 420;
            Assert.Equal(new ushort[] { changed, changed, 37224 }, new ushort[] { words[7], words[13], words[19] });

            // Show Monday: segment 2 runs from 07:00 to segment 3's start (08:00) at level 4.
            ParameterLuftScheduleShow show = c.Find<ParameterLuftScheduleShow>("Zeitprogramm Lüftung anzeigen");
            show.ParameterStatesSelection[1].Selected = true;
            Assert.True(Connected.WaitFor(() => show.ZeitprogrammAktuellerTag.Segment[1].LuftStufe == 4));
            show.CreateGraphDataFromSchedule(show.ZeitprogrammAktuellerTag.DeepClone());
            Assert.Equal("420/0 420/4 480/4 480/0", Points(show.ZpGraphDataSeg2));

            // Copy Monday onto Sunday and Saturday.
            ParameterLuftScheduleCopy copy = c.Find<ParameterLuftScheduleCopy>("Zeitprogramm Lüftung kopieren");
            ParameterLuftScheduleCopy copyEdit = (ParameterLuftScheduleCopy)copy.ShallowCopy();
            copy.ParameterStatesSelection[1].Selected = true;
            copy.ParameterTargetSelection[0].Selected = true;
            copy.ParameterTargetSelection[6].Selected = true;
            Assert.True(Connected.WaitFor(() => copy.ZeitprogrammAktuellerTag.Segment[1].LuftStufe == 4));
            ZeitprogrammLuftEdit zpCopy = new ZeitprogrammLuftEdit();
            zpCopy.Tag = copyEdit.ZeitprogrammAktuellerTag.DeepClone();
            zpCopy.AuswahlTage = copyEdit.AuswahlTageBoolean.DeepClone();
            zpCopy.AuswahlTargetTage = copyEdit.AuswahlZielTageBoolean.DeepClone();
            copyEdit.StoreZp = zpCopy;
            c.Write(copyEdit);

            words = Words(c, 540);
            Assert.Equal(Day(words, 6, 1), Day(words, 6, 0));
            Assert.Equal(Day(words, 6, 1), Day(words, 6, 6));
        }

        [Fact]
        public void Job12_FlapScheduleEditShowCopy()
        {
            Connected c = Connected.Connect("USB", null);
            ParameterKlappeScheduleEdit edit = c.Find<ParameterKlappeScheduleEdit>("Zeitprogramm Klappe bearbeiten");
            ParameterKlappeScheduleEdit editCopy = (ParameterKlappeScheduleEdit)edit.ShallowCopy();
            edit.ParameterStatesSelection[3].Selected = true;
            ZeitprogrammKlappeEdit zp = new ZeitprogrammKlappeEdit();
            zp.Tag = editCopy.ZeitprogrammAktuellerTag.DeepClone();
            zp.AuswahlTage = editCopy.AuswahlTageBoolean.DeepClone();
            zp.FillVentStepSelectionWithoutZone();
            zp.SelectedElementType = ZpKlappeSelectedElementType.StartZeitSeg1;
            zp.SelectedTime = new TimeSpan(6, 30, 0);
            zp.SetzeZeitImZeitprogramm();
            zp.SelectedElementType = ZpKlappeSelectedElementType.StufeSeg1;
            zp.SelectedParameterState = zp.ParameterStates.First(s => s.Key == "1");
            zp.SetzeModusImZeitprogramm();
            editCopy.StoreZp = zp;
            c.Write(editCopy);
            ushort[] words = Words(c, 541);
            Assert.Equal(new ushort[] { 33128, 36136, 0x8000 | (1 << 11) | 390, 36136 }, words.Skip(4).Take(4).ToArray());

            // Show Wednesday: segment 1 runs from 06:30 to 22:00 in mode 1.
            ParameterKlappeScheduleShow show = c.Find<ParameterKlappeScheduleShow>("Zeitprogramm Klappe anzeigen");
            show.ParameterStatesSelection[3].Selected = true;
            Assert.True(Connected.WaitFor(() => show.ZeitprogrammAktuellerTag.Segment[0].StartZeit == 390));
            show.CreateGraphDataFromSchedule(show.ZeitprogrammAktuellerTag.DeepClone());
            Assert.Equal("390/0 390/1 1320/1 1320/0", Points(show.ZpGraphDataSeg1));

            // Copy Wednesday onto Friday.
            ParameterKlappeScheduleCopy copy = c.Find<ParameterKlappeScheduleCopy>("Zeitprogramm Klappe kopieren");
            ParameterKlappeScheduleCopy copyEdit = (ParameterKlappeScheduleCopy)copy.ShallowCopy();
            copy.ParameterStatesSelection[3].Selected = true;
            copy.ParameterTargetSelection[5].Selected = true;
            Assert.True(Connected.WaitFor(() => copy.ZeitprogrammAktuellerTag.Segment[0].StartZeit == 390));
            ZeitprogrammKlappeEdit zpCopy = new ZeitprogrammKlappeEdit();
            zpCopy.Tag = copyEdit.ZeitprogrammAktuellerTag.DeepClone();
            zpCopy.AuswahlTage = copyEdit.AuswahlTageBoolean.DeepClone();
            zpCopy.AuswahlTargetTage = copyEdit.AuswahlZielTageBoolean.DeepClone();
            copyEdit.StoreZp = zpCopy;
            c.Write(copyEdit);

            words = Words(c, 541);
            Assert.Equal(Day(words, 2, 3), Day(words, 2, 5));
            Assert.Equal(new ushort[] { 33128, 36136 }, Day(words, 2, 4));
        }
    }
}
