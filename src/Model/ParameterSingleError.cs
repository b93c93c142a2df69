/*
 * Shows one device error entry. ReadFromDevice reads an error id, a sub id and a date-time array
 * through the crawler, then stores them in RawValue as one text "id|sub|date|time" on the UI
 * thread. Value looks up the id pair in ErrorList to produce the error text and set IsConfirmable.
 * ActualErrorDT joins the date and time fields for display. WriteToDevice writes a fixed value to
 * one device parameter, independent of the stored error.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using HERMES.Interface;
using HERMES.Parametereditor;

namespace KLboxInbetriebnahme.Model
{
    [Serializable]
    public class ParameterSingleError : EditableParameterBase
    {

        public List<ErrorDefinition> ErrorList { get; set; }

        public ushort ErrorParaId { get; set; }

        public ushort ErrorSubId { get; set; }

        public ushort ErrorDT { get; set; }

        public string UnknownErrorString { get; set; }

        public override string Value
        {
            get
            {
                // Read Value before relying on IsConfirmable, since this getter is what updates
                // that flag. At least two fields are expected, and a field that does not parse
                // counts as 0.
                string[] ids = RawValue.Split('|');
                if (ids != null)
                {
                    ushort errorId = 0;
                    ushort.TryParse(ids[0], out errorId);
                    ushort errorSubId = 0;
                    ushort.TryParse(ids[1], out errorSubId);
                    foreach (ErrorDefinition err in ErrorList)
                    {
                        // The first entry matching both ids wins.
                        if (err.ErrorId == errorId && err.ErrorSubId == errorSubId)
                        {
                            IsConfirmable = err.IsConfirmable;
                            return err.ErrorText;
                        }
                    }
                }
                // An id pair that is not listed gives the unknown-error text and is never
                // confirmable.
                IsConfirmable = false;
                return UnknownErrorString;
            }
        }

        public bool IsConfirmable { get; set; }

        public string ActualErrorDT
        {
            get
            {
                string returnValue = "";
                string[] value = RawValue.Split('|');
                // Fields 2 and 3 are needed here, and ReadFromDevice always produces four fields,
                // even for the empty placeholder.
                returnValue = value[2];
                returnValue += "       ";
                returnValue += value[3];
                return returnValue;
            }
        }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            ushort errorid = 0;
            ushort errorSubId = 0;
            ushort[] errorDT;

            // Placeholder for a missing date. It still contains one '|', so RawValue keeps four
            // fields.
            string tmpDtTitle = " | ";

            // Each part is read only if the device has that parameter; a missing one leaves its id
            // at 0. SubId is passed along as the second argument.
            if (dev.ParameterExists(ErrorParaId))
                errorid = crawler.ReadFromDevice<ushort>(ErrorParaId, SubId);

            if (dev.ParameterExists(ErrorSubId))
                errorSubId = crawler.ReadFromDevice<ushort>(ErrorSubId, SubId);

            if (dev.ParameterExists(ErrorDT))
            {
                errorDT = crawler.ReadFromDevice<ushort>(ErrorDT);

                if (errorDT != null)
                {
                    //Jahr 2000, Monat 0 oder Tag 0 -> leer
                    if (errorDT[0] == 2000 || errorDT[1] == 0 || errorDT[2] == 0)
                    {
                        tmpDtTitle = " | ";
                    }
                    else
                    {
                        // The text takes the form day.month.year|hour:minute with zero-padded
                        // fields; for example, hour 9 and minute 5 give "09:05".
                        tmpDtTitle = string.Format("{0:00.}", errorDT[2]);
                        tmpDtTitle += ".";
                        tmpDtTitle += string.Format("{0:00.}", errorDT[1]);
                        tmpDtTitle += ".";
                        tmpDtTitle += string.Format("{0:0000.}", errorDT[0]);
                        tmpDtTitle += "|";
                        tmpDtTitle += string.Format("{0:00.}", errorDT[3]);
                        tmpDtTitle += ":";
                        tmpDtTitle += string.Format("{0:00.}", errorDT[4]);

                    }
                }
            }


            // The result always has the form id|sub|date|time, so Value and ActualErrorDT can
            // index fields 0 to 3.
            WriteToRawValue(errorid.ToString() + "|" + errorSubId.ToString() + "|" + tmpDtTitle);
        }

        public override void WriteToDevice(Device dev)
        {
            if (dev != null)
            {
                // Writes "1" to parameter 313 whatever error is shown; with a null device nothing
                // is written.
                dev.WriteToDevice(313, 0, "1");
            }
        }

        /// <summary>
        /// Dient zur Interaktion mit der Oberfläche (für Confirm)
        /// </summary>
        private void WriteToRawValue(string val)
        {
            // Outside a running WPF application nothing is stored. Invoke runs the assignment on
            // the UI thread and blocks until it finishes; any exception is swallowed, leaving the
            // old RawValue in place.
            if (Application.Current != null)
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() => RawValue = val);
                }
                catch
                {
                }

            }
        }
    }
}
