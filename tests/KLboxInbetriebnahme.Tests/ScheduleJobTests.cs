/*
 * Drives the air and flap schedule parameters through a Window helper connected over USB, the way
 * the window sends clicks. Each step opens a parameter by its menu path, picks days, edits time
 * and level in sub views and confirms with OK. The test then checks the device words and the
 * plotted points. Each schedule is edited, shown and copied in turn within one test, so later
 * steps read the words that earlier steps wrote. Home followed by reopening is checked to start
 * again from the day selection or the plot.
 */
using System;
using System.Linq;

using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using KLboxInbetriebnahme.ViewModel;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    // Day selection, the value editors, OK, as the window sends them.
    public class ScheduleJobTests
    {
        /// <summary>
        /// The word array holds the days back to back, so Day(w, 540, 6, 1) returns words 6 to 11.
        /// </summary>
        private static ushort[] Day(Window w, ushort id, int perDay, int day)
        {
            return w.Device.Parameters[id].ReadFromDevice<ushort>().Skip(perDay * day).Take(perDay).ToArray();
        }

        /// <summary>
        /// Each point prints as "x/y", so one segment bar reads "start/0 start/level end/level
        /// end/0".
        /// </summary>
        private static string Points(MultiDataValue[] points)
        {
            return string.Join(" ", points.Select(p => p.IndependentValue + "/" + p.DependentValue));
        }

        // The check boxes or radio buttons of the view on top.
        private static void Days(Window w, params int[] days)
        {
            ParameterLuftScheduleEdit luft = w.View.Parameter as ParameterLuftScheduleEdit;
            // The air and flap edit objects each carry their own ParameterStatesSelection, so the
            // view's parameter is cast to whichever it is. Only the listed indexes stay selected;
            // index 0 is Sunday and 1 is Monday, as the checks below use them.
            var selection = luft != null ? luft.ParameterStatesSelection : ((ParameterKlappeScheduleEdit)w.View.Parameter).ParameterStatesSelection;
            for (int i = 0; i < selection.Count; i++)
                selection[i].Selected = days.Contains(i);
        }

        [Fact]
        public void Job11_AirScheduleEditShowCopy()
        {
            Window w = Window.Connect("USB");
            ParameterLuftScheduleEdit edit = w.Open<ParameterLuftScheduleEdit>("Einstellungen", "Zeitprogramme", "Zeitprogramm Lüftung bearbeiten");
            Assert.IsType<ParameterZp_LuftDaySelectionViewTypeViewModel>(w.View);
            Days(w, 1, 2);
            w.Ok();
            // Home from the value view; opened again, the schedule starts from its day selection.
            w.Home();
            w.Open<ParameterLuftScheduleEdit>("Einstellungen", "Zeitprogramme", "Zeitprogramm Lüftung bearbeiten");
            Days(w, 1, 2);
            w.Ok();
            Assert.IsType<ParameterZp_LuftEditViewTypeViewModel>(w.View);
            // Opens the start editor for segment 2; the SelectedTime of 07:00 becomes 420 minutes.
            w.Vm.ChangeViewCommand.Execute("ZpLuftEditStartSeg2");
            w.Vm.SelectedZpLuft.SelectedTime = new TimeSpan(7, 0, 0);
            w.Ok();
            w.Vm.ChangeViewCommand.Execute("ZpLuftEditLuftstufeSeg2");
            w.Vm.SelectedZpLuft.SelectedParameterState = w.Vm.SelectedZpLuft.ParameterStates.First(s => s.Key == "4");
            w.Ok();
            // This second OK leaves the edit view and writes, which returns to the parameter list
            // checked next.
            w.Ok();
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            // The word has bit 15 set, level 4 shifted to bit 11 and a start of 420 minutes: 32768
            // + 8192 + 420 = 41380.
            ushort changed = 0x8000 | (4 << 11) | 420;
            // Word 1, which is segment 2, changes on the selected days 1 and 2, while day 3 keeps
            // its word.
            Assert.Equal(new ushort[] { changed, changed, 37224 }, new ushort[] { Day(w, 540, 6, 1)[1], Day(w, 540, 6, 2)[1], Day(w, 540, 6, 3)[1] });

            // Opened again, the schedule starts from its day selection.
            w.Open<ParameterLuftScheduleEdit>("Zeitprogramm Lüftung bearbeiten");
            // OK with no new day choice goes straight on to the edit view.
            w.Ok();
            Assert.IsType<ParameterZp_LuftEditViewTypeViewModel>(w.View);
            w.Back();
            w.Back();

            // Monday: segment 2 runs from 07:00 to segment 3's start (08:00) at level 4. Sunday:
            // the deactivated segment 6 has no points, segment 5 runs to the day's end.
            ParameterLuftScheduleShow show = (ParameterLuftScheduleShow)w.Shown.First(p => p.Name == "Zeitprogramm Lüftung anzeigen");
            // WaitFor polls until the show parameter reports level 4 for Monday's segment 2
            // (Tag[1].Segment[1]) before the test clicks it.
            Assert.True(Window.WaitFor(() => show.ZeitprogrammDaten.Tag[1].Segment[1].LuftStufe == 4));
            w.Click(show);
            Assert.IsType<ParameterZp_LuftSingleDaySelectionViewTypeViewModel>(w.View);
            Days(w, 1);
            w.Ok();
            Assert.IsType<ParameterZp_LuftShowViewTypeViewModel>(w.View);
            // 07:00 is 420 minutes and 08:00 is 480, so segment 2 is a bar of height 4 from 420 to
            // 480.
            Assert.Equal("420/0 420/4 480/4 480/0", Points(show.ZpGraphDataSeg2));
            w.Ok();
            w.Open<ParameterLuftScheduleShow>("Zeitprogramm Lüftung anzeigen");
            Days(w, 0);
            w.Ok();
            Assert.IsType<ParameterZp_LuftShowViewTypeViewModel>(w.View);
            // Sunday's segment 5 starts at 1380 (23:00). With segment 6 deactivated, it ends at
            // 1440, the end of the day, at level 1.
            Assert.Equal("1380/0 1380/1 1440/1 1440/0", Points(show.ZpGraphDataSeg5));
            Assert.Empty(show.ZpGraphDataSeg6);
            // Home from the plot; opened again, the schedule shows its plot.
            w.Home();
            w.Open<ParameterLuftScheduleShow>("Einstellungen", "Zeitprogramme", "Zeitprogramm Lüftung anzeigen");
            w.Ok();
            Assert.IsType<ParameterZp_LuftShowViewTypeViewModel>(w.View);
            w.Ok();

            // Copy Monday onto Sunday and Saturday.
            ParameterLuftScheduleCopy copy = w.Open<ParameterLuftScheduleCopy>("Zeitprogramm Lüftung kopieren");
            Assert.IsType<ParameterZp_LuftCopySingleDaySelectionViewTypeViewModel>(w.View);
            Days(w, 1);
            w.Ok();
            Assert.IsType<ParameterZp_LuftCopyDaySelectionViewTypeViewModel>(w.View);
            // Target indexes 0 and 6 are Sunday and Saturday in the same day order.
            copy.ParameterTargetSelection[0].Selected = true;
            copy.ParameterTargetSelection[6].Selected = true;
            w.Ok();
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            // Sunday and Saturday now match Monday word for word.
            Assert.Equal(Day(w, 540, 6, 1), Day(w, 540, 6, 0));
            Assert.Equal(Day(w, 540, 6, 1), Day(w, 540, 6, 6));
        }

        [Fact]
        public void Job12_FlapScheduleEditShowCopy()
        {
            Window w = Window.Connect("USB");
            w.Open<ParameterKlappeScheduleEdit>("Einstellungen", "Zeitprogramme", "Zeitprogramm Klappe bearbeiten");
            Assert.IsType<ParameterZp_KlappeDaySelectionViewTypeViewModel>(w.View);
            // Index 3 is Wednesday.
            Days(w, 3);
            w.Ok();
            w.Home();
            w.Open<ParameterKlappeScheduleEdit>("Einstellungen", "Zeitprogramme", "Zeitprogramm Klappe bearbeiten");
            Days(w, 3);
            w.Ok();
            Assert.IsType<ParameterZp_KlappeEditViewTypeViewModel>(w.View);
            w.Vm.ChangeViewCommand.Execute("ZpKlappeEditStartSeg1");
            // 06:30 is stored as 390 minutes, and level key "1" is taken as the segment's value.
            w.Vm.SelectedZpKlappe.SelectedTime = new TimeSpan(6, 30, 0);
            w.Ok();
            w.Vm.ChangeViewCommand.Execute("ZpKlappeEditLuftstufeSeg1");
            w.Vm.SelectedZpKlappe.SelectedParameterState = w.Vm.SelectedZpKlappe.ParameterStates.First(s => s.Key == "1");
            w.Ok();
            w.Ok();
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            // With two words per day, Day(w, 541, 4, 1) covers Tuesday and Wednesday. Only
            // Wednesday's first word changes, to 32768 + (1 << 11) + 390 = 35206.
            Assert.Equal(new ushort[] { 33128, 36136, 0x8000 | (1 << 11) | 390, 36136 }, Day(w, 541, 4, 1));

            w.Open<ParameterKlappeScheduleEdit>("Zeitprogramm Klappe bearbeiten");
            w.Ok();
            Assert.IsType<ParameterZp_KlappeEditViewTypeViewModel>(w.View);
            w.Back();
            w.Back();

            // Wednesday: segment 1 runs from 06:30 to 22:00 in mode 1; shown again after OK and after Home.
            ParameterKlappeScheduleShow show = (ParameterKlappeScheduleShow)w.Shown.First(p => p.Name == "Zeitprogramm Klappe anzeigen");
            // Tag[3].Segment[0] is Wednesday's segment 1; WaitFor polls until the new start of 390
            // has been read.
            Assert.True(Window.WaitFor(() => show.ZeitprogrammDaten.Tag[3].Segment[0].StartZeit == 390));
            w.Click(show);
            Days(w, 3);
            w.Ok();
            Assert.IsType<ParameterZp_KlappeShowViewTypeViewModel>(w.View);
            w.Ok();
            w.Open<ParameterKlappeScheduleShow>("Zeitprogramm Klappe anzeigen");
            w.Ok();
            Assert.IsType<ParameterZp_KlappeShowViewTypeViewModel>(w.View);
            // Segment 1 runs from 390 to 1320 (22:00) at level 1.
            Assert.Equal("390/0 390/1 1320/1 1320/0", Points(show.ZpGraphDataSeg1));
            w.Home();
            w.Open<ParameterKlappeScheduleShow>("Einstellungen", "Zeitprogramme", "Zeitprogramm Klappe anzeigen");
            w.Ok();
            Assert.IsType<ParameterZp_KlappeShowViewTypeViewModel>(w.View);
            w.Ok();

            // Copy Wednesday onto Friday.
            ParameterKlappeScheduleCopy copy = w.Open<ParameterKlappeScheduleCopy>("Zeitprogramm Klappe kopieren");
            Days(w, 3);
            w.Ok();
            // Target index 5 is Friday.
            copy.ParameterTargetSelection[5].Selected = true;
            w.Ok();
            Assert.IsType<ParameterViewTypeViewModel>(w.View);
            Assert.Equal(Day(w, 541, 2, 3), Day(w, 541, 2, 5));
            // Thursday keeps its words, so only the selected target changed.
            Assert.Equal(new ushort[] { 33128, 36136 }, Day(w, 541, 2, 4));
        }
    }
}
