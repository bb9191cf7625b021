/*
 * One login dialog that serves two services, chosen by the exact window title: the OS domain
 * (Confluence.Auth) and the partners portal (Partners.Auth). On load, if the remember flag in Info
 * is set, the window hides itself and tries the stored login and password, closing on success and
 * reappearing on failure. On Enter the typed values go into Info, the matching Auth call runs, and
 * a success result saves the remember flag, the login and an encrypted password to the config
 * before closing. The mouse-leave handlers switch the Enter button on and off, and all exceptions
 * are logged as serialized JSON.
 */
using WelraLio.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace WelraLio
{
    /// <summary>
    /// Interaction logic for AuthWindow.xaml
    /// </summary>
    public partial class AuthWindow : Window
    {
        public AuthWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disables Enter for the length of the attempt. Nothing happens unless both fields are
        /// non-blank after trimming, but the button is still re-enabled afterwards.
        /// </summary>
        private void Enter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Enter.IsEnabled = false;
                if (LoginBox.Text.Trim() != "" && PassBox.Password.Trim() != "")
                {
                    string ok = "";

                    // The title selects the service, so a title matching neither case makes the
                    // click do nothing.
                    switch (this.Title)
                    {
                        case "Авторизация в домене OS":
                            {
                                // Auth takes no arguments, so the typed values are put into Info
                                // before the call.
                                Info.ConfluenceLogin = LoginBox.Text;
                                Info.ConfluencePass = PassBox.Password;
                                ok = Confluence.Auth();

                                // Success is the exact string "Успех". Any other returned string
                                // is treated as the error text and is both shown and logged.
                                if (ok == "Успех")
                                {
                                    // Both default to empty. With Remember unchecked, the saved
                                    // login is overwritten with "" and the stored password key is
                                    // left untouched.
                                    string login = "";
                                    string pass = "";
                                    if (Remember.IsChecked.Value)
                                    {
                                        login = Info.ConfluenceLogin;
                                        // Only the encrypted form is written to the config.
                                        // Encrypt receives the login alongside the password.
                                        pass = Encryption.Encrypt(Info.ConfluenceLogin, Info.ConfluencePass);
                                        Config.UpdateConfig("ConfluencefPass", pass);
                                    }

                                    // The remember flag is saved whether it is checked or not, so
                                    // unchecking it turns off auto-login on the next load.
                                    Config.UpdateConfig("RemembedInputSettings", Remember.IsChecked.Value.ToString());
                                    Config.UpdateConfig("ConfluenceLogin", login);

                                    Close();
                                }
                                else
                                {
                                    MessageBox.Show(ok, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    Logger.Warning(ok);
                                }
                                break;
                            }
                        case "Авторизация на partners.iiko.ru":
                            {
                                Info.PartnersLogin = LoginBox.Text;
                                Info.PartnersPass = PassBox.Password;
                                ok = Partners.Auth();

                                if (ok == "Успех")
                                {
                                    string login = "";
                                    string pass = "";
                                    if (Remember.IsChecked.Value)
                                    {
                                        login = Info.PartnersLogin;
                                        // Unlike the OS-domain password, this one gets the
                                        // "**%%$$" prefix in front of the encrypted text, and that
                                        // exact form is what is saved.
                                        pass = "**%%$$" + Encryption.Encrypt(Info.PartnersLogin, Info.PartnersPass);
                                        Config.UpdateConfig("PartnersPass", pass);
                                    }

                                    Config.UpdateConfig("RemembedInputSettings", Remember.IsChecked.Value.ToString());
                                    Config.UpdateConfig("PartnersLogin", login);

                                    Close();
                                }
                                else
                                {
                                    // The failure text asks the user to check PageNumber and to
                                    // set PartnersLogin and PartnersPass in the config. The same
                                    // text is logged.
                                    MessageBox.Show(ok + "\nПроверьте config файл:\n 1. Верно ли указан \"PageNumber\"\n 2. Попробуйте задать \"PartnersLogin\" и \"PartnersPass\" ", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    Logger.Warning(ok + "\nПроверьте config файл:\n 1. Верно ли указан \"PageNumber\"\n 2. Попробуйте задать \"PartnersLogin\" и \"PartnersPass\"");
                                }
                                break;
                            }
                    }
                }
                Enter.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // The whole exception is serialized with Newtonsoft to JSON and logged as an error
                // instead of being rethrown.
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        /// <summary>
        /// Tries a silent login with values already in Info when the remember flag is set. If the
        /// flag is off, the window simply stays open for manual input.
        /// </summary>
        private void Ayth_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (this.Title)
                {
                    case "Авторизация в домене OS":
                        {
                            if (Info.RemembedInputSettings)
                            {
                                // Hidden during the silent attempt, so the window only appears if
                                // that attempt fails or the stored values are missing.
                                this.Hide();
                                Remember.IsChecked = Info.RemembedInputSettings;
                                if (Info.ConfluenceLogin != null)
                                {
                                    LoginBox.Text = Info.ConfluenceLogin;
                                }

                                // Both login and password must be present. With either one null,
                                // the window is shown and a warning about reading the config is
                                // logged.
                                if (Info.ConfluenceLogin != null && Info.ConfluencePass != null)
                                {
                                    // Filling the box mirrors the stored value into the form. Auth
                                    // itself is again called with no arguments.
                                    PassBox.Password = Info.ConfluencePass;
                                    string ok = Confluence.Auth();
                                    if (ok == "Успех")
                                    {
                                        // A successful silent login closes the dialog without the
                                        // user ever seeing it.
                                        Close();
                                    }
                                    else
                                    {
                                        this.Show();
                                        Logger.Warning(ok);
                                    }
                                }
                                else
                                {
                                    this.Show();
                                    Logger.Warning("Ошибка: \"Не удалось корректно прочитать имя и/или пароль от confluence.corp.example из config файла\"");
                                }
                            }
                            break;
                        }
                    case "Авторизация на partners.iiko.ru":
                        {
                            if (Info.RemembedInputSettings)
                            {
                                this.Hide();
                                Remember.IsChecked = Info.RemembedInputSettings;
                                if (Info.PartnersLogin != null)
                                {
                                    LoginBox.Text = Info.PartnersLogin;
                                }

                                // Same flow as the OS-domain case, but here the warning is logged
                                // before the window is shown again.
                                if (Info.PartnersLogin != null && Info.PartnersPass != null)
                                {
                                    PassBox.Password = Info.PartnersPass;
                                    string ok = Partners.Auth();
                                    if (ok == "Успех")
                                    {
                                        Close();
                                    }
                                    else
                                    {
                                        Logger.Warning(ok + "\nПроверьте config файл:\n Попробуйте задать \"PartnersLogin\" и \"PartnersPass\"");
                                        this.Show();
                                    }
                                }
                                else
                                {
                                    this.Show();
                                    Logger.Warning("Ошибка: \"Не удалось корректно прочитать имя и/или пароль от partners.iiko.ru из config файла\"");
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        /// <summary>
        /// Enables Enter only when both fields are non-empty. Unlike Enter_Click, no trimming is
        /// done, so a password of "  " enables the button while the click then does nothing.
        /// </summary>
        private void PassBox_MouseLeave(object sender, MouseEventArgs e)
        {
            if (PassBox.Password == "")
            {
                Enter.IsEnabled = false;
            }
            else if (LoginBox.Text != "")
            {
                Enter.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mirror of the password handler: an empty login disables Enter, and a non-empty login
        /// enables it only when a password is also present.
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
