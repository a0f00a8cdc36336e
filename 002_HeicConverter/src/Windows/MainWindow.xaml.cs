/*
 * Forwards the window's load and drag-and-drop events to the shared MainViewModel.Current, which
 * holds the state and does the work. IsDropOver tracks whether a drag is over the window.
 */
using System.Windows;
using HeicConverter.ViewModels;

namespace HeicConverter.Windows
{
    /// <summary>
    /// The main window: one panel per application state, and the drop onto the window.
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        #region Methods (Constructors)

        public MainWindow()
        {
            InitializeComponent();
        }

        #endregion Methods (Constructors)

        #region Methods (Event handlers)

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            MainViewModel.Current.OnLoad();
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            MainViewModel.Current.IsDropOver = true;
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            MainViewModel.Current.IsDropOver = false;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            MainViewModel.Current.IsDropOver = false;
            // The cast yields null when the dropped data holds no file list, and that null is
            // passed on to ProcessDrop.
            MainViewModel.Current.ProcessDrop(e.Data.GetData(DataFormats.FileDrop) as string[]);
        }

        #endregion Methods (Event handlers)
    }
}
