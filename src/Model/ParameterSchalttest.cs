/*
 * Models one switching test among several that are tracked through ParameterDependency, a list of
 * entries keyed by test identifier. ReadFromDevice reads a fixed set of device parameters through
 * the crawler and derives every entry's enabled flag from them, then sets this test's own
 * IsEnabled and RawValue. WriteToDevice writes the parameter values that switch this test off or
 * on and then flips IsEnabled. IsEnabled, CanSwitchState and CheckDependencyEnabled all consult
 * the same entries, so this test reads as disabled and cannot switch while any other entry is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using KLboxInbetriebnahme.Generic;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ParameterSchalttest : ParameterMultiState
    {
        /// <summary>
        /// Caches the result of the last IsEnabled read or write. The getter overwrites it before
        /// returning, so a stale value is never handed out.
        /// </summary>
        protected bool _isEnabled;

        /// <summary>
        /// Has to match an entry's Identifier in ParameterDependency and a case label in
        /// ReadFromDevice and WriteToDevice. Without a matching entry the test always reads as
        /// disabled, and without a matching case it reads as off and writes nothing.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Enthält die Abhängigkeiten bestimmter Elemente zum aktuellen Element.
        /// </summary>
        public List<ParameterDependencyElement> ParameterDependency { get; set; }

        /// <summary>
        /// Gibt True wenn der Wert aktiviert ist
        /// Darf nur nach dem Einlesen des Wertes genutzt werden.
        /// </summary>
        public bool IsEnabled
        {
            // Recomputed from the dependency entries on every read; the setter keeps this test's
            // own entry in step. Reads false while any other entry is enabled.
            get
            {
                // Example: with entries Bypass on and PtcRegister off, the PtcRegister test reads
                // false because Bypass is on. The Bypass test reads true, because only entries
                // with other identifiers are checked.
                if (CheckDependencyEnabled() == true)
                    _isEnabled = false;
                else
                    _isEnabled = CheckEnabled(Identifier);

                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                // Without a matching entry, only the field changes, and the next get overwrites it
                // from the list again.
                ParameterDependencyElement pd = ParameterDependency.FirstOrDefault(x => x.Identifier == Identifier);
                if (pd != null)
                    pd.IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Prüft ob der Wert am Identifier Aktiv ist
        /// </summary>
        public bool CheckEnabled(string Ident)
        {
            bool returnValue = false;
            // Only the first entry with that identifier is consulted; an identifier with no entry
            // yields false.
            ParameterDependencyElement pd = ParameterDependency.FirstOrDefault(x => x.Identifier == Ident);
            if (pd != null)
                returnValue = pd.IsEnabled;

            return returnValue;
        }

        /// <summary>
        /// ORs the flags of every entry whose identifier differs from this test's, so an empty
        /// list, or one holding only this test's entries, gives false.
        /// </summary>
        public bool CheckDependencyEnabled()
        {
            bool retval = false;
            foreach (ParameterDependencyElement element in ParameterDependency)
            {
                if (Identifier != element.Identifier)
                {
                    retval |= CheckEnabled(element.Identifier);
                }
            }
            return retval;
        }

        /// <summary>
        /// Gibt den String des Aktuellen gültigen Schalttest-Wertes zurück.
        /// </summary>
        public override string Value
        {
            // RawValue and each state key are compared as integers. Text that does not parse
            // counts as 0, so a state keyed "0" also matches an unparseable RawValue. No match
            // gives "-".
            get
            {
                int checkValue = 0;
                int.TryParse(RawValue, out checkValue);
                
                foreach (ParameterValueState element in ParameterStates)
                {
                    int key = 0;
                    int.TryParse(element.Key, out key);
                    
                    if (checkValue == key)
                        return element.Value;
                }
                
                return "-";
            }
        }

        /// <summary>
        /// True only when no other entry is enabled. This test's own flag is not checked, so an
        /// active test can still be switched off.
        /// </summary>
        public bool CanSwitchState()
        {
            if (CheckDependencyEnabled() == false)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Wird von der Oberfläche zum intitialen Setzen des Buttons aufgerufen.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            // Each value starts at 0 and stays 0 when the crawler text does not parse (or, for the
            // byte values, when it exceeds 255). The checks below treat 0 as off.
            uint haendischerBetrieb = 0;
            byte u_VentilatorEXTin = 0;
            byte u_VentilatorEXTout = 0;
            byte u_Lueftungsart = 0;
            byte u_ErhitzerPTC = 0;
            byte n_Bypassklappe = 0;
            byte n_VentilatorEVRplusSole = 0;
            byte n_VentilatorEVRplusLuft = 0;
            byte n_AlarmkontaktEVR = 0;
            byte n_VentilatorEVRplusLuftHeizungEnable = 0;
            byte n_Nachheizung = 0;
            
            // Every parameter id that WriteToDevice writes is read here, so a new read after a
            // write reflects the written state.
            uint.TryParse(crawler.RawValue(515, 0, false), out haendischerBetrieb);
            byte.TryParse(crawler.RawValue(517, 0, false), out u_VentilatorEXTin);
            byte.TryParse(crawler.RawValue(518, 0, false), out u_VentilatorEXTout);
            byte.TryParse(crawler.RawValue(508, 0, false), out u_Lueftungsart);
            byte.TryParse(crawler.RawValue(512, 0, false), out n_Bypassklappe);
            byte.TryParse(crawler.RawValue(528, 0, false), out n_VentilatorEVRplusSole);
            byte.TryParse(crawler.RawValue(527, 0, false), out n_VentilatorEVRplusLuft);
            byte.TryParse(crawler.RawValue(530, 0, false), out n_AlarmkontaktEVR);
            byte.TryParse(crawler.RawValue(531, 0, false), out u_ErhitzerPTC);
            byte.TryParse(crawler.RawValue(952, 0, false), out n_Nachheizung);
            byte.TryParse(crawler.RawValue(977, 0, false), out n_VentilatorEVRplusLuftHeizungEnable);
            
            // Every entry is recomputed, not only this test's own, so one read refreshes all the
            // flags that IsEnabled and CanSwitchState consult.
            for (int i = 0; i < ParameterDependency.Count; i++)
            {
                switch (ParameterDependency[i].Identifier)
                {
                    case "VentZuluft":
                        // Counts as on only for the exact combination that WriteToDevice sets: 517
                        // non-zero, 518 zero and 508 equal to 2.
                        if (u_VentilatorEXTin != 0 && u_VentilatorEXTout == 0 && u_Lueftungsart == 2)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "VentAbluft":
                        // The mirror of VentZuluft: 518 non-zero, 517 zero and 508 equal to 2.
                        if (u_VentilatorEXTout != 0 && u_VentilatorEXTin == 0 && u_Lueftungsart == 2)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "Bypass":
                        if (n_Bypassklappe != 0)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "PtcRegister":
                        if (u_ErhitzerPTC != 0)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "Alarmkontakt":
                        if (n_AlarmkontaktEVR != 0)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "SoleEwt":
                        if (n_VentilatorEVRplusSole != 0)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "Zone1":
                        // Zone1 and Zone2 share parameter 977 and are told apart by its value, 1
                        // or 2, so at most one of them reads as on; any other value leaves both
                        // off.
                        if (n_VentilatorEVRplusLuftHeizungEnable == 1)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "Zone2":
                        if (n_VentilatorEVRplusLuftHeizungEnable == 2)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "LuftEwt":
                        if (n_VentilatorEVRplusLuft != 0)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    case "Nachheizung":
                        if (n_Nachheizung != 0)
                            ParameterDependency[i].IsEnabled = true;
                        else
                            ParameterDependency[i].IsEnabled = false;
                        break;
                    // Identifiers without a case always read as off.
                    default:
                        ParameterDependency[i].IsEnabled = false;
                        break;
                }

                // For this test's own entry, IsEnabled is set through the setter, which raises the
                // change notification and writes the flag back into the entry. RawValue mirrors it
                // as "1" or "0", so Value can look it up in ParameterStates.
                if (ParameterDependency[i].Identifier == this.Identifier)
                {
                    if (ParameterDependency[i].IsEnabled == true)
                    {
                        this.IsEnabled = true;
                        this.RawValue = "1";
                    }
                    else
                    {
                        this.IsEnabled = false;
                        this.RawValue = "0";
                    }
                }
            }
        }



        /// <summary>
        /// Schaltet den Schalttest aktiv oder deaktiviert diesen und setzt die RawValue-Eigenschaft entsprechend.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            // The branch uses IsEnabled through its getter. When it reads true, the parameters are
            // written back to their off values; otherwise they get the values ReadFromDevice
            // recognises as on. While another entry is enabled the getter reads false, so the on
            // values are written in that case.
            switch (this.Identifier)
            {
                case "VentZuluft":
                    if (this.IsEnabled)
                    {
                        // Switching off writes 0 to 517, 518 and 508 alike.
                        dev.Parameters[517].WriteToDevice<byte>(0);
                        dev.Parameters[518].WriteToDevice<byte>(0);
                        dev.Parameters[508].WriteToDevice<byte>(0);
                    }
                    else
                    {
                        // 517 = 1, 518 = 0 and 508 = 2 is exactly the combination that
                        // ReadFromDevice reads as VentZuluft on.
                        dev.Parameters[517].WriteToDevice<byte>(1);
                        dev.Parameters[518].WriteToDevice<byte>(0);
                        dev.Parameters[508].WriteToDevice<byte>(2);
                    }
                    break;
                case "VentAbluft":
                    if (this.IsEnabled)
                    {
                        dev.Parameters[517].WriteToDevice<byte>(0);
                        dev.Parameters[518].WriteToDevice<byte>(0);
                        dev.Parameters[508].WriteToDevice<byte>(0);
                    }
                    else
                    {
                        // Same three parameters as VentZuluft, with the roles of 517 and 518
                        // swapped.
                        dev.Parameters[517].WriteToDevice<byte>(0);
                        dev.Parameters[518].WriteToDevice<byte>(1);
                        dev.Parameters[508].WriteToDevice<byte>(2);
                    }
                    break;
                case "Bypass":
                    // Single-parameter tests write 0 for off and 1 for on, which matches the
                    // non-zero check on read.
                    if (this.IsEnabled)
                        dev.Parameters[512].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[512].WriteToDevice<byte>(1);
                    break;
                case "PtcRegister":
                    if (this.IsEnabled)
                        dev.Parameters[531].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[531].WriteToDevice<byte>(1);
                    break;
                case "Alarmkontakt":
                    if (this.IsEnabled)
                        dev.Parameters[530].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[530].WriteToDevice<byte>(1);
                    break;
                case "SoleEwt":
                    if (this.IsEnabled)
                        dev.Parameters[528].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[528].WriteToDevice<byte>(1);
                    break;
                case "Zone1":
                    if (this.IsEnabled)
                        dev.Parameters[977].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[977].WriteToDevice<byte>(1);
                    break;
                // Zone2 writes 2 to the shared parameter 977 where Zone1 writes 1. Switching
                // either one off writes 0, which also clears the other.
                case "Zone2":
                    if (this.IsEnabled)
                        dev.Parameters[977].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[977].WriteToDevice<byte>(2);
                    break;
                case "LuftEwt":
                    if (this.IsEnabled)
                        dev.Parameters[527].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[527].WriteToDevice<byte>(1);
                    break;
                case "Nachheizung":
                    if (this.IsEnabled)
                        dev.Parameters[952].WriteToDevice<byte>(0);
                    else
                        dev.Parameters[952].WriteToDevice<byte>(1);
                    break;
                // An unknown identifier writes nothing, but IsEnabled is still flipped below.
                default: break;
            }
            
            // IsEnabled is read through the getter; the flip also flips this test's own entry, so
            // a second press before the next read switches back.
            if (IsEnabled)
                this.IsEnabled = false;
            else
                this.IsEnabled = true;
        }
    }
}
