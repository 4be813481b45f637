/*
 * Counts down a period chosen by a four-position slider in 30-minute steps, so 30, 60, 90 or 120
 * minutes. The left and right buttons animate a strip's left margin by one panel width and move
 * the position between 0 and 3. Start_Timer fixes the length from the position and records the
 * start time. Every 100 ms the tick recomputes the remaining time, shows it as hh:mm:ss, and at
 * zero stops and triggers the timer panel's action. Stop_Timer halts the countdown and resets the
 * display.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace ShutItDown
{
    public partial class timerSimpleTimer : UserControl
    {
        private DispatcherTimer dateTimer = new DispatcherTimer();
        private MainWindow mainWindow;

        private DateTime dateTimerStart;

        private int iMaxSeconds;

        /// <summary>
        /// Slider position from 0 to 3, kept in that range by the two buttons; it selects the
        /// countdown length.
        /// </summary>
        private int iSimpleTimerSlider;


        public timerSimpleTimer()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            dateTimer.Interval = TimeSpan.FromMilliseconds(100);
            dateTimer.Tick += dateTimer_Tick;
        }

        private void btnSimpleTimerLeft_Click(object sender, RoutedEventArgs e)
        {
            if (iSimpleTimerSlider <= 0) { return; }

            ThicknessAnimation myAnimation = new ThicknessAnimation();
            // Shifts the strip's left margin by one panel width; e.g. with a width of 200, moving
            // from position 1 to 0 animates the margin from −200 to 0.
            myAnimation.From = new Thickness(-(iSimpleTimerSlider * gridSimpleTimerMin.ActualWidth), 0, 0, 0);
            myAnimation.To = new Thickness(-((iSimpleTimerSlider - 1) * gridSimpleTimerMin.ActualWidth), 0, 0, 0);
            myAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            Storyboard sb = new Storyboard();
            sb.Children.Add(myAnimation);
            Storyboard.SetTarget(myAnimation, stackSimpleTimerMin);
            Storyboard.SetTargetProperty(myAnimation, new PropertyPath(MarginProperty));
            sb.Begin();

            iSimpleTimerSlider--;
        }

        private void btnSimpleTimerRight_Click(object sender, RoutedEventArgs e)
        {
            if (iSimpleTimerSlider >= 3) { return; }

            ThicknessAnimation myAnimation = new ThicknessAnimation();
            myAnimation.From = new Thickness(-(iSimpleTimerSlider * gridSimpleTimerMin.ActualWidth), 0, 0, 0);
            myAnimation.To = new Thickness(-((iSimpleTimerSlider + 1) * gridSimpleTimerMin.ActualWidth), 0, 0, 0);
            myAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            Storyboard sb = new Storyboard();
            sb.Children.Add(myAnimation);
            Storyboard.SetTarget(myAnimation, stackSimpleTimerMin);
            Storyboard.SetTargetProperty(myAnimation, new PropertyPath(MarginProperty));
            sb.Begin();

            iSimpleTimerSlider++;


        }

        public void Start_Timer()
        {
            // Length in seconds; e.g. position 2 gives 3 × 30 × 60 = 5400 s, shown as 01:30:00.
            iMaxSeconds = (iSimpleTimerSlider + 1) * 30 * 60;

            dateTimerStart = DateTime.Now;
            dateTimer.Start();
        }

        public void Stop_Timer()
        {
            dateTimer.Stop();
            txtTime.Text = "00:00:00";
        }

        private void dateTimer_Tick(object sender, EventArgs e)
        {
            // Remaining time comes from elapsed wall-clock time rather than a count of ticks, so
            // late ticks cause no drift.
            var dispTime = DateTime.Now - dateTimerStart;
            string sHours;
            string sMinutes;
            string sSeconds;
            string sTime;

            dispTime = TimeSpan.FromSeconds(iMaxSeconds).Subtract(TimeSpan.FromSeconds(dispTime.TotalSeconds));

            sHours = string.Format("{0:D2}", dispTime.Hours);
            sMinutes = string.Format("{0:D2}", dispTime.Minutes);
            sSeconds = string.Format("{0:D2}", dispTime.Seconds);
            sTime = sHours + ":" + sMinutes + ":" + sSeconds;

            txtTime.Text = sTime;

            // At or below zero the timer stops, so the panel's action is triggered only once.
            if (dispTime.TotalSeconds <= 0)
            {
                dateTimer.Stop();
                mainWindow.cntTimerPanel.RunTimerAction(false);
            }
        }

    }
}
