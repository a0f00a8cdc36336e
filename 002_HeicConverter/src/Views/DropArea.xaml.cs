using System.Windows.Controls;

namespace HeicConverter.Views
{
    /// <summary>
    /// Interaction logic for DropArea.xaml
    /// </summary>
    public sealed partial class DropArea : UserControl
    {
        public DropArea()
        {
            // Loads DropArea.xaml; the named field This stays null until this runs.
            this.InitializeComponent();
        }
    }
}
