/*
 * A general result window with a data grid, a text box and a web view. Its single Update button
 * runs different actions depending on the title and caption set by whoever opened it. Depending on
 * the title, the button refreshes the connections grid, returns the selected client through
 * XML.SelectedClient, reinstalls licenses, reruns the test connection, reloads the monitor text,
 * or runs a Groovy script. Results come from WebInterface and BackOffice calls and from shared
 * static state in Info and XML.
 */
using WelraLio.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelraLio
{
    /// <summary>
    /// Interaction logic for CoonectionsWindows.xaml
    /// </summary>
    public partial class CoonectionsWindows : Window
    {
        public CoonectionsWindows()
        {
            InitializeComponent();
        }

        private void Update_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Title == "Информация о занятых лицензиях")
                {
                    // Unbinding and refreshing first makes the grid drop the old rows before
                    // Connections runs and the list is bound again.
                    InfoGrid.ItemsSource = null;
                    InfoGrid.Items.Refresh();
                    WebInterface.Connections();
                    InfoGrid.ItemsSource = Info.iikoServerInfo.ConnectionsInfo;
                    // Auto width makes each column re-measure for the new rows instead of keeping
                    // widths from the previous load.
                    foreach (DataGridColumn column in this.InfoGrid.Columns)
                    {
                        column.Width = DataGridLength.Auto;
                    }
                    InfoGrid.Items.Refresh();
                }
                else
                if (this.Title == "Список подключений")
                {
                    try
                    {
                        // Hands the chosen row to other code through the static
                        // XML.SelectedClient. A null selection stores null, and a row that fails
                        // the cast is ignored, leaving the previous value in place.
                        XML.SelectedClient = (ClientXML)InfoGrid.SelectedItem;
                    }
                    catch (Exception) { }

                    this.Close();
                }
                else
                if (this.Title == "Информация об установленных лицензиях")
                {
                    BackOffice.UpdateLicense();
                    WebInfo.NavigateToString(Info.iikoServerInfo.LicenseInfoText);
                }
                else
                if (this.Title == "iikoBiz Test Connetion")
                {
                    string InfoString;
                    // The caption holds the mode. "Обновить" runs the plain test, while the
                    // restart caption passes true.
                    if (Update.Content.ToString() == "Обновить")
                    {
                        InfoString = WebInterface.iikoBizTestConnection();
                    }
                    else
                    {
                        InfoString = WebInterface.iikoBizTestConnection(true);
                    }
                    

                    // The caption is reset after each call and switched back only if the new
                    // response still contains "Try start consumers". For example, after a
                    // successful restart it returns to "Обновить".
                    Update.Content = "Обновить";
                    if (InfoString.Contains("Try start consumers"))
                    {
                        Update.Content = "Перезагрузить слушателей";
                    }

                    WebInfo.Refresh();
                    WebInfo.NavigateToString(InfoString);
                    WebInfo.Refresh();
                }
                else
                if (this.Title == "Мониторинг сервера")
                {
                    InfoText.Text = "";
                    InfoText.Text = WebInterface.iikoMonitor();
                }
                else
                if (this.Title == "Groovy")
                {

                    // Two-stage button: the first click with a non-blank script runs it, swaps the
                    // text box for the web view and relabels the button "Закрыть", and the next
                    // click closes the window.
                    if (Update.Content.ToString() == "Закрыть")
                    {
                        this.Close();
                    }
                    else if (InfoText.Text.Trim() != "")
                    {
                        string InfoString = WebInterface.Groovy(InfoText.Text);

                        InfoText.Visibility = Visibility.Hidden;
                        WebInfo.Visibility = Visibility.Visible;
                        Update.Content = "Закрыть";
                        WebInfo.NavigateToString(InfoString);
                    }
                    else
                    {
                        MessageBox.Show("Поле запроса не может быть пустым.", "Groovy", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(Newtonsoft.Json.JsonConvert.SerializeObject(ex));
            }
        }

        private void InfoGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Если загружается окно подключений - меняем ширину под таблицу и стравнимвае, т.к. в по умолчанию ширина маленькая
            if (this.Title == "Информация о занятых лицензиях")
            {
                // Reassigns the application's MainWindow to this window and widens it to the
                // grid's width plus 50. For example, a grid 900 wide gives a window 950 wide.
                Application.Current.MainWindow = this;
                Application.Current.MainWindow.Width = InfoGrid.ActualWidth + 50;
                
            }

        }

        private void InfoText_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        private void WebInfo_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
    }
}
