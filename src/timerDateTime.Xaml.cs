/*
 * Counts down to a chosen calendar date and clock time, then hands off to the main window's timer
 * panel. The constructor decides between 12-hour and 24-hour entry by checking the current
 * culture's short time string for AM/PM, and shows the AM/PM selector only in the 12-hour case.
 * Start_Timer combines the picked date with the hour, minute and AM/PM fields into a target time.
 * It stores the whole seconds remaining and refuses with a message window if the target is not in
 * the future. A 100 ms timer then redraws the remaining days and hh:mm:ss until the count reaches
 * zero. Stop_Timer halts the timer and clears the display.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ShutItDown
{
    public partial class timerDateTime : UserControl
    {
        MainWindow mainWindow;
        DispatcherTimer dateTimer = new DispatcherTimer();
        /// <summary>
        /// Moment the countdown began; each tick measures elapsed time from here against
        /// iMaxSeconds.
        /// </summary>
        DateTime dateTimerStart;
        /// <summary>
        /// Whole seconds from start to target, fixed when Start_Timer succeeds and not recomputed
        /// while running.
        /// </summary>
        int iMaxSeconds;

        /// <summary>
        /// Chosen once in the constructor; it governs hour validation, the hour button ranges and
        /// the AM/PM conversion in Start_Timer.
        /// </summary>
        bool bIs24h = true;

        public timerDateTime()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            // --------------

            dateTimer.Interval = TimeSpan.FromMilliseconds(100);
            // A 100 ms interval keeps the seconds display close to the real clock, so it does not
            // lag by up to a second as a one-second tick could.
            dateTimer.Tick += dateTimer_Tick;

            // set selected date

            DateTime dtNow = DateTime.Now;

            txtDate.Text = dtNow.ToShortDateString();
            datePicker.SelectedDate = dtNow;

            // determine am/pm or 24h

            string sShortTime = dtNow.ToShortTimeString();
            // Only the literal designators AM or PM select 12-hour mode; a culture using other
            // designators falls into the 24-hour branch.
            if ((sShortTime.ToUpper().Contains("PM")) || (sShortTime.ToUpper().Contains("AM")))
            {
                bIs24h = false;

                stackAmPm.Visibility = Visibility.Visible;
                try
                {
                    // 12-hour mode starts at 12:00 because 00 is not a valid 12-hour hour.
                    txtDateHour.Text = "12";
                    txtDateMinute.Text = "00";
                }
                catch (Exception)
                { }
            }
            else
            {
                bIs24h = true;

                stackAmPm.Visibility = Visibility.Collapsed;
                try
                {
                    txtDateHour.Text = "00";
                    txtDateMinute.Text = "00";
                }
                catch (Exception)
                { }
            }

            // --------------
        }

        // ------------------------------------------------------------------------------

        private void datePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime? dtDate = datePicker.SelectedDate;
            // Clearing the picker leaves the previous date text in place; Start_Timer later
            // substitutes today if nothing is selected.
            if (dtDate.HasValue)
            {
                txtDate.Text = dtDate.Value.ToShortDateString();
            }
        }

        // ------------------------------------------------------------------------------

        private void btnShowCalendar_Click(object sender, RoutedEventArgs e)
        {
            datePicker.IsDropDownOpen = true;
        }

        // ------------------------------------------------------------------------------

        private void txtDateHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            // Passing the mode lets the shared checker apply the 12-hour or 24-hour range.
            mainWindow.CheckHourTextBox(oTextBox, bIs24h);
        }

        private void txtDateHour_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            mainWindow.FormatNumericTextBox(oTextBox);
        }

        private void btnDateHourUp_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtDateHour.Text);
            }
            catch (Exception)
            { }

            iValue++;

            if (bIs24h)
            {
                if (iValue >= 24)
                    iValue = 0;

                txtDateHour.Text = iValue.ToString("D2");
            }
            else
            {
                // In 12-hour mode hours run 01–12, so 12 wraps to 01; invalid text parses as 0 and
                // Up gives 01.
                if (iValue > 12)
                    iValue = 1;

                txtDateHour.Text = iValue.ToString("D2");
            }
        }

        private void btnDateHourDown_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtDateHour.Text);
            }
            catch (Exception)
            { }

            iValue--;

            if (bIs24h)
            {
                if (iValue < 0)
                    iValue = 23;

                txtDateHour.Text = iValue.ToString("D2");
            }
            else
            {
                // Wraps 01 down to 12; invalid text gives 0, then -1, which also lands on 12.
                if (iValue < 1)
                    iValue = 12;

                txtDateHour.Text = iValue.ToString("D2");
            }
        }

        // ------------------------------------------------------------------------------

        private void txtDateMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            mainWindow.CheckMinuteTextBox(oTextBox);
        }

        private void txtDateMinute_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;

            mainWindow.FormatNumericTextBox(oTextBox);
        }

        private void btnDateMinuteUp_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtDateMinute.Text);
            }
            catch (Exception)
            { }

            iValue++;

            // Minutes wrap 59 to 00 in both modes.
            if (iValue >= 60)
                iValue = 0;

            txtDateMinute.Text = iValue.ToString("D2");
        }

        private void btnDateMinuteDown_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtDateMinute.Text);
            }
            catch (Exception)
            { }

            iValue--;

            if (iValue < 0)
                iValue = 59;

            txtDateMinute.Text = iValue.ToString("D2");
        }

        // ------------------------------------------------------------------------------

        private void btnAmPmUp_Click(object sender, RoutedEventArgs e)
        {
            // Both AM/PM buttons toggle the same way; any text not containing AM becomes AM.
            if (txtAmPm.Text.ToUpper().Contains("AM"))
                txtAmPm.Text = "PM";
            else
                txtAmPm.Text = "AM";
        }

        private void btnAmPmDown_Click(object sender, RoutedEventArgs e)
        {
            if (txtAmPm.Text.ToUpper().Contains("AM"))
                txtAmPm.Text = "PM";
            else
                txtAmPm.Text = "AM";
        }

        // ------------------------------------------------------------------------------

        public bool Start_Timer()
        {
            DateTime? dtDate = datePicker.SelectedDate;
            // Assigning a date here also raises SelectedDateChanged, which refreshes txtDate, and
            // guarantees SelectedDate.Value below is set.
            if (!dtDate.HasValue)
            {
                datePicker.SelectedDate = DateTime.Now;
            }

            // --------------------

            int iHour = 0;
            try
            {
                iHour = Convert.ToInt32(txtDateHour.Text);
            }
            catch (Exception)
            { }

            int iMinute = 0;
            try
            {
                iMinute = Convert.ToInt32(txtDateMinute.Text);
            }
            catch (Exception)
            { }

            // Converts to 24-hour form: 3 PM becomes 15, 12 PM stays 12, 12 AM becomes 0, other AM
            // hours are unchanged.
            if (bIs24h == false)
            {
                if (txtAmPm.Text.ToUpper().Contains("PM"))
                {
                    if (iHour != 12)
                        iHour += 12;
                }
                else
                {
                    if (iHour == 12)
                        iHour = 0;
                }
            }

            // Date drops any time part before the hour and minute are added, e.g. a picked day
            // plus 15 h and 30 min gives 15:30:00 on that day.
            DateTime dtTarget = datePicker.SelectedDate.Value.Date;
            dtTarget = dtTarget.AddHours(iHour);
            dtTarget = dtTarget.AddMinutes(iMinute);

            // --------------------

            TimeSpan tsRemaining = dtTarget - DateTime.Now;
            // Truncates toward zero, e.g. 59.7 s becomes 59; targets carry no seconds, so starting
            // at 10:15:30 for 10:16 gives 30.
            iMaxSeconds = (int)tsRemaining.TotalSeconds;

            // Targets in the past, or less than one second ahead, truncate to zero or below and
            // are rejected before the timer starts.
            if (iMaxSeconds <= 0)
            {
                new wndMessage().ShowDialog();
                return false;
            }

            // --------------------

            dateTimerStart = DateTime.Now;
            // dateTimerStart is taken just after iMaxSeconds was computed, so the countdown can
            // run marginally longer than the true gap to the target.
            dateTimer.Start();
            return true;
        }

        public void Stop_Timer()
        {
            dateTimer.Stop();

            // Resets the display to zero because the tick handler no longer runs to update it.
            txtDateDays.Text = "00";
            txtDateTime.Text = "00:00:00";
        }

        private void dateTimer_Tick(object sender, EventArgs e)
        {
            TimeSpan tsElapsed = DateTime.Now - dateTimerStart;

            TimeSpan tsTimerMax = TimeSpan.FromSeconds(iMaxSeconds);
            // Remaining time is iMaxSeconds minus elapsed, e.g. iMaxSeconds 90061 after 1 s
            // elapsed leaves 1 day 01:01:00.
            tsElapsed = tsTimerMax.Subtract(TimeSpan.FromSeconds(tsElapsed.TotalSeconds));

            // Days are shown separately, so Hours here stays within 0–23.
            int iDays = tsElapsed.Days;
            
            string sHours = String.Format("{0:D2}", tsElapsed.Hours);
            string sMinutes = String.Format("{0:D2}", tsElapsed.Minutes);
            string sSeconds = String.Format("{0:D2}", tsElapsed.Seconds);

            string sTime = sHours + ":" + sMinutes + ":" + sSeconds;

            txtDateDays.Text = String.Format("{0:D2}", iDays);
            txtDateTime.Text = sTime;

            // The check runs on every 100 ms tick, so the action fires within about a tenth of a
            // second after the remaining time reaches zero.
            if (tsElapsed.TotalSeconds <= 0)
            {
                dateTimer.Stop();
                mainWindow.cntTimerPanel.RunTimerAction(false);
            }
        }
    }
}
