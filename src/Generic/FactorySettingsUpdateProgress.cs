using System;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Schritte beim Hochladen der Werkseinstellungen (Model.UploadFactorySettings).
    /// </summary>
    public enum FactorySettingsUpdateState
    {
        IDLE = 0,
        UPLOADING_DATA,
        SAVING_SETTINGS,
        RESTORING_DEFAULT,
        RESTARTING_DEVICE
    }

    /// <summary>
    /// Fortschrittsbalken ohne Windows-Forms-Typ: Minimum, Maximum und aktueller Wert.
    /// </summary>
    public class ProgressValue
    {
        public int Minimum { get; set; }

        public int Maximum { get; set; }

        public int Value { get; set; }
    }

    /// <summary>
    /// Fortschritt beim Hochladen der Werkseinstellungen; wird als sender an
    /// Model.OnFactoryDatasetUploadProgressChange gegeben.
    /// </summary>
    public class FactorySettingsUpdateProgress
    {
        public FactorySettingsUpdateProgress()
        {
            Progress = new ProgressValue();
            State = FactorySettingsUpdateState.IDLE;
        }

        public ProgressValue Progress { get; set; }

        public FactorySettingsUpdateState State { get; set; }
    }
}
