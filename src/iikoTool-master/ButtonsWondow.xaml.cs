/*
 * A small menu window whose buttons act according to its title, "Лицензия" or "Инф о сервере".
 * Each button gets data through WebInterface or Info and builds a fresh CoonectionsWindows. It
 * hides two of that window's three views (grid, text, web page), sets the size, title and Update
 * caption, and opens it modally. CoonectionsWindows.Update_Click later dispatches on that same
 * title and caption text, so the strings set here must match those checked there. Exceptions are
 * logged as serialized JSON.
 */
using WelraLio.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelraLio
{
    /// <summary>
    /// Interaction logic for ButtonsWondow.xaml
    /// </summary>
    public partial class ButtonsWondow : Window
    {
        /// <summary>
        /// Static, so a single MainWorkWindow is created when this type is first initialized and is
        /// shared by every ButtonsWondow.
        /// </summary>
        public static MainWorkWindow MainWorkWindow = new MainWorkWindow();

        public ButtonsWondow()
        {
            InitializeComponent();
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Title == "Лицензия")
                {
                    // Runs before the grid is bound to Info.iikoServerInfo.ConnectionsInfo.
                    // Update_Click repeats the same call-then-bind order when refreshing.
                    WebInterface.Connections();

                    CoonectionsWindows f1 = new CoonectionsWindows();
                    f1.InfoText.Visibility = Visibility.Hidden;
                    f1.WebInfo.Visibility = Visibility.Hidden;
                    f1.InfoGrid.ItemsSource = Info.iikoServerInfo.ConnectionsInfo;

                    // Update_Click and InfoGrid_SizeChanged both compare against this exact title,
                    // so changing it disables refresh and auto-width.
                    f1.Title = "Информация о занятых лицензиях";
                    f1.ShowDialog();
                }

                // A separate if rather than else-if, but the two titles are different strings, so
                // at most one branch runs per click.
                if (this.Title == "Инф о сервере")
                {
                    CoonectionsWindows f1 = new CoonectionsWindows();
                    string InfoString = WebInterface.iikoMonitor();
                    f1.InfoGrid.Visibility = Visibility.Hidden;
                    f1.WebInfo.Visibility = Visibility.Hidden;

                    f1.InfoText.Text = InfoString;
                    f1.InfoText.Width = 950;
                    f1.InfoText.Height = 580;
                    f1.Height = 760;
                    f1.Width = 1000;

                    // With this title, the Update button reloads the monitor text in place.
                    f1.Title = "Мониторинг сервера";
                    f1.Update.Content = "Обновить";
                    f1.ShowDialog();
                }
            }


            catch (Exception ex)
            {
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Title == "Лицензия")
                {
                    // A null UID means the main server request has not finished yet, so the user
                    // is told to wait instead of being shown an empty page.
                    if (Info.iikoServerInfo.UID == null)
                    {
                        MessageBox.Show("Дождитесь обработки основного запроса на получение инф с севрера!", "Получение инф об установленных лицензях", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        CoonectionsWindows f1 = new CoonectionsWindows();
                        f1.InfoGrid.Visibility = Visibility.Hidden;
                        f1.InfoText.Visibility = Visibility.Hidden;

                        f1.WebInfo.NavigateToString(Info.iikoServerInfo.LicenseInfoText);
                        f1.Height = 760;
                        f1.Width = 1050;

                        f1.Title = "Информация об установленных лицензиях";
                        // For this title, Update_Click calls BackOffice.UpdateLicense and then
                        // re-renders LicenseInfoText.
                        f1.Update.Content = "Установить (подтянуть лицензии с портала)";
                        f1.ShowDialog();
                    }
                }

                if (this.Title == "Инф о сервере")
                {
                    CoonectionsWindows f1 = new CoonectionsWindows();
                    string InfoString = WebInterface.iikoBizTestConnection();
                    f1.InfoGrid.Visibility = Visibility.Hidden;
                    f1.InfoText.Visibility = Visibility.Hidden;
                    f1.Title = "iikoBiz Test Connetion";
                    f1.Update.Content = "Обновить";
                    // When the response contains "Try start consumers", the caption changes.
                    // Update_Click treats any caption other than "Обновить" as a request to call
                    // iikoBizTestConnection(true).
                    if (InfoString.Contains("Try start consumers"))
                    {
                        f1.Update.Content = "Перезагрузить слушателей";
                    }

                    f1.WebInfo.NavigateToString(InfoString);
                    f1.Height = 760;
                    f1.ShowDialog();
                }
            }

            catch (Exception ex)
            {
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Title == "Инф о сервере")
                {
                    CoonectionsWindows f1 = new CoonectionsWindows();
                    string InfoString = WebInterface.iikoTransportTestConnection();
                    f1.InfoGrid.Visibility = Visibility.Hidden;
                    f1.InfoText.Visibility = Visibility.Hidden;
                    f1.Title = "iiko Transport Test Connetion";

                    f1.Update.Content = "Обновить";
                    f1.Update.IsEnabled = true;
                    f1.WebInfo.NavigateToString(InfoString);
                    // Only the height is set, so the width stays at the CoonectionsWindows
                    // default.
                    f1.Height = 460;
                    f1.ShowDialog();
                }
            }

            catch (Exception ex)
            {
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
    }
}
