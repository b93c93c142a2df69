// Test-only stand-in for the two host calls of MainViewModel.cs that do not load on Linux: WPF's
// Application (Current with its Exit event) and Windows Forms' MessageBox (the text it was shown).
using System;

namespace System.Windows
{
    public delegate void ExitEventHandler(object sender, ExitEventArgs e);

    public class ExitEventArgs : EventArgs
    {
    }

    public class Application
    {
        public static Application Current { get; } = new Application();

        public event ExitEventHandler Exit;
    }
}

namespace System.Windows.Forms
{
    public enum MessageBoxButtons { OK }

    public enum MessageBoxIcon { Error }

    public static class MessageBox
    {
        // The last text shown.
        public static string LastText;

        public static void Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            LastText = text;
        }
    }
}
