/*
 * Starts the program by joining the command-line arguments with spaces, creating the main work
 * window, marking the run as an OS instance, reading the configuration from the joined arguments,
 * then showing the window.
 */
using System.Windows;
using WelraLio.Models;

namespace WelraLio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string args = string.Join(" ", e.Args);

            MainWorkWindow working = new MainWorkWindow();
            Info.IsOSInstance = true;
            Config.ReadConfig(args);
            working.Show();
        }
    }
}
