/*
 * Holds a day's time schedule for a flap program and an air program, and the editor state that
 * changes a flap day's two segments. Each segment keeps a start time in minutes since midnight, a
 * mode and an air level. Each raw setter also raises change events for a matching display string.
 * The editor class reads values from its Tag to show them. It writes back only when a Setze...
 * method is called after the matching property setter has stored the user's choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// One schedule segment; change notifications let bound views refresh when a stored value
    /// changes.
    /// </summary>
    [Serializable]
    public class ZeitProgrammSegment : INotifyPropertyChanged
    {
        #region Konstruktor

        #endregion

        #region Felder

        /// <summary>
        /// Minutes since midnight; 1440 is a valid value meaning the end of the day.
        /// </summary>
        protected ushort _startZeit;
        protected byte _modus;
        /// <summary>
        /// Known values are 0 to 5, plus 0xff; see LuftStufeString.
        /// </summary>
        protected byte _luftStufe;

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Also notifies StartZeitString, because that text is derived from this value and would
        /// otherwise show a stale time.
        /// </summary>
        public ushort StartZeit
        {
            get { return _startZeit; }
            set
            {
                _startZeit = value;
                InvokePropertyChanged("StartZeit");
                InvokePropertyChanged("StartZeitString");
            }
        }

        /// <summary>
        /// Formats the minute count as hh:mm, for example 605 becomes 10 hours and 5 minutes, shown
        /// as "10:05".
        /// </summary>
        public string StartZeitString
        {
            get
            {
                uint zeit = StartZeit;
                // 1440 would format as "24:00", so it is shown as "23:59" instead.
                if (zeit == 1440)
                    zeit = 1439;

                uint hours = zeit / 60;
                uint minutes = zeit % 60;
                return string.Format("{0:00}:{1:00}", hours, minutes);
            }
        }

        /// <summary>
        /// Also notifies ModusString so the displayed mode name follows the stored byte.
        /// </summary>
        public byte Modus
        {
            get { return _modus; }
            set
            {
                _modus = value;
                InvokePropertyChanged("Modus");
                InvokePropertyChanged("ModusString");
            }
        }

        /// <summary>
        /// Only 0 and 1 have names; any other byte yields an empty string.
        /// </summary>
        public string ModusString
        {
            get
            {
                switch (Modus)
                {
                    case 1:
                        return "Nachtbetrieb";
                    case 0:
                        return "Tagbetrieb";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Also notifies LuftStufeString so the displayed level name follows the stored byte.
        /// </summary>
        public byte LuftStufe
        {
            get { return _luftStufe; }
            set
            {
                _luftStufe = value;
                InvokePropertyChanged("LuftStufe");
                InvokePropertyChanged("LuftStufeString");
            }
        }

        /// <summary>
        /// Maps the level byte to a display name; bytes 6 to 254 yield an empty string.
        /// </summary>
        public string LuftStufeString
        {
            get
            {
                switch (LuftStufe)
                {
                    case 0xff:
                        return "Deaktiviert";
                    case 0:
                        return "Aus";
                    case 1:
                        return "GL";
                    case 2:
                        return "LS1";
                    case 3:
                        return "LS2";
                    case 4:
                        return "LS3";
                    case 5:
                        return "Auto";
                    default:
                        return "";
                }
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// MemberwiseClone copies the three value fields, so the copy can be edited independently
        /// of the original; the PropertyChanged delegate field is copied as well, so the copy
        /// notifies the same subscribers.
        /// </summary>
        public ZeitProgrammSegment ShallowCopy()
        {
            return (ZeitProgrammSegment)MemberwiseClone();
        }

        /// <summary>
        /// Skips raising when no handler is attached.
        /// </summary>
        private void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// Speichert die Einstellungen für den Tag eines Zeitprogramms. Ein Tag besteht aus 2 Segmenten
    /// </summary>
    [Serializable]
    public class ZeitprogrammKlappeTag : INotifyPropertyChanged
    {
        #region Konstruktor

        public ZeitprogrammKlappeTag()
        {
            // Fills both slots so callers can index Segment[0] and Segment[1] without null checks.
            Segment = new ZeitProgrammSegment[2];
            for (int i = 0; i < Segment.Length; i++)
                Segment[i] = new ZeitProgrammSegment();
        }

        #endregion

        #region Felder

        protected ZeitProgrammSegment[] _segment;

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Replacing the array raises only "Segment"; edits inside a segment raise events on that
        /// segment object, not here.
        /// </summary>
        public ZeitProgrammSegment[] Segment
        {
            get { return _segment; }
            set
            {
                _segment = value;
                InvokePropertyChanged("Segment");
            }
        }


        #endregion

        #region Methoden

        /// <summary>
        /// The copy shares the same Segment array and segment objects as the original, so changing
        /// a segment through either instance changes both.
        /// </summary>
        public ZeitprogrammKlappeTag ShallowCopy()
        {
            return (ZeitprogrammKlappeTag)MemberwiseClone();
        }

        private void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// Speichert die Einstellungen für den Tag eines Zeitprogramms. Ein Tag besteht aus 6x Luftstufen-Einstellungen
    /// </summary>
    [Serializable]
    public class ZeitprogrammLuftTag : INotifyPropertyChanged
    {
        #region Konstruktor

        public ZeitprogrammLuftTag()
        {
            // Six slots, each created up front so every index is non-null after construction.
            Segment = new ZeitProgrammSegment[6];
            for (int i = 0; i < Segment.Length; i++)
                Segment[i] = new ZeitProgrammSegment();
        }

        #endregion

        #region Felder

        protected ZeitProgrammSegment[] _segment;

        #endregion

        #region Eigenschaften

        public ZeitProgrammSegment[] Segment
        {
            get { return _segment; }
            set
            {
                _segment = value;
                InvokePropertyChanged("Segment");
            }
        }


        #endregion

        #region Methoden

        /// <summary>
        /// As with the flap day, the copy shares its Segment array with the original.
        /// </summary>
        public ZeitprogrammLuftTag ShallowCopy()
        {
            return (ZeitprogrammLuftTag)MemberwiseClone();
        }

        private void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// Klasse, um die Einstellungen vom Zeitprogrammeditor und die Stati darin zu verwalten
    /// </summary>
    [Serializable]
    public class ZeitprogrammKlappeEdit : INotifyPropertyChanged
    {
        #region Konstruktor

        /// <summary>
        /// Starts on the first segment's start time, so SelectedTime and SelectedTimeString return
        /// that segment's value until the selection changes.
        /// </summary>
        public ZeitprogrammKlappeEdit()
        {
            Tag = new ZeitprogrammKlappeTag();
            // One flag per weekday; the array starts with every entry false.
            AuswahlTage = new bool[7];
            SelectedElementType = ZpKlappeSelectedElementType.StartZeitSeg1;
        }

        #endregion

        #region Felder

        /// <summary>
        /// Holds the last value given to the SelectedParameterState setter; only
        /// SetzeModusImZeitprogramm reads it.
        /// </summary>
        private ParameterValueState _selectedParameterState;
        protected ZeitprogrammKlappeTag _tag;
        protected TimeSpan _selectedTime;

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Must be filled, for example by FillVentStepSelectionWithoutZone, before
        /// SelectedParameterState is read while a Stufe element is selected.
        /// </summary>
        public List<ParameterValueState> ParameterStates { get; set; }

        /// <summary>
        /// The getter does not return the stored field. It looks up the entry whose Key equals the
        /// selected segment's mode as text. For example, mode 1 gives Key "1", which is
        /// Nachtbetrieb. With no match it gives FirstOrDefault's default.
        /// </summary>
        public ParameterValueState SelectedParameterState
        {
            get
            {
                // For element types other than the two Stufe types, this freshly created empty
                // state is what gets returned.
                ParameterValueState ret = new ParameterValueState();

                switch (SelectedElementType)
                {
                    case ZpKlappeSelectedElementType.StufeSeg1:
                        ret = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[0].Modus.ToString());
                        break;
                    case ZpKlappeSelectedElementType.StufeSeg2:
                        ret = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[1].Modus.ToString());
                        break;
                }

                return ret;
            }
            // Only stores the choice; the segment keeps its old mode until
            // SetzeModusImZeitprogramm runs.
            set
            {
                _selectedParameterState = value;
            }
        }

        /// <summary>
        /// Writes the stored choice into the selected segment. The key must parse as an integer,
        /// otherwise nothing changes. Nothing changes either if a start-time element is selected.
        /// </summary>
        public void SetzeModusImZeitprogramm()
        {
            int modus = 0;
            if (int.TryParse(_selectedParameterState.Key, out modus))
            {
                switch (SelectedElementType)
                {
                    case ZpKlappeSelectedElementType.StufeSeg1:
                        // For example, Key "0" stores mode 0, and the segment then raises Modus
                        // and ModusString.
                        Tag.Segment[0].Modus = (byte)modus;
                        break;
                    case ZpKlappeSelectedElementType.StufeSeg2:
                        Tag.Segment[1].Modus = (byte)modus;
                        break;
                }
            }
        }

        /// <summary>
        /// Der beabsichtigte Tag des zuzuweisenden Zeitprogramms.
        /// </summary>
        public ZeitprogrammKlappeTag Tag
        {
            get { return _tag; }
            set
            {
                _tag = value;
                InvokePropertyChanged("Tag");
            }
        }

        /// <summary>
        /// gibt an, welche Wochentage angewendet werden sollen
        /// </summary>
        public bool[] AuswahlTage { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public bool[] AuswahlTargetTage { get; set; }

        public ZpKlappeSelectedElementType SelectedElementType { get; set; }

        /// <summary>
        /// Gives the selected segment's formatted start time. It gives an empty string for Stufe
        /// selections. Assigning to it has no effect.
        /// </summary>
        public string SelectedTimeString { 
            get
            {
                switch (SelectedElementType)
                {
                    case ZpKlappeSelectedElementType.StartZeitSeg1:
                        return Tag.Segment[0].StartZeitString;
                    case ZpKlappeSelectedElementType.StartZeitSeg2:
                        return Tag.Segment[1].StartZeitString;
                    default:
                        return "";
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// The getter converts the selected segment's minute count to a TimeSpan; for a non-time
        /// selection zeit stays 0, giving 00:00.
        /// </summary>
        public TimeSpan SelectedTime
        {
            get
            {
                int zeit = 0;
                switch (SelectedElementType)
                {
                    case ZpKlappeSelectedElementType.StartZeitSeg1:
                        zeit = Tag.Segment[0].StartZeit;
                        break;
                    case ZpKlappeSelectedElementType.StartZeitSeg2:
                        zeit = Tag.Segment[1].StartZeit;
                        break;
                }

                // Same clamp as StartZeitString, so 1440 is shown as 23:59 instead of overflowing
                // the hour range.
                if (zeit == 1440)
                    zeit = 1439;

                int stunden = zeit / 60;
                int min = zeit % 60;

                return new TimeSpan(stunden, min, 0);
            }
            // Only stores the picked time; SetzeZeitImZeitprogramm must be called afterwards to
            // write it into the segment.
            set
            {
                _selectedTime = value;
            }
        }

        /// <summary>
        /// Converts the stored time back to minutes and writes it to the selected segment; it does
        /// nothing for Stufe selections.
        /// </summary>
        public void SetzeZeitImZeitprogramm()
        {
            // Only the Hours and Minutes components are used; days and seconds are dropped, so
            // 1.02:30 becomes 150 minutes.
            int stunden = _selectedTime.Hours;
            int min = _selectedTime.Minutes;
            min += stunden * 60;
            // Undoes the display clamp: 23:59 is stored as 1440. A day read as 1440 and saved
            // unchanged therefore keeps its end-of-day value.
            if (min == 1439)
                min = 1440;

            ushort ergeb = (ushort)min;

            switch (SelectedElementType)
            {
                case ZpKlappeSelectedElementType.StartZeitSeg1:
                    Tag.Segment[0].StartZeit = ergeb;
                    break;
                case ZpKlappeSelectedElementType.StartZeitSeg2:
                    Tag.Segment[1].StartZeit = ergeb;
                    break;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Replaces any previous list with the two modes whose keys match the ModusString mapping;
        /// call it before reading SelectedParameterState.
        /// </summary>
        public void FillVentStepSelectionWithoutZone()
        {
            ParameterStates = new List<ParameterValueState>();

            ParameterValueState pvs = new ParameterValueState();
            pvs.Value = "Nachtbetrieb";
            pvs.Key = "1";
            ParameterStates.Add(pvs);

            pvs = new ParameterValueState();
            pvs.Value = "Tagbetrieb";
            pvs.Key = "0";
            ParameterStates.Add(pvs);
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Skips raising when no handler is attached.
        /// </summary>
        private void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
