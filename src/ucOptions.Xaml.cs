/*
 * Options panel that shows the entry assembly's version and lists the translation files found in a
 * Languages folder beside the executable. It picks one of them as the default. Changing the
 * selection points a shared XmlDataProvider resource at the chosen file and refreshes the timer
 * panel's status text. The panel also opens an update-check dialog and a donation page. It checks
 * a licence key against a URL taken from settings and shows a translated result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Data;

namespace ShutItDown
{
    public partial class ucOptions : UserControl
    {
        private MainWindow mainWindow;

        private string fallbackXmlPath;
        private int fallbackXmlIndex;
        private string defaultXmlPath;   // standard, bzw vom System gewählte Kultur
        private int defaultXmlIndex;

        public ucOptions()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            string currentVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            txtCurrentVersion.Text = currentVersion;

            FindLanguages();
        }

        private void FindLanguages()
        {
            try
            {
                comboLanguage.Items.Clear();
            }
            catch (Exception)
            { }

            // LCID of the user's UI culture, compared with each file's root LCID to choose the
            // default.
            int iLcid = CultureInfo.CurrentUICulture.LCID;

            // Application base start directory 
            string sPath = AppDomain.CurrentDomain.BaseDirectory;
            sPath += @"Languages\";

            DirectoryInfo di = new DirectoryInfo(sPath);
            if (!di.Exists) { return; }

            int index = 0;

            // Each file's root element needs a decimal LCID attribute. The display name of that
            // culture is shown, and the full path is kept in Tag for SelectLanguage.
            FileInfo[] files = di.GetFiles("*.xml");
            foreach (FileInfo file in files)
            {
                string sFilePath = sPath + file.Name;

                XmlDocument xmlFile = new XmlDocument();

                xmlFile.Load(sFilePath);

                var xmlRoot = xmlFile.DocumentElement;

                var rootAttribute = xmlRoot.SelectSingleNode("@LCID");
                string rootValue = rootAttribute.Value;
                int textLcid = Convert.ToInt32(rootValue, 10);
                CultureInfo textCulture = new CultureInfo(textLcid);
                string displayName = textCulture.DisplayName;

                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Content = displayName;
                newItem.Tag = sFilePath;
                comboLanguage.Items.Add(newItem);


                // en-US sets the default only if nothing has set it yet, while a UI-culture match
                // overrides it in any file order. E.g. with UI culture 1031, en-US at index 0 and
                // German at index 1, index 1 is selected; if neither is present, index 0 stays
                // selected.
                if (textLcid == 1033 && defaultXmlPath == null) // en-us
                {
                    // Fallback
                    defaultXmlPath = sFilePath;
                    defaultXmlIndex = index;

                }

                if (textLcid == iLcid)
                {
                    defaultXmlPath = sFilePath;
                    defaultXmlIndex = index;
                }

                index++;
            }

            comboLanguage.SelectedIndex = defaultXmlIndex;

        }

        private void SelectLanguage(string filepath)
        {
            // Pointing the shared provider at a new source makes bindings against it read the new
            // file. The path is absolute because it starts from the base directory.
            XmlDataProvider dataSource = (XmlDataProvider)this.FindResource("TranslationDataSource");
            dataSource.Source = new Uri(filepath, UriKind.Absolute);
        }

        private void comboLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When there is no selected item or Tag, an exception is thrown and swallowed, but the
            // status text is refreshed either way.
            try
            {
                string selectedLanguage = (string)(((ComboBoxItem)comboLanguage.SelectedItem).Tag);
                SelectLanguage(selectedLanguage);
            }
            catch (Exception)
            {}

            mainWindow.cntTimerPanel.SetStatusText();
        }


        private void btnUpdateCheck_Click(object sender, RoutedEventArgs e)
        {
            wndUpdateCheck wndNewVersion = new wndUpdateCheck();
            wndNewVersion.ShowDialog();
        }

        private void btnDonate_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.shutitdown.example/donate.php");
        }

        private async void btnKeyCheck_Click(object sender, RoutedEventArgs e)
        {
            // A key that is empty or only whitespace is rejected without contacting the server.
            string sKey = txtKey.Text.Trim();
            if (sKey.Length == 0)
            {
                MessageBox.Show(mainWindow.GetTranslation("KeyEmpty"), "ShutItDown");
                return;
            }

            // only the maker's key check decides: it answers "valid" for a valid key
            string sMessage;
            try
            {
                WebClient webClient = new WebClient();
                // The key is URL-escaped and appended to the check URL from settings, and awaiting
                // keeps the UI responsive. Only a trimmed answer of exactly "valid"
                // (case-sensitive) counts as valid, and any exception produces the failure
                // message.
                string sAnswer = await webClient.DownloadStringTaskAsync(Properties.Settings.Default.KeyCheckUrl + Uri.EscapeDataString(sKey));

                if (sAnswer.Trim() == "valid")
                    sMessage = mainWindow.GetTranslation("KeyValid");
                else
                    sMessage = mainWindow.GetTranslation("KeyInvalid");
            }
            catch (Exception)
            {
                sMessage = mainWindow.GetTranslation("KeyCheckFailed");
            }

            MessageBox.Show(sMessage, "ShutItDown");
        }
    }
}
