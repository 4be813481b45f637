/*
 * A simple message window whose only behavior is closing itself when its OK button is clicked.
 */
using System.Windows;

namespace ShutItDown
{
    public partial class wndMessage : Window
    {
        public wndMessage()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
