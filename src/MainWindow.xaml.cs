using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using KLboxInbetriebnahme.Model;
using KLboxInbetriebnahme.ViewModel;

namespace KLboxInbetriebnahme
{
    /// <summary>
    /// Hauptfenster: zeigt die Ansicht oben auf dem ViewStack des MainViewModel, dazu Zurück,
    /// Start, OK und die Sprachwahl.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel();

            // Die Sprache der Anwendung gilt ab dem Öffnen des Fensters.
            App.Instance.ChangeLanguage(App.Language);
            LanguageBox.ItemsSource = Enum.GetValues(typeof(App.AppLanguages));
            LanguageBox.SelectedItem = App.Language;
            LanguageBox.SelectionChanged += new SelectionChangedEventHandler(LanguageBox_SelectionChanged);
        }

        private MainViewModel ViewModel
        {
            get { return (MainViewModel)DataContext; }
        }

        /// <summary>
        /// Neue Sprache: merken und das Wörterbuch laden.
        /// </summary>
        private void LanguageBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LanguageBox.SelectedItem != null)
            {
                App.Language = (App.AppLanguages)LanguageBox.SelectedItem;
                App.Instance.ChangeLanguage(App.Language);
            }
        }

        /// <summary>
        /// Ein Eintrag einer Parameterliste wurde angeklickt: er wird gewählt und geöffnet. Öffnet
        /// er keine Ansicht (Schalttest, Texte, Parametereditor), gilt wieder der Parameter der
        /// obersten Ansicht als gewählt, damit Zurück und Start dessen Gruppe verlassen.
        /// </summary>
        private void ParameterItem_Click(object sender, MouseButtonEventArgs e)
        {
            ParameterBase parameter = ((ListBoxItem)sender).DataContext as ParameterBase;
            if (parameter != null)
            {
                ViewTypeViewModelBase view = ViewModel.ViewStack.Peek();
                ViewModel.SelectedParameter = parameter;
                ViewModel.ChangeViewCommand.Execute("Edit");
                if (ViewModel.ViewStack.Peek() == view)
                    ViewModel.SelectedParameter = view.Parameter;
            }
        }

        /// <summary>
        /// OK sendet "Inherit". Die Meldung einer Gruppe (keine bearbeitbare Kopie) bestätigt ein
        /// anderer Text, den CmdEditParameter in seinem letzten Zweig behandelt.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedView is MessageViewTypeViewModel && !(ViewModel.EditParameter is EditableParameterBase))
                ViewModel.EditParameterCommand.Execute("MessageOk");
            else
                ViewModel.EditParameterCommand.Execute("Inherit");
        }

        /// <summary>
        /// Eingabe einer Zahl (ParameterFloat): erst in die Kopie übernehmen, dann OK neu prüfen lassen.
        /// </summary>
        private void FloatInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateTextSource((TextBox)sender);
            ViewModel.EditParameterCommand.Execute("HasOkButtonVisibilityChanged");
        }

        /// <summary>
        /// Eingabe von Startadresse oder Sensorname (Funkbus): übernehmen, dann OK neu prüfen lassen.
        /// </summary>
        private void RadioInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateTextSource((TextBox)sender);
            ViewModel.ChangeViewCommand.Execute("CheckIfOkButtonVisible");
        }

        /// <summary>
        /// Nur Tastatureingaben werden übernommen, nicht der Text, den die Bindung beim Öffnen setzt.
        /// </summary>
        private static void UpdateTextSource(TextBox box)
        {
            if (!box.IsKeyboardFocused)
                return;
            BindingExpression binding = box.GetBindingExpression(TextBox.TextProperty);
            if (binding != null)
                binding.UpdateSource();
        }
    }
}
