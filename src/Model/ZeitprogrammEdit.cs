/*
 * Edits one day of a ventilation schedule. SelectedElementType picks either the start time or the
 * air level of one of six segments in Tag.Segment, and the getters read that value straight from
 * Tag. The SelectedTime and SelectedParameterState setters only store the user's choice in private
 * fields, and Tag is changed only when SetzeZeitImZeitprogramm or SetzeLuftstufeImZeitprogramm is
 * called afterwards. ParameterStates has to be filled, for example by
 * FillVentStepSelectionWithoutZone, before SelectedParameterState is read for a level element,
 * because the constructor leaves it unset. MultiDataValue is a separate holder for two untyped
 * values that raise change notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace KLboxInbetriebnahme.Model
{
    public class ZeitprogrammLuftEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the level chosen through the setter until SetzeLuftstufeImZeitprogramm writes it
        /// into Tag. The getter never returns this field.
        /// </summary>
        ParameterValueState _selectedParameterState;



        protected ZeitprogrammLuftTag _tag;
        /// <summary>
        /// Holds the time chosen through the setter until SetzeZeitImZeitprogramm converts it to
        /// minutes and writes it into Tag.
        /// </summary>
        protected TimeSpan _selectedTime;



        /// <summary>
        /// The keys are numeric strings that are compared with LuftStufe.ToString(), so a level
        /// only matches if its decimal text equals a key.
        /// </summary>
        public List<ParameterValueState> ParameterStates { get; set; }

        /// <summary>
        /// The getter recomputes the state from Tag on every read. For example, if segment 2 has
        /// LuftStufe 3 and the list comes from FillVentStepSelectionWithoutZone, it finds key "3"
        /// and returns the "LS2" entry. If no key matches, it returns the FirstOrDefault default.
        /// </summary>
        public ParameterValueState SelectedParameterState
        {
            get
            {
                // This new, empty instance is returned for every start-time element type, because
                // no case of the switch applies to them.
                ParameterValueState state = new ParameterValueState();
               switch (SelectedElementType)
               {
                    case ZpLuftSelectedElementType.StufeSeg1:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[0].LuftStufe.ToString());
                        break;

                    case ZpLuftSelectedElementType.StufeSeg2:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[1].LuftStufe.ToString());
                        break;

                    case ZpLuftSelectedElementType.StufeSeg3:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[2].LuftStufe.ToString());
                        break;

                    case ZpLuftSelectedElementType.StufeSeg4:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[3].LuftStufe.ToString());
                        break;

                    case ZpLuftSelectedElementType.StufeSeg5:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[4].LuftStufe.ToString());
                        break;

                    case ZpLuftSelectedElementType.StufeSeg6:
                        state = ParameterStates.FirstOrDefault(x => x.Key == Tag.Segment[5].LuftStufe.ToString());
                        break;
               }
                return state;

            }

            set
            {
                // Only stores the choice, raises no notification and leaves Tag unchanged.
                _selectedParameterState = value;
            }
        }




        /// <summary>
        /// Die Ventil Stufe im Zeitprogramm entsprechend der ausgewählten wird entsprechend des ausgewählten RawValues gesetzt.
        /// </summary>
        public void SetzeLuftstufeImZeitprogramm()
        {
            int valueInt = 0;
            // A key that is not an integer leaves every segment unchanged. Keys from
            // FillVentStepSelectionWithoutZone (0 to 5 and 255) all fit the byte cast, for example
            // "255" becomes 255.
            if (int.TryParse(_selectedParameterState.Key, out valueInt))
            {
                // For start-time element types no case matches, so nothing is written.
                switch (SelectedElementType)
                {
                    case ZpLuftSelectedElementType.StufeSeg1:
                        Tag.Segment[0].LuftStufe = (byte)valueInt;
                        break;

                    case ZpLuftSelectedElementType.StufeSeg2:
                        Tag.Segment[1].LuftStufe = (byte)valueInt;
                        break;

                    case ZpLuftSelectedElementType.StufeSeg3:
                        Tag.Segment[2].LuftStufe = (byte)valueInt;
                        break;

                    case ZpLuftSelectedElementType.StufeSeg4:
                        Tag.Segment[3].LuftStufe = (byte)valueInt;
                        break;

                    case ZpLuftSelectedElementType.StufeSeg5:
                        Tag.Segment[4].LuftStufe = (byte)valueInt;
                        break;

                    case ZpLuftSelectedElementType.StufeSeg6:
                        Tag.Segment[5].LuftStufe = (byte)valueInt;
                        break;
                }
            }
        }



        /// <summary>
        /// ZP-Tag Klasse.
        /// </summary>
        public ZeitprogrammLuftTag Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
                // Only "Tag" is announced, so properties derived from Tag, such as SelectedTime,
                // get no notification of their own.
                InvokePropertyChanged("Tag");
            }
        }

        /// <summary>
        ///Array welches die im Edit-Modus angezeigte ZP-Tag Auswahl (Vorlagetag) enthält.
        /// </summary>
        public bool[] AuswahlTage { get; set; }

        /// <summary>
        ///Array welches die Target ZP-Tag Auswahl (Zieltag) enthält.
        /// </summary>        
        public bool[] AuswahlTargetTage { get; set; }

        /// <summary>
        /// Enummerations Wert welcher den durch den Nutzer gewählten  Element Typ im ZP abspeichert
        /// </summary>
        public ZpLuftSelectedElementType SelectedElementType { get; set; }

        /// <summary>
        /// Returns the StartZeitString of the selected segment for start-time element types, and an
        /// empty string for level types.
        /// </summary>
        public string SelectedTimeString
        {
            get
            {
                switch (SelectedElementType)
                {
                    case ZpLuftSelectedElementType.StartZeitSeg1:
                        return Tag.Segment[0].StartZeitString;

                    case ZpLuftSelectedElementType.StartZeitSeg2:
                        return Tag.Segment[1].StartZeitString;

                    case ZpLuftSelectedElementType.StartZeitSeg3:
                        return Tag.Segment[2].StartZeitString;

                    case ZpLuftSelectedElementType.StartZeitSeg4:
                        return Tag.Segment[3].StartZeitString;

                    case ZpLuftSelectedElementType.StartZeitSeg5:
                        return Tag.Segment[4].StartZeitString;

                    case ZpLuftSelectedElementType.StartZeitSeg6:
                        return Tag.Segment[5].StartZeitString;

                    default:
                        return "";
                }
            }
            // Values assigned here are discarded, so the property works only for reading.
            set
            {
            }
        }

        /// <summary>
        /// Gestzter Wert des SelectedElementType
        /// </summary>
        public TimeSpan SelectedTime
        {
            get
            {
                // For level element types the time stays 0, so the getter returns 00:00.
                int time = 0;
                switch (SelectedElementType)
                {
                    case ZpLuftSelectedElementType.StartZeitSeg1:
                        time = Tag.Segment[0].StartZeit;
                        break;
                    case ZpLuftSelectedElementType.StartZeitSeg2:
                        time = Tag.Segment[1].StartZeit;
                        break;
                    case ZpLuftSelectedElementType.StartZeitSeg3:
                        time = Tag.Segment[2].StartZeit;
                        break;
                    case ZpLuftSelectedElementType.StartZeitSeg4:
                        time = Tag.Segment[3].StartZeit;
                        break;
                    case ZpLuftSelectedElementType.StartZeitSeg5:
                        time = Tag.Segment[4].StartZeit;
                        break;
                    case ZpLuftSelectedElementType.StartZeitSeg6:
                        time = Tag.Segment[5].StartZeit;
                        break;

                }
                // StartZeit counts minutes from midnight, and 1440 marks the end of the day. It is
                // shown as 23:59 so the result stays within one day. Example: 495 gives 495/60 = 8
                // hours and 495%60 = 15 minutes, which is 08:15.
                if (time == 1440)
                    time = 1439;

                int stunden = time / 60;
                int minuten = time % 60;
                return new TimeSpan(stunden, minuten, 0);
            }
            set
            {
                // Only stores the value. SetzeZeitImZeitprogramm must be called to write it into
                // Tag.
                _selectedTime = value;
            }
        }

        /// <summary>
        /// Setzen der durch den Nutzer gewählten Zeit im entsprechenden Tag und Segment
        /// </summary>
        public void SetzeZeitImZeitprogramm()
        {
            // Only the Hours and Minutes parts are used, so days and seconds are dropped. For
            // example, 1.02:30:45 becomes 2*60+30 = 150.
            int hour = _selectedTime.Hours;
            int min = _selectedTime.Minutes;

            min = min + hour * 60;
            // This reverses the getter's mapping: 23:59 is stored as 1440 (end of day), so a round
            // trip through SelectedTime keeps 1440. Because of this, 1439 itself can never be
            // stored by this method.
            if (min == 1439)
                min = 1440;
            // With hours 0 to 23 and minutes 0 to 59, the largest result is 1440, which fits in a
            // ushort.
            ushort minTime = (ushort)min;

            switch (SelectedElementType)
            {
                case ZpLuftSelectedElementType.StartZeitSeg1:
                    Tag.Segment[0].StartZeit = minTime;
                    break;
                case ZpLuftSelectedElementType.StartZeitSeg2:
                    Tag.Segment[1].StartZeit = minTime;
                    break;
                case ZpLuftSelectedElementType.StartZeitSeg3:
                    Tag.Segment[2].StartZeit = minTime;
                    break;
                case ZpLuftSelectedElementType.StartZeitSeg4:
                    Tag.Segment[3].StartZeit = minTime;
                    break;
                case ZpLuftSelectedElementType.StartZeitSeg5:
                    Tag.Segment[4].StartZeit = minTime;
                    break;
                case ZpLuftSelectedElementType.StartZeitSeg6:
                    Tag.Segment[5].StartZeit = minTime;
                    break;

            }
        }

        /// <summary>
        /// The default element is StartZeitSeg1, so SelectedTime reads segment 1 until a different
        /// element is chosen. AuswahlTargetTage and ParameterStates stay unset.
        /// </summary>
        public ZeitprogrammLuftEdit()
        {
            Tag = new ZeitprogrammLuftTag();
            // Seven flags, all false at first.
            AuswahlTage = new bool[7];
            SelectedElementType = ZpLuftSelectedElementType.StartZeitSeg1;

        }

        /// <summary>
        /// Each call replaces ParameterStates with a new list of seven options, keys "0" to "5"
        /// plus "255", in the order added. No change notification is raised for the new list.
        /// </summary>
        public void FillVentStepSelectionWithoutZone()
        {
            ParameterStates = new List<ParameterValueState>();

            ParameterValueState tempParameterState = new ParameterValueState();
            tempParameterState.Value = "Aus";
            tempParameterState.Key = "0";
            ParameterStates.Add(tempParameterState);

            tempParameterState = new ParameterValueState();
            tempParameterState.Value = "GL";
            tempParameterState.Key = "1";
            ParameterStates.Add(tempParameterState);

            tempParameterState = new ParameterValueState();
            tempParameterState.Value = "LS1";
            tempParameterState.Key = "2";
            ParameterStates.Add(tempParameterState);

            tempParameterState = new ParameterValueState();
            tempParameterState.Value = "LS2";
            tempParameterState.Key = "3";
            ParameterStates.Add(tempParameterState);

            tempParameterState = new ParameterValueState();
            tempParameterState.Value = "LS3";
            tempParameterState.Key = "4";
            ParameterStates.Add(tempParameterState);

            tempParameterState = new ParameterValueState();
            tempParameterState.Value = "Auto";
            tempParameterState.Key = "5";
            ParameterStates.Add(tempParameterState);

            tempParameterState = new ParameterValueState();
            tempParameterState.Value = "Deaktiviert";
            tempParameterState.Key = "255";
            ParameterStates.Add(tempParameterState);

        }


        #region Interface Implementations
        /// <summary>
        /// Interface Implementation
        /// </summary>
        private void InvokePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

        }


        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }

    /// <summary>
    /// Klasse welche als Datenkontext für das MultDataValuesTable fungiert
    /// </summary>
    public class MultiDataValue : INotifyPropertyChanged
    {
        ///Eigenschaft für die Werte der Indepentdent Values im Lüftungsprogramm
        object _independentValue;
        ///Eigenschaft für die Werte der Dependent Values im Lüftungsprogramm
        object _dependentValue;

        /// <summary>
        /// The event is raised on every assignment, even when the value does not change.
        /// </summary>
        public object IndependentValue
        {
            get { return _independentValue; }
            set
            {
                _independentValue = value;
                InvokePropertyChanged("IndependentValue");
            }
        }
        public object DependentValue
        {
            get { return _dependentValue; }
            set
            {
                _dependentValue = value;
                InvokePropertyChanged("DependentValue");
            }
        }

        #region Interface Implementations
        /// <summary>
        /// Interface Implementation
        /// </summary>
        private void InvokePropertyChanged(string propertyName)
        {
            // Same handler copy as in ZeitprogrammLuftEdit, so the null check and the call see the
            // same delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

        }


        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
