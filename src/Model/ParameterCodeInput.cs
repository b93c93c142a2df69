/*
 * Holds two switch flags, service mode and OEM mode, and raises a change notification whenever
 * either is set. Reading from and writing to the device do nothing and Value is always empty, so
 * the flags exist only in this object.
 */
using System;
using System.Windows;

using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ParameterCodeInput : EditableParameterBase
    {
        private bool _isServiceModeEnabled;
        private bool _isOemModeEnabled;

        public override void WriteToDevice(Device dev)
        {
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }

        public bool IsServiceModeEnabled
        {
            get
            {
                return _isServiceModeEnabled;
            }
            set
            {
                _isServiceModeEnabled = value;
                // The notification is raised on every set, even when the new value equals the old
                // one; the same holds for IsOemModeEnabled.
                OnPropertyChanged("IsServiceModeEnabled");
            }
        }

        public bool IsOemModeEnabled
        {
            get
            {
                return _isOemModeEnabled;
            }
            set
            {
                _isOemModeEnabled = value;
                OnPropertyChanged("IsOemModeEnabled");
            }
        }

        public override string Value
        {
            get
            {
                return "";
            }
        }
    }
}
