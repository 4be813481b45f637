/*
 * Compares the newest version published at the configured update address with the running
 * assembly's version and shows a translated message, plus a download button when a newer one
 * exists. The check starts in the constructor, so it runs while the dialog is open.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Windows;

namespace ShutItDown
{
    public partial class wndUpdateCheck : Window
    {
        private MainWindow mainWindow;

        public wndUpdateCheck()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            CheckVersion();
        }

        /// <summary>
        /// Being async void, it returns to the constructor at the first await, so the window can
        /// show while the download is pending; any failure, including an unparsable reply, shows
        /// the failure text.
        /// </summary>
        private async void CheckVersion()
        {
            // the update address answers with the newest version as text, e.g. "1.2.0.0"
            try
            {
                WebClient webClient = new WebClient();
                string sNewVersion = await webClient.DownloadStringTaskAsync(Properties.Settings.Default.UpdateUrl);

                Version newVersion = new Version(sNewVersion.Trim());
                Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

                if (newVersion > currentVersion)
                {
                    txtMessage.Text = String.Format(mainWindow.GetTranslation("UpdateAvailable"), newVersion);
                    btnDownload.Visibility = Visibility.Visible;
                }
                else
                {
                    txtMessage.Text = mainWindow.GetTranslation("UpdateNewest");
                }
            }
            catch (Exception)
            {
                txtMessage.Text = mainWindow.GetTranslation("UpdateFailed");
            }
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.shutitdown.example/");
        }
    }
}
