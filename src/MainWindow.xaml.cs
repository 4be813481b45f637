/*
 * Ties the option check boxes to the saved settings: the constructor loads the stored values into
 * them, the boxes hold them while the program runs, and closing the window writes them back and
 * saves. Minimizing may swap the window for a tray icon that restores it on click. The other
 * windows call it for translated texts and for keeping time text boxes to digits, to a range and
 * to two-digit form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace ShutItDown
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shown only while the window is hidden in the tray; it is disposed in Window_Closed.
        /// </summary>
        private System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();

        public MainWindow()
        {
            InitializeComponent();

            cntOptions.checkMinimizeToTray.IsChecked = Properties.Settings.Default.MinimizeToTray;
            cntOptions.checkShowWarning.IsChecked = Properties.Settings.Default.ShowWarning;
            cntOptions.checkAutoUpdate.IsChecked = Properties.Settings.Default.AutoUpdate;

            notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            notifyIcon.Text = Title;
            notifyIcon.Click += notifyIcon_Click;
        }

        // ------------------------------------------------------------------------------

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (cntOptions.checkAutoUpdate.IsChecked == true)
            {
                // ShowDialog blocks the main window until the update window is closed.
                wndUpdateCheck wndNewVersion = new wndUpdateCheck();
                wndNewVersion.ShowDialog();
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Without the option ticked, minimizing behaves as usual and no tray icon appears.
            if (WindowState == WindowState.Minimized && cntOptions.checkMinimizeToTray.IsChecked == true)
            {
                notifyIcon.Visible = true;
                Hide();
            }
        }

        private void notifyIcon_Click(object sender, EventArgs e)
        {
            Show();
            // Show alone would leave the window minimized, so its state is reset and it is
            // activated before the tray icon goes away.
            WindowState = WindowState.Normal;
            Activate();
            notifyIcon.Visible = false;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Properties.Settings.Default.MinimizeToTray = cntOptions.checkMinimizeToTray.IsChecked == true;
            Properties.Settings.Default.ShowWarning = cntOptions.checkShowWarning.IsChecked == true;
            Properties.Settings.Default.AutoUpdate = cntOptions.checkAutoUpdate.IsChecked == true;
            Properties.Settings.Default.Save();

            notifyIcon.Dispose();
        }

        // ------------------------------------------------------------------------------

        // a text of the language that ucOptions has loaded; empty while none is loaded
        public string GetTranslation(string sName)
        {
            XmlDataProvider dataSource = (XmlDataProvider)FindResource("TranslationDataSource");
            if (dataSource.Document == null) { return ""; }

            // The name becomes an XPath step under the root Language element, so a missing element
            // also gives an empty string.
            XmlNode textNode = dataSource.Document.SelectSingleNode("/Language/" + sName);
            if (textNode == null) { return ""; }

            return textNode.InnerText;
        }

        // ------------------------------------------------------------------------------

        public void CheckNumericTextBox(TextBox oTextBox)
        {
            string sText = oTextBox.Text;
            string sDigits = "";
            foreach (char c in sText)
            {
                if (c >= '0' && c <= '9')
                    sDigits += c;
            }

            if (sDigits == sText) { return; }

            // Moves the caret back by all removed characters, wherever they were: "1a2" with the
            // caret at 2 becomes "12" with the caret at 1, and Max keeps it at zero or above.
            int iCaret = oTextBox.CaretIndex - (sText.Length - sDigits.Length);
            oTextBox.Text = sDigits;
            oTextBox.CaretIndex = Math.Max(iCaret, 0);
        }

        public void CheckHourTextBox(TextBox oTextBox, bool bIs24h)
        {
            // A 24-hour clock accepts 0 to 23, a 12-hour clock 1 to 12.
            if (bIs24h)
                CheckRangeTextBox(oTextBox, 0, 23);
            else
                CheckRangeTextBox(oTextBox, 1, 12);
        }

        public void CheckMinuteTextBox(TextBox oTextBox)
        {
            CheckRangeTextBox(oTextBox, 0, 59);
        }

        private void CheckRangeTextBox(TextBox oTextBox, int iMin, int iMax)
        {
            CheckNumericTextBox(oTextBox);

            if (oTextBox.Text.Length == 0) { return; }

            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(oTextBox.Text);
            }
            catch (Exception)
            { }

            if (iValue >= iMin && iValue <= iMax) { return; }

            // the value is not kept: the digit just typed goes again
            int iCaret = oTextBox.CaretIndex;
            // Example with 0 to 59: typing "8" after "6" gives "68", so the character before the
            // caret (index 1) is removed and "6" stays. With the caret at 0 there is no such
            // character, so the box is cleared.
            if (iCaret > 0)
            {
                oTextBox.Text = oTextBox.Text.Remove(iCaret - 1, 1);
                oTextBox.CaretIndex = iCaret - 1;
            }
            else
            {
                oTextBox.Text = "";
            }
        }

        public void FormatNumericTextBox(TextBox oTextBox)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(oTextBox.Text);
            }
            catch (Exception)
            { }

            // D2 pads to at least two digits: "7" becomes "07", "123" stays as it is, and empty or
            // unparsable text becomes "00".
            oTextBox.Text = iValue.ToString("D2");
        }
    }
}
