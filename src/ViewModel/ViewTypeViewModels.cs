namespace KLboxInbetriebnahme.ViewModel
{
    // Die Ansichtstypen, die MainViewModel auf den ViewStack legt. Jeder Typ wählt über sein
    // DataTemplate die Ansicht; die Daten kommen aus Parameter und MainViewModel.

    /// <summary>
    /// Startseite mit den Hauptgruppen (links und rechts).
    /// </summary>
    public class HomeViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Verbindungsaufbau zum Gerät (USB oder serieller Bus).
    /// </summary>
    public class ConnectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Meldung des Parameters (ActualMessage), mit OK zu bestätigen.
    /// </summary>
    public class MessageViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Liste der Parameter einer Gruppe oder virtuellen Gruppe.
    /// </summary>
    public class ParameterViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Untergruppen einer Hauptgruppe der Startseite.
    /// </summary>
    public class ParameterGroupViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Anzeige eines nur lesbaren Werts.
    /// </summary>
    public class ParameterShowViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Wert mit + und - ändern (Zahl, Binärwert).
    /// </summary>
    public class ParameterEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Zahl als Text eingeben (ParameterFloat), gegen die Grenzen geprüft.
    /// </summary>
    public class ParameterStringValueEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Text eingeben (ParameterString).
    /// </summary>
    public class ParameterStringEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Zustand eines Geräteparameters aus einer Liste wählen.
    /// </summary>
    public class ParameterMultiStateEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Zustand eines virtuellen Parameters aus einer Liste wählen.
    /// </summary>
    public class ParameterVirtualMultiStateEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Datensatz aus einer Liste wählen.
    /// </summary>
    public class ParameterDatasetViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Uhrzeit einstellen.
    /// </summary>
    public class ParameterTimeEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Datum einstellen.
    /// </summary>
    public class ParameterDateEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// IP-Adresse (vier Teile) einstellen.
    /// </summary>
    public class ParameterIpAdrEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Code für Service- oder OEM-Modus eingeben.
    /// </summary>
    public class ParameterCodeInputViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Aktueller Fehler mit Datum, ggf. quittieren.
    /// </summary>
    public class ParameterSingleErrorViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Schritte des Inbetriebnahmeabschlusses (Protokoll).
    /// </summary>
    public class ParameterInbetriebnahmeAbschlussViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Funkgeräte suchen und einlernen.
    /// </summary>
    public class ParameterKlBoxAutoSucheViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Startadresse für das Einlernen eingeben.
    /// </summary>
    public class ParameterKlBoxStartAddrEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Namen eines Funksensors eingeben.
    /// </summary>
    public class ParameterEnOceanNameEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Eingelerntes Funkgerät bearbeiten oder löschen.
    /// </summary>
    public class ParameterEnOceanDeviceEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Status eines eingelernten Funkgeräts.
    /// </summary>
    public class ReadOnlyParameterEnOceanDeviceStatusViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Meldung beim Betreten einer deaktivierten Gruppe.
    /// </summary>
    public class ParameterGroupWithEnterMsgIfDisabledViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Gruppe mit Aktionen beim Betreten und Verlassen.
    /// </summary>
    public class ParameterGroupWithActionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Meldung und Aktionen beim Betreten und Verlassen einer Gruppe.
    /// </summary>
    public class ParameterGroupWithMsgAndActionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: Tage zum Bearbeiten wählen.
    /// </summary>
    public class ParameterZp_LuftDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: einen Tag zum Anzeigen wählen.
    /// </summary>
    public class ParameterZp_LuftSingleDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: Quelltag zum Kopieren wählen.
    /// </summary>
    public class ParameterZp_LuftCopySingleDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: Zieltage zum Kopieren wählen.
    /// </summary>
    public class ParameterZp_LuftCopyDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: Segmente eines Tages bearbeiten.
    /// </summary>
    public class ParameterZp_LuftEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: einen Tag als Verlauf anzeigen.
    /// </summary>
    public class ParameterZp_LuftShowViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: Startzeit eines Segments einstellen.
    /// </summary>
    public class ParameterZp_LuftTimeEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Luftstufen-Zeitprogramm: Luftstufe eines Segments wählen.
    /// </summary>
    public class ParameterZp_LuftStufeEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: Tage zum Bearbeiten wählen.
    /// </summary>
    public class ParameterZp_KlappeDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: einen Tag zum Anzeigen wählen.
    /// </summary>
    public class ParameterZp_KlappeSingleDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: Quelltag zum Kopieren wählen.
    /// </summary>
    public class ParameterZp_KlappeCopySingleDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: Zieltage zum Kopieren wählen.
    /// </summary>
    public class ParameterZp_KlappeCopyDaySelectionViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: Segmente eines Tages bearbeiten.
    /// </summary>
    public class ParameterZp_KlappeEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: einen Tag als Verlauf anzeigen.
    /// </summary>
    public class ParameterZp_KlappeShowViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: Startzeit eines Segments einstellen.
    /// </summary>
    public class ParameterZp_KlappeTimeEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }

    /// <summary>
    /// Klappen-Zeitprogramm: Modus eines Segments wählen.
    /// </summary>
    public class ParameterZp_KlappeStufeEditViewTypeViewModel : ViewTypeViewModelBase
    {
    }
}
