/*
 * Counts down a duration entered as hours and minutes, then hands off to the main window's timer
 * panel. The hour field accepts 00–99 through its buttons and the minute field 00–59. Start_Timer
 * reads both fields, rejects a zero duration with a message window, and converts the duration to
 * seconds. It records the start time and runs a 100 ms timer. Each tick shows the remaining time
 * as hh:mm:ss, with whole days folded into the hours. At zero the tick stops the timer and hands
 * off to the timer panel. Stop_Timer halts the timer and resets the display.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ShutItDown
{
    public partial class timerHourMinute : UserControl
    {
        MainWindow mainWindow;
        DispatcherTimer dateTimer = new DispatcherTimer();
        DateTime dateTimerStart;
        /// <summary>
        /// Total duration in seconds, set by Start_Timer; each tick subtracts the elapsed time from
        /// it.
        /// </summary>
        int iMaxSeconds;

        public timerHourMinute()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            try
            {
                txtTimeHours.Text = "00";
                txtTimeMinutes.Text = "00";
            }
            catch (Exception)
            { }

            // --------------

            dateTimer.Interval = TimeSpan.FromMilliseconds(100);
            // A 100 ms interval keeps the seconds display from lagging the real clock by up to a
            // second.
            dateTimer.Tick += dateTimer_Tick;
        }

        // ------------------------------------------------------------------------------

        private void txtTimeHours_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            // Hours use the plain numeric checker rather than an hour checker, so values past 23
            // are allowed.
            mainWindow.CheckNumericTextBox(oTextBox);
        }

        private void txtTimeHours_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            mainWindow.FormatNumericTextBox(oTextBox);
        }

        private void btnTimeHourUp_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtTimeHours.Text);
            }
            catch (Exception)
            { }

            iValue++;

            // Hours wrap 99 to 00 so the field stays two digits; a duration is not limited to one
            // day.
            if (iValue >= 100)
                iValue = 0;

            txtTimeHours.Text = iValue.ToString("D2");
        }

        private void btnTimeHourDown_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtTimeHours.Text);
            }
            catch (Exception)
            { }

            iValue--;

            if (iValue < 0)
                iValue = 99;

            txtTimeHours.Text = iValue.ToString("D2");
        }

        // ------------------------------------------------------------------------------

        private void txtTimeMinutes_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            // Minutes go through the minute checker, unlike the hour field.
            mainWindow.CheckMinuteTextBox(oTextBox);
        }

        private void txtTimeMinutes_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            mainWindow.FormatNumericTextBox(oTextBox);
        }

        private void btnTimeMinuteUp_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtTimeMinutes.Text);
            }
            catch (Exception)
            { }

            iValue++;

            // Minutes wrap 59 to 00 without carrying into the hours.
            if (iValue >= 60)
                iValue = 0;

            txtTimeMinutes.Text = iValue.ToString("D2");
        }

        private void btnTimeMinuteDown_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtTimeMinutes.Text);
            }
            catch (Exception)
            { }

            iValue--;

            // Wraps 00 down to 59 without borrowing from the hours.
            if (iValue < 0)
                iValue = 59;

            txtTimeMinutes.Text = iValue.ToString("D2");
        }

        // ------------------------------------------------------------------------------
        
        public bool Start_Timer()
        {
            int iHours = 0;
            try
            {
                iHours = Convert.ToInt32(txtTimeHours.Text);
            }
            catch (Exception)
            { }

            int iMinutes = 0;
            try
            {
                iMinutes = Convert.ToInt32(txtTimeMinutes.Text);
            }
            catch (Exception)
            { }

            // Invalid text in both fields parses as 0 and is rejected here like an explicit 00:00.
            if ((iHours == 0) && (iMinutes == 0))
            {
                new wndMessage().ShowDialog();
                return false;
            }

            // Example: 1 h 30 min gives 3600 + 1800 = 5400 seconds; the maximum 99 h 59 min gives
            // 359940.
            iMaxSeconds = iHours * 60 * 60 + iMinutes * 60;

            // -------
            dateTimerStart = DateTime.Now;
            // The start time is captured just before the timer starts, so the first tick measures
            // from now.
            dateTimer.Start();
            return true;
        }

        public void Stop_Timer()
        {
            dateTimer.Stop();

            // Resets the display to zero because the tick handler no longer runs to update it.
            txtTime.Text = "00:00:00";
        }

        private void dateTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan tsElapsed = DateTime.Now - dateTimerStart;

            TimeSpan tsTimerMax = TimeSpan.FromSeconds(iMaxSeconds);
            // Remaining time is iMaxSeconds minus elapsed, e.g. 5400 s after 10 s elapsed leaves
            // 01:29:50.
            tsElapsed = tsTimerMax.Subtract(TimeSpan.FromSeconds(tsElapsed.TotalSeconds));

            // Folds whole days back into hours, so 30 remaining hours (Days 1, Hours 6) shows as
            // 30 rather than 06.
            int iHours = tsElapsed.Days * 24 + tsElapsed.Hours;
            
            string sHours = String.Format("{0:D2}", iHours);
            string sMinutes = String.Format("{0:D2}", tsElapsed.Minutes);
            string sSeconds = String.Format("{0:D2}", tsElapsed.Seconds);

            string sTime = sHours + ":" + sMinutes + ":" + sSeconds;

            txtTime.Text = sTime;

            // Checked on every 100 ms tick, so the action fires within about a tenth of a second
            // after the remaining time reaches zero.
            if (tsElapsed.TotalSeconds <= 0)
            {
                dateTimer.Stop();
                mainWindow.cntTimerPanel.RunTimerAction(false);
            }
        }
    }
}
