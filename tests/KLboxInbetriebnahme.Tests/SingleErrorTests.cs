using System;
using System.Collections.Generic;

using KLboxInbetriebnahme.Generic;
using KLboxInbetriebnahme.Model;
using Xunit;

namespace KLboxInbetriebnahme.Tests
{
    public class SingleErrorTests
    {
        // ReadFromDevice needs WPF's Application: RawValue is set in the form it builds.
        [Fact]
        public void SingleError_ShowsTextAndDate()
        {
            ParameterSingleError error = new ParameterSingleError();
            error.UnknownErrorString = "Unbekannter Fehler";
            error.ErrorList = new List<ErrorDefinition>()
            {
                new ErrorDefinition() { ErrorId = 5, ErrorSubId = 0, ErrorText = "Filter wechseln", IsConfirmable = true },
                new ErrorDefinition() { ErrorId = 5, ErrorSubId = 1, ErrorText = "Fühler defekt", IsConfirmable = false }
            };

            // Id and sub id together pick the text.
            error.RawValue = "5|1| | ";
            Assert.Equal("Fühler defekt", error.Value);
            Assert.False(error.IsConfirmable);

            error.RawValue = "5|0|03.04.2024|12:30";
            Assert.Equal("Filter wechseln", error.Value);
            Assert.True(error.IsConfirmable);
            Assert.Equal("03.04.2024       12:30", error.ActualErrorDT);

            // An unknown error is not confirmable, also after a confirmable one.
            error.RawValue = "9|0| | ";
            Assert.Equal("Unbekannter Fehler", error.Value);
            Assert.False(error.IsConfirmable);
        }
    }
}
