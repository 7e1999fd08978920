using System.Windows;

namespace Braralio
{
    /// <summary>
    /// The application.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Sets the window shown at startup.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent()
        {
            StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }

        /// <summary>
        /// Our own entry point into the code.
        /// </summary>
        [System.STAThread]
        [System.Diagnostics.DebuggerNonUserCode]
        public static void Main()
        {
            App app = new App();
            // StartupUri must be set before Run so that the main window opens.
            app.InitializeComponent();
            app.Run();
        }
    }
}
