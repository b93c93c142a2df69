using System;
using System.ComponentModel;

using KLboxInbetriebnahme.Model;

namespace KLboxInbetriebnahme.ViewModel
{
    /// <summary>
    /// Basis aller ViewModels: meldet Eigenschaftsänderungen an die Oberfläche.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // The handler is copied first, so an unsubscribe between the null check and the call
        // cannot leave a null delegate. An empty name announces every property.
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Basis der Ansichtstypen auf dem ViewStack: der Typ wählt die Ansicht (DataTemplate),
    /// Parameter ist der Parameter, den sie zeigt.
    /// </summary>
    public abstract class ViewTypeViewModelBase : ViewModelBase
    {
        private ParameterBase _parameter;

        public ParameterBase Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                OnPropertyChanged("Parameter");
            }
        }
    }
}
