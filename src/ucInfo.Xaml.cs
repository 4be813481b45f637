using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Diagnostics;

namespace ShutItDown
{
    public partial class ucInfo : UserControl
    {
        public ucInfo()
        {
            InitializeComponent();

            // Each of these assembly attributes must be declared. GetCustomAttribute returns null
            // when one is absent, and the property access then throws.
            var TrademarkAttribute = (AssemblyTrademarkAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTrademarkAttribute));
            txtLink.Text = TrademarkAttribute.Trademark;

            var TitleAttribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
            txtProduct.Text = TitleAttribute.Title;

            string sAppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            txtVersion.Text = sAppVersion;

            var CopyrightAttribute = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
            txtCopyright.Text = CopyrightAttribute.Copyright;
        }

        private void btnLink_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start hands the address to the shell, which opens the default browser.
            Process.Start("http://www.shutitdown.example/");
        }

        private void btnDonate_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.shutitdown.example/donate.php");
        }
    }
}
