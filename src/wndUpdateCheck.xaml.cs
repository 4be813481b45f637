using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Windows;

namespace ShutItDown
{
    public partial class wndUpdateCheck : Window
    {
        public wndUpdateCheck()
        {
            InitializeComponent();

            CheckVersion();
        }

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
                    txtMessage.Text = "Version " + newVersion + " is available.";
                    btnDownload.Visibility = Visibility.Visible;
                }
                else
                {
                    txtMessage.Text = "This is the newest version.";
                }
            }
            catch (Exception)
            {
                txtMessage.Text = "The newest version could not be read from the update address.";
            }
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.shutitdown.example/");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
