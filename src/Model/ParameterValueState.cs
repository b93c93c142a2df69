using System;
using System.ComponentModel;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Ein Zustand eines Parameters: Key ist der Gerätewert, Value der angezeigte Text.
    /// </summary>
    [Serializable]
    public class ParameterValueState
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Zustand mit Auswahl, z.B. ein Tag im Zeitprogramm.
    /// </summary>
    [Serializable]
    public class ParameterValueStateSelection : ParameterValueState, INotifyPropertyChanged
    {
        private bool _selected;

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
