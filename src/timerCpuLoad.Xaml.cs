/*
 * Shows the total processor load once a second from a performance counter and, while recording is
 * switched on, fires the timer panel's action once the load has stayed at or below a user-set
 * threshold for enough consecutive samples. The sampling timer starts in the constructor and keeps
 * running. Start_Timer and Stop_Timer only toggle the bRecordCpu flag and the recording indicator,
 * so the live reading updates whether or not recording is on. The threshold is a two-digit value
 * in txtMaxCpuLoad. The up/down buttons keep it in 00–99, and the tick handler rereads it on every
 * sample.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ShutItDown
{
    public partial class timerCpuLoad : UserControl
    {
        MainWindow mainWindow;
        DispatcherTimer cpuTimer = new DispatcherTimer();
        PerformanceCounter cpuCounter;
        private int iMaxCpuLoad;

        private bool bRecordCpu;
        private int iRecordCount;
        /// <summary>
        /// Number of consecutive qualifying samples needed; at the one-second interval this means
        /// about five seconds in a row at or below the threshold.
        /// </summary>
        private int iMaxRecordCount = 5;
        // ------------------------------------------------------------------------------

        public timerCpuLoad()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            try
            {
                txtMaxCpuLoad.Text = "00";
            }
            catch (Exception)
            { }

            // --------------

            cpuTimer.Interval = TimeSpan.FromSeconds(1);
            // The same tick handler both refreshes the display and evaluates recording, so the
            // sample rate and the qualifying time both follow this one-second interval.
            cpuTimer.Tick += cpuTimer_Tick;
            cpuCounter = new PerformanceCounter();
            cpuCounter.CategoryName = "Processor";
            cpuCounter.CounterName = "% Processor Time";
            cpuCounter.InstanceName = "_Total";

            cpuTimer.Start();

        }


        // ------------------------------------------------------------------------------

        private void txtMaxCpuLoad_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;
            mainWindow.CheckNumericTextBox(oTextBox);
        }

        private void txtMaxCpuLoad_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;
            mainWindow.FormatNumericTextBox(oTextBox);
        }

        private void btnCpuLoadUp_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                // Text that fails to parse leaves 0, so Up from an empty or invalid box gives 01.
                iValue = Convert.ToInt32(txtMaxCpuLoad.Text);
            }
            catch (Exception)
            { }

            iValue++;

            // Wraps 99 to 00 so the value stays within two digits; ToString("D2") pads single
            // digits, e.g. 5 to "05".
            if (iValue >= 100)
                iValue = 0;

            txtMaxCpuLoad.Text = iValue.ToString("D2");
        }

        private void btnCpuLoadDown_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtMaxCpuLoad.Text);
            }
            catch (Exception)
            { }

            iValue--;

            // Wraps 00 down to 99, mirroring the Up button.
            if (iValue < 0)
                iValue = 99;

            txtMaxCpuLoad.Text = iValue.ToString("D2");
        }

        // ------------------------------------------------------------------------------

        public void Start_Timer()
        {
            iRecordCount = 0;
            iMaxCpuLoad = 0;
            try
            {
                iMaxCpuLoad = Convert.ToInt32(txtMaxCpuLoad.Text);
            }
            catch (Exception)
            { }

            bRecordCpu = true;
            cpuRecord.Visibility = Visibility.Visible;
        }

        public void Stop_Timer()
        {
            bRecordCpu = false;
            cpuRecord.Visibility = Visibility.Collapsed;

        }
        

        private void cpuTimer_Tick(object sender, EventArgs e)
        {
            // The cast truncates the fractional percentage, e.g. 37.8 becomes 37 and is shown as
            // "037".
            int iCpu = (int)cpuCounter.NextValue();

            txtCpuLoad.Text = iCpu.ToString("D3");
            // ------------

            if (bRecordCpu == true)
            {
                iMaxCpuLoad = 0;
                try
                {
                    // Rereading the threshold here means edits made while recording apply from the
                    // next sample; unparseable text falls back to 0, so only a 0% reading would
                    // qualify.
                    iMaxCpuLoad = Convert.ToInt32(txtMaxCpuLoad.Text);
                }
                catch (Exception)
                { }

                // Example with threshold 20: samples 15, 18, 25 reset the count to 0 at 25, and
                // five further samples at or below 20 then stop recording and hand off to the
                // timer panel.
                if (iCpu <= iMaxCpuLoad)
                {
                    iRecordCount++;
                    if (iRecordCount >= iMaxRecordCount)
                    {
                        Stop_Timer();
                        mainWindow.cntTimerPanel.RunTimerAction(false);
                    }
                }
                else
                {
                    if (iRecordCount > 0)
                        iRecordCount = 0;

                }
            }
        }

        // ------------------------------------------------------------------------------


    }
}
