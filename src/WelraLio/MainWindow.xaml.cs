/*
 * Runs the login window. Credentials that are typed in or loaded from settings go into Info and
 * are checked through Confluence.Auth. On success they may be saved to config, then the preloaded
 * work window is shown and this one is closed. On load, the updater may be started, and when
 * remembered settings are on the same login runs without user input while the window stays hidden.
 * Both paths fetch partner credentials only when Info lacks them.
 */
using System.Windows.Controls;
using System.Windows;
using WelraLio.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;

namespace WelraLio
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Built when this window is constructed, so the same instance is shown by either the
        /// manual or the automatic login path.
        /// </summary>
        private MainWorkWindow workWindow = new MainWorkWindow();

        public MainWindow()
        {
            InitializeComponent();
            
        }

        private void Enter_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while this handler runs and is re-enabled at the end, also
            // when the fields are blank or Auth fails.
            Enter.IsEnabled = false;
            // Whitespace-only input is ignored with no message, and the untrimmed text is what
            // gets stored in Info.
            if (LoginBox.Text.Trim() != "" && PassBox.Password.Trim() != "")
            {
                Models.Info.ConfluenceLogin = LoginBox.Text;
                Models.Info.ConfluencePass = PassBox.Password;
                string Result = Models.Confluence.Auth();
                // Only this exact result text counts as success; any other returned text is shown
                // to the user as the error message.
                if (Result == "Успех")
                {
                    string log = "";
                    string pass = "";
                    // When Remember is unchecked, the empty strings are written below, which
                    // overwrites any previously saved login and password.
                    if (Remember.IsChecked.Value)
                    {
                        log = Models.Info.ConfluenceLogin;                      
                        // The saved password is the output of Encrypt, called with the login as
                        // its first argument and the password as its second.
                        pass = Encryption.Encrypt(Models.Info.ConfluenceLogin, Models.Info.ConfluencePass);
                    }

                    Config.UpdateConfig("RemembedInputSettings", Remember.IsChecked.Value.ToString());
                    Config.UpdateConfig("ConfluenceLogin", log);
                    Config.UpdateConfig("ConfluencefPass", pass);

                    // Partner credentials are requested only if the login or the password is null
                    // or empty.
                    if(Info.PartnersLogin == null || Info.PartnersLogin == "" || Info.PartnersPass == null || Info.PartnersPass == "")
                    {
                        Models.Confluence.GetPass();
                    }

                    workWindow.Show();
                    this.Close();
                }
                else
                {
                    System.Windows.MessageBox.Show(Result, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            Enter.IsEnabled = true;
        }

        private void Ayth_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts the updater executable from the current working directory. Any exception
                // from starting it is caught and ignored, so the login logic below still runs.
                if (Info.AutoUpdate)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.WorkingDirectory = Directory.GetCurrentDirectory();
                    startInfo.FileName = "ProgramUpdater.exe";
                    Process.Start(startInfo);
                }
            }
            catch (Exception)
            {
            }


            if (Info.RemembedInputSettings)
            {
                // The window is hidden during automatic login and shown again only when that login
                // fails.
                this.Hide();
                Remember.IsChecked = Info.RemembedInputSettings;

                if (Info.ConfluenceLogin != null)
                    LoginBox.Text = Info.ConfluenceLogin;

                // Both values only need to be non-null, so an empty string still reaches Auth.
                if (Info.ConfluenceLogin != null && Info.ConfluencePass != null)
                {
                    PassBox.Password = Info.ConfluencePass;
                    string Result = Models.Confluence.Auth();
                    if (Result == "Успех")
                    {
                        if (Info.PartnersLogin == null || Info.PartnersLogin == "" || Info.PartnersPass == null || Info.PartnersPass == "")
                        {
                            Models.Confluence.GetPass();
                        }

                        workWindow.Show();
                        this.Close();
                        return;
                    }
                    else
                    {
                        this.Show();
                        System.Windows.MessageBox.Show(Result, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    this.Show();
                    System.Windows.MessageBox.Show("Ошибка: \"Не удалось корректно прочитать имя и/или пароль от confluence.company.example из config файла\"", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }

        /// <summary>
        /// Enter is enabled only when both fields are non-empty. The check runs when the pointer
        /// leaves the box rather than on text change, and without trimming.
        /// </summary>
        private void PassBox_MouseLeave(object sender, MouseEventArgs e)
        {
            if (PassBox.Password == "")
            {
                Enter.IsEnabled = false;
            } else if(LoginBox.Text != "")
                {
                    Enter.IsEnabled = true;
                }
        }

        /// <summary>
        /// Same rule as the password handler. If the login is non-empty but the password is empty,
        /// the button state is left unchanged.
        /// </summary>
        private void LoginBox_MouseLeave(object sender, MouseEventArgs e)
        {
            if (LoginBox.Text == "")
            {
                Enter.IsEnabled = false;
            }
            else if (PassBox.Password != "")
            {
                Enter.IsEnabled = true;
            }
        }
    }
}
