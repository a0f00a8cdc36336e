/*
 * Code-behind for a tile that shows a thumbnail, a file name and a delete action. The three
 * dependency properties let XAML bind data into the tile's markup, which InitializeComponent
 * loads.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace HeicConverter.Controls
{
    public sealed partial class PreviewTile
    {
        #region Props (Dep. Properties)

        public static readonly DependencyProperty ThumbnailProperty = DependencyProperty.Register("Thumbnail", typeof(ImageSource), typeof(PreviewTile));
        /// <summary>
        /// Defaults to an empty string, so an unbound tile shows no name rather than null.
        /// Thumbnail and DeleteCommand default to null.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(String), typeof(PreviewTile), new PropertyMetadata(String.Empty));
        public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(PreviewTile));

        #endregion Props (Dep. Properties)

        #region Methods (Constructors)

        public PreviewTile()
        {
            InitializeComponent();
        }

        #endregion Methods (Constructors)

        #region Props (Funcs)

        public ImageSource Thumbnail
        {
            get => (ImageSource)GetValue(ThumbnailProperty);
            set => SetValue(ThumbnailProperty, value);
        }

        public String FileName
        {
            get => (String)GetValue(FileNameProperty);
            set => SetValue(FileNameProperty, value);
        }

        public ICommand DeleteCommand
        {
            get => (ICommand)GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        #endregion Props (Funcs)
    }
}
