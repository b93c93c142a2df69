/*
 * Enumerations for the view states and selectable elements of the time programs (ZpLuft and
 * ZpKlappe) and for the steps of the Inbetriebnahme completion.
 */
namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Ansichtszustand der Zeitprogramme; jedes Zeitprogramm beginnt mit der Tagesauswahl.
    /// </summary>
    public enum ZpViewState_e
    {
        ZP_VIEW_STATE_DAY_SELECTION = 0,
        ZP_VIEW_STATE_EDIT_VALUES,
        ZP_VIEW_STATE_EDIT_SINGLE_VALUE,
        ZP_VIEW_STATE_SHOW_PLOT,
        ZP_VIEW_STATE_SOURCE_DAY_SELECTION,
        ZP_VIEW_STATE_TARGET_DAY_SELECTION
    }

    public enum ZpLuftSelectedElementType
    {
        /// <summary>
        /// Start times take 0 to 5 and levels 6 to 11, so StufeSegN equals StartZeitSegN plus 6.
        /// </summary>
        StartZeitSeg1 = 0,
        StartZeitSeg2,
        StartZeitSeg3,
        StartZeitSeg4,
        StartZeitSeg5,
        StartZeitSeg6,
        StufeSeg1,
        StufeSeg2,
        StufeSeg3,
        StufeSeg4,
        StufeSeg5,
        StufeSeg6
    }

    public enum ZpKlappeSelectedElementType
    {
        /// <summary>
        /// Same layout with two segments: StufeSegN equals StartZeitSegN plus 2.
        /// </summary>
        StartZeitSeg1 = 0,
        StartZeitSeg2,
        StufeSeg1,
        StufeSeg2
    }

    /// <summary>
    /// Schritte des Inbetriebnahmeabschlusses, fortlaufend: die Ansicht zählt mit ++ und -- weiter.
    /// </summary>
    public enum InbetriebnahmeViewState
    {
        /// <summary>
        /// Values run 0 to 4 without gaps, so four ++ steps lead from Auswahl to
        /// ZusammenfassungWeiter.
        /// </summary>
        InbetriebnahmeViewState_Auswahl = 0,
        InbetriebnahmeViewState_Kundendaten,
        InbetriebnahmeViewState_Installateur,
        InbetriebnahmeViewState_Zusammenfassung,
        InbetriebnahmeViewState_ZusammenfassungWeiter
    }
}
