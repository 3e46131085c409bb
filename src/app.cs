using System.Windows;

namespace screen_reader
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            this.Startup += screen_reader.MainWindow.App_Startup;
        }
    }
}
