using System;

namespace KLboxInbetriebnahme.Model
{
    /// <summary>
    /// Gruppe auf der rechten Seite der Startansicht (im Inhalt mit BaseGroupId 2).
    /// </summary>
    [Serializable]
    public class ParameterHomeRightGroup : ParameterGroup
    {
    }
}
