using System.Windows;

namespace HeicConverter
{
    /// <summary>
    /// The start: App.xaml opens Windows/MainWindow.xaml.
    /// </summary>
    public sealed partial class App : Application
    {
    }
}
