/*
 * Lets the user pick one of five timer modes, shows only that mode's panel and starts or stops its
 * timer, keeping the Start and Stop buttons and a translated status line in step. iMode is the
 * selected combo index and picks both the visible panel and the panel that the start and stop
 * calls go to. RunTimerAction marks the run stopped, optionally asks for confirmation and then
 * shuts Windows down.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace ShutItDown
{
    public partial class ucTimerPanel : UserControl
    {
        private MainWindow mainWindow;

        private int iMode;
        private bool bIsRunning;

        public ucTimerPanel()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            comboMode.SelectedIndex = 0;
            SetStatusText();
        }

        // ------------------------------------------------------------------------------

        private void comboMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This must come before iMode changes: Stop dispatches on iMode, so the timer of the
            // mode being left is the one stopped.
            if (bIsRunning)
                btnStop_Click(sender, e);

            iMode = comboMode.SelectedIndex;

            // Its order must match the switch cases in btnStart_Click and btnStop_Click.
            UserControl[] modes = { cntSimpleTimer, cntHourMinute, cntDateTime, cntCpuLoad, cntNetLoad };
            for (int i = 0; i < modes.Length; i++)
            {
                modes[i].Visibility = (i == iMode) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // Only the hour-minute and date-time panels report whether they started; the others
            // count as started, so the buttons switch to running.
            bool bStarted = true;

            switch (iMode)
            {
                case 0: cntSimpleTimer.Start_Timer(); break;
                case 1: bStarted = cntHourMinute.Start_Timer(); break;
                case 2: bStarted = cntDateTime.Start_Timer(); break;
                case 3: cntCpuLoad.Start_Timer(); break;
                case 4: cntNetLoad.Start_Timer(); break;
            }

            SetRunning(bStarted);
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            switch (iMode)
            {
                case 0: cntSimpleTimer.Stop_Timer(); break;
                case 1: cntHourMinute.Stop_Timer(); break;
                case 2: cntDateTime.Stop_Timer(); break;
                case 3: cntCpuLoad.Stop_Timer(); break;
                case 4: cntNetLoad.Stop_Timer(); break;
            }

            SetRunning(false);
        }

        // ------------------------------------------------------------------------------

        private void SetRunning(bool bRunning)
        {
            bIsRunning = bRunning;

            // a running timer is not started twice: Stop comes first
            btnStart.IsEnabled = !bRunning;
            btnStop.IsEnabled = bRunning;

            SetStatusText();
        }

        public void SetStatusText()
        {
            if (bIsRunning)
                txtStatus.Text = mainWindow.GetTranslation("StatusRunning");
            else
                txtStatus.Text = mainWindow.GetTranslation("StatusStopped");
        }

        public void RunTimerAction(bool bSkipWarning)
        {
            SetRunning(false);

            // Skipped when the caller asks or the option is off; any answer but OK returns without
            // shutting down.
            if (!bSkipWarning && mainWindow.cntOptions.checkShowWarning.IsChecked == true)
            {
                MessageBoxResult result = MessageBox.Show(mainWindow.GetTranslation("WarningShutdown"), "ShutItDown", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                if (result != MessageBoxResult.OK) { return; }
            }

            // Asks Windows to shut down (/s) with a zero-second delay (/t 0).
            Process.Start("shutdown.exe", "/s /t 0");
        }
    }
}
