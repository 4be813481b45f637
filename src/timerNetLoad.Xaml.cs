/*
 * Watches network throughput on one adapter through Windows performance counters, sampling once a
 * second and showing a two-reading average in KiB/s. The user picks an adapter, a direction
 * (download or upload) and a threshold from 00 to 99. Start_Timer arms monitoring. While it is
 * armed, each tick compares the current reading with the threshold. After five ticks in a row at
 * or below it, the control disarms itself and asks the main window's timer panel to run its
 * action. Sampling continues whether or not monitoring is armed, so the display keeps updating.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;

namespace ShutItDown
{
    public partial class timerNetLoad : UserControl
    {
        /// <summary>
        /// Samples once a second. It is started in the constructor only when at least one adapter
        /// instance exists, and nothing here stops it.
        /// </summary>
        private DispatcherTimer netTimer = new DispatcherTimer();
        private MainWindow mainWindow;

        PerformanceCounterCategory performanceCounterCategory;
        PerformanceCounter performanceCounterSent;
        PerformanceCounter performanceCounterReceived;

        private int iMaxNetLoad;
        /// <summary>
        /// The previous tick's reading, averaged with the current one for display; set back to zero
        /// when the adapter changes.
        /// </summary>
        private int iLastNetLoad;

        /// <summary>
        /// Consecutive qualifying ticks needed to fire; at one tick per second this is about five
        /// seconds of low traffic.
        /// </summary>
        private int iMaxRecordCount = 5;

        /// <summary>
        /// bRecordNet arms the threshold check; iRecordCount counts consecutive ticks at or below
        /// the threshold and drops to zero on any tick above it.
        /// </summary>
        private bool bRecordNet;
        private int iRecordCount;

        public timerNetLoad()
        {
            InitializeComponent();

            mainWindow = Application.Current.MainWindow as MainWindow;

            try
            {
                txtMaxNetLoad.Text = "00";
            }
            catch (Exception)
            {}

            netTimer.Interval = TimeSpan.FromSeconds(1);
            netTimer.Tick += netTimer_Tick;


            performanceCounterCategory = new PerformanceCounterCategory("Network Interface");

            // Starts as an empty array so that a failing instance query leaves the length check
            // false, and the control gets no counters and no adapter list.
            string[] instanceNames = { };

            try
            {
                instanceNames = performanceCounterCategory.GetInstanceNames();
            }
            catch (Exception)
            { }

            if (instanceNames != null && instanceNames.Length > 0)
            {
                // Counters begin on the first listed instance. Combo items are added in the same
                // order, so a combo position is also an index into the instance list.
                performanceCounterSent = new PerformanceCounter("Network Interface", "Bytes Sent/sec", instanceNames[0]);
                performanceCounterReceived = new PerformanceCounter("Network Interface", "Bytes Received/sec", instanceNames[0]);

                for (int i = 0; i < instanceNames.Length; i++)
                {
                    ComboBoxItem newItem = new ComboBoxItem();
                    newItem.Content = instanceNames[i];
                    comboNetworkAdapter.Items.Add(newItem);
                }

                if (comboNetworkAdapter.Items.Count > 0) { comboNetworkAdapter.SelectedIndex = 0; }

                netTimer.Start(); // immer an
            }
        }

        private void comboNetworkAdapter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Queries the instances again and indexes the result by the combo's position, which
            // needs the same order as at construction.
            performanceCounterCategory = new PerformanceCounterCategory("Network Interface");
            string[] instanceNames = performanceCounterCategory.GetInstanceNames();
            performanceCounterSent = new PerformanceCounter("Network Interface", "Bytes Sent/sec", instanceNames[comboNetworkAdapter.SelectedIndex]);
            performanceCounterReceived = new PerformanceCounter("Network Interface", "Bytes Received/sec", instanceNames[comboNetworkAdapter.SelectedIndex]);

            // Clearing the previous reading keeps the first average from mixing in the old
            // adapter's value; e.g. a first reading of 80 shows as 40.
            iLastNetLoad = 0;
        }

        /// <summary>
        /// Both arrow buttons toggle between the two directions, so either one switches Download to
        /// Upload and back; the tick reads this text to choose which counter to use.
        /// </summary>
        private void btnNetDirectionUp_Click(object sender, RoutedEventArgs e)
        {
            if (txtNetDirection.Text.ToUpper().Contains("DOWNLOAD"))
            {
                txtNetDirection.Text = "Upload";
            }
            else
            {
                txtNetDirection.Text = "Download";
            }
        }

        private void btnNetDirectionDown_Click(object sender, RoutedEventArgs e)
        {
            if (txtNetDirection.Text.ToUpper().Contains("DOWNLOAD"))
            {
                txtNetDirection.Text = "Upload";
            }
            else
            {
                txtNetDirection.Text = "Download";
            }
        }

        private void txtMaxNetLoad_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;
            mainWindow.CheckNumericTextBox(oTextBox);
        }

        private void txtMaxNetLoad_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;
            mainWindow.FormatNumericTextBox(oTextBox);
        }

        /// <summary>
        /// Text that does not parse counts as 0. The value then wraps within 00–99 (e.g. 99 becomes
        /// 00) and is written back with two digits.
        /// </summary>
        private void btnNetLoadUp_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtMaxNetLoad.Text);
            }
            catch (Exception)
            { }

            iValue++;
            if (iValue >= 100)
            {
                iValue = 0;
            }

            txtMaxNetLoad.Text = iValue.ToString("D2");
        }

        /// <summary>
        /// Mirrors the up button: 00 wraps to 99, and text that does not parse also gives 99.
        /// </summary>
        private void btnNetLoadDown_Click(object sender, RoutedEventArgs e)
        {
            int iValue = 0;
            try
            {
                iValue = Convert.ToInt32(txtMaxNetLoad.Text);
            }
            catch (Exception)
            { }

            iValue--;
            if (iValue < 0)
            {
                iValue = 99;
            }

            txtMaxNetLoad.Text = iValue.ToString("D2");
        }

        /// <summary>
        /// Arms monitoring and resets the consecutive count. The threshold read here is read again
        /// on every tick, so edits made while armed take effect.
        /// </summary>
        public void Start_Timer()
        {
            iRecordCount = 0;
            iMaxNetLoad = 0;

            try
            {
                iMaxNetLoad = Convert.ToInt32(txtMaxNetLoad.Text);
            }
            catch (Exception)
            { }

            bRecordNet = true;

            netRecord.Visibility = Visibility.Visible;
        }

        public void Stop_Timer()
        {
            bRecordNet = false;

            netRecord.Visibility = Visibility.Hidden;
        }

        private void netTimer_Tick(object sender, EventArgs e)
        {
            // The counters report bytes per second; dividing by 1024 gives KiB/s, e.g. 51200
            // becomes 50.
            int iSent = (int)(performanceCounterSent.NextValue() / 1024);
            int iReceived = (int)(performanceCounterReceived.NextValue() / 1024);

            int iNetLoad = 0;

            if (txtNetDirection.Text.ToUpper().Contains("DOWNLOAD"))
            {
                iNetLoad = iReceived;
            }
            else
            {
                iNetLoad = iSent;
            }

            // Integer average of this reading and the last one, e.g. 40 and 61 give 50. It is used
            // only for the display, where it is capped at 999 and padded to three digits.
            int iNetLoadAvg = (iLastNetLoad + iNetLoad) / 2;

            iLastNetLoad = iNetLoad;

            if (iNetLoadAvg > 999)
            {
                txtNetLoad.Text = "999";
            }
            else
            {
                txtNetLoad.Text = iNetLoadAvg.ToString("D3");
            }

            if (bRecordNet)
            {
                iMaxNetLoad = 0;
                try
                {
                    iMaxNetLoad = Convert.ToInt32(txtMaxNetLoad.Text);
                }
                catch (Exception)
                { }

                // The comparison uses the raw current reading, not the average. Five ticks in a
                // row at or below the threshold disarm monitoring and run the timer panel's action
                // once; a tick above it starts the count again.
                if (iNetLoad <= iMaxNetLoad)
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
                    {
                        iRecordCount = 0;
                    }
                }
            }

        }

    }
}
