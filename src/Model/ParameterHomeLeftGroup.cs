using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Gruppe auf der linken Seite der Startansicht (im Inhalt mit BaseGroupId 1).
    /// </summary>
    [Serializable]
    public class ParameterHomeLeftGroup : ParameterGroup
    {
    }
}
