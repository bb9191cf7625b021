/*
 * On load, the window either hands over to the sign-in window or runs the partner login and reads
 * the saved clients. Connect fills the shared Info.iikoServerInfo from the form, queries the
 * server off the UI thread, and saves the server into the XML client list. The list, license,
 * server and Groovy buttons open dialog windows that are set up here; the last three stay disabled
 * until a connection succeeds. signedIn decides whether closing this window ends the application.
 */
using WelraLio.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace WelraLio
{
    /// <summary>
    /// Interaction logic for MainWorkWindow.xaml
    /// </summary>
    public partial class MainWorkWindow : Window
    {
        //Окно открыто после входа в домен (не переход на окно входа)
        private bool signedIn = false;

        public MainWorkWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Без авторизации в домене - окно входа, оно само откроет рабочее окно
                if (Info.IsOSInstance && !Confluence.isAthorized)
                {
                    // signedIn stays false on this path, so closing this window does not shut the
                    // application down while MainWindow is open.
                    new MainWindow().Show();
                    this.Close();
                    return;
                }

                signedIn = true;
                AuthWindow authWindow = new AuthWindow();
                authWindow.Title = "Авторизация на partners.iiko.ru";
                // ShowDialog blocks until the login dialog closes, so log cleanup, program info
                // and the client list load all wait for it.
                authWindow.ShowDialog();

                Logger.DeletOldLogs();
                ProgramInstance.SendProgramInfo();
                XML.Read();
            }
            catch (Exception ex)
            {
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        private async void Connect_Click(object sender, RoutedEventArgs e)
        {
            if (ServerBox.Text.Trim() == "" || LoginBox.Text.Trim() == "" || PassBox.Password == "")
            {
                MessageBox.Show("Заполните адрес сервера, логин и пароль.", "Подключение", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                ConnectButton.IsEnabled = false;
                ServerInfo.Text = "Подключение...";
                // The shared info object is replaced before the background call, because
                // BackOffice reads the address and credentials from Info.iikoServerInfo.
                Info.iikoServerInfo = new IikoServerInfo { ServerAddress = ServerBox.Text.Trim(), iikoLogin = LoginBox.Text.Trim(), iikoPass = PassBox.Password };
                // Task.Run keeps the window responsive during the network calls; after the await
                // the code continues on the UI thread, so the controls below can be updated.
                string result = await Task.Run(() => BackOffice.GetServerInfo());
                bool connected = result == "Успех";
                if (connected)
                {
                    // Clients are matched by the exact trimmed address text; a match is updated in
                    // place, otherwise a new entry is added, and the list is saved either way.
                    ClientXML client = XML.ClientsList.FirstOrDefault(x => x.ServerAddress == Info.iikoServerInfo.ServerAddress);
                    if (client != null)
                    {
                        XML.ConvertToClientXML(client, Info.iikoServerInfo);
                    }
                    else
                    {
                        XML.ClientsList.Add(XML.ConvertToClientXML(Info.iikoServerInfo));
                    }
                    XML.Write();
                    result = $"{Info.iikoServerInfo.DepartmentName}: {Info.iikoServerInfo.Edition} {Info.iikoServerInfo.Version}";
                }

                // On failure the error text is shown and the three server buttons are disabled.
                ServerInfo.Text = result;
                LicenseButton.IsEnabled = connected;
                ServerButton.IsEnabled = connected;
                GroovyButton.IsEnabled = connected;
            }
            catch (Exception ex)
            {
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
            // Runs after success and after a caught exception, so the button is always re-enabled.
            ConnectButton.IsEnabled = true;
        }

        private void ListButton_Click(object sender, RoutedEventArgs e)
        {
            CoonectionsWindows f1 = new CoonectionsWindows();
            f1.InfoText.Visibility = Visibility.Hidden;
            f1.WebInfo.Visibility = Visibility.Hidden;
            f1.InfoGrid.ItemsSource = XML.ClientsList;
            f1.Title = "Список подключений";
            f1.Update.Content = "Выбрать";
            f1.Height = 460;
            f1.Width = 900;

            // Clearing the selection first means only a choice made in this dialog fills the form.
            XML.SelectedClient = null;
            f1.ShowDialog();
            if (XML.SelectedClient != null)
            {
                ServerBox.Text = XML.SelectedClient.ServerAddress;
                LoginBox.Text = XML.SelectedClient.iikoLogin;
                PassBox.Password = XML.SelectedClient.iikoPass ?? "";
            }
        }

        //Лицензия и Инф о сервере: заголовок окна - текст кнопки
        private void Buttons_Click(object sender, RoutedEventArgs e)
        {
            ButtonsWondow f1 = new ButtonsWondow();
            // The caption decides the layout: "Лицензия" gets two license buttons, and any other
            // caption gets the three server checks.
            f1.Title = ((Button)sender).Content.ToString();
            if (f1.Title == "Лицензия")
            {
                f1.Button1.Content = "Занятые лицензии";
                f1.Button2.Content = "Установленные лицензии";
                f1.Button3.Visibility = Visibility.Collapsed;
            }
            else
            {
                f1.Button1.Content = "Мониторинг";
                f1.Button2.Content = "iikoBiz";
                f1.Button3.Content = "iikoTransport";
            }
            f1.Width = 300;
            f1.SizeToContent = SizeToContent.Height;
            f1.ShowDialog();
        }

        private void Groovy_Click(object sender, RoutedEventArgs e)
        {
            CoonectionsWindows f1 = new CoonectionsWindows();
            f1.InfoGrid.Visibility = Visibility.Hidden;
            f1.WebInfo.Visibility = Visibility.Hidden;
            // The text box becomes a multi-line script editor, with the grid and the web view
            // hidden.
            f1.InfoText.AcceptsReturn = true;
            f1.InfoText.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            f1.Title = "Groovy";
            f1.Update.Content = "Выполнить";
            f1.Height = 600;
            f1.Width = 800;
            f1.ShowDialog();
        }

        //Рабочее окно закрыто после входа - программа завершается
        private void Window_Closed(object sender, EventArgs e)
        {
            // Only a window opened after sign-in ends the application; the redirect path in
            // Window_Loaded closes it with signedIn still false.
            if (signedIn)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
