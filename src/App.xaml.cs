using System.Windows;

namespace ShutItDown
{
    public partial class App : Application
    {
    }
}
