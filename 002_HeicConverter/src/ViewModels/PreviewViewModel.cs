/*
 * Backs the preview screen, which owns the Photos list and the output Format. Its commands go back
 * to the start screen, delete selected photos, or convert the list. Conversion and preview
 * building are queued on the thread pool and call the shared processor through
 * MainViewModel.Current, whose event handlers then update this list and the application state.
 * Bitmaps of photos removed here are disposed as they leave the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using HeicConverter.Enums;
using HeicConverter.Helpers;

namespace HeicConverter.ViewModels
{
    public sealed class PreviewViewModel : ViewModelBase
    {
        private OutputFormat _format;
        public ObservableCollection<Photo> Photos { get; } = new ObservableCollection<Photo>();
        private bool _enabled = true;

        public PreviewViewModel()
        {
            BackCommand = new RelayCommand(o => Back(), o => true);
            // ConvertCommand passes the live Photos collection, not a copy, to Convert.
            ConvertCommand = new RelayCommand(o => Convert(Photos), o => true);
            DeleteCommand = new RelayCommand(Delete, o => true);
        }

        public RelayCommand BackCommand { get; }
        public RelayCommand ConvertCommand { get; }
        public RelayCommand DeleteCommand { get; }

        /// <summary>
        /// A new list of every OutputFormat value is built on each read.
        /// </summary>
        public IList<OutputFormat> AvailableFormats => Enum.GetValues(typeof(OutputFormat)).Cast<OutputFormat>().ToList();

        public OutputFormat Format
        {
            get => _format;
            set
            {
                _format = value;
                RaisePropertyChanged();
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Sets the state to Start before clearing the list. It then disposes each bitmap, skipping
        /// null ones, and resets Format to JPEG.
        /// </summary>
        private void Back()
        {
            MainViewModel.Current.ApplicationState = ApplicationState.Start;

            foreach (Photo photo in Photos) photo.Bitmap?.Dispose();
            Photos.Clear();
            Format = OutputFormat.JPEG;
        }

        private void Convert(IEnumerable<Photo> photos)
        {
            string outputDirectory;
            // Only an OK result with a non-blank path continues; every other dialog result returns
            // without changing the state.
            using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                var folderBrowserResult = folderBrowserDialog.ShowDialog();
                switch (folderBrowserResult)
                {
                    case System.Windows.Forms.DialogResult.OK:
                        if (String.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath)) return;
                        outputDirectory = folderBrowserDialog.SelectedPath;
                        break;

                    case System.Windows.Forms.DialogResult.Ignore:
                    case System.Windows.Forms.DialogResult.Retry:
                    case System.Windows.Forms.DialogResult.Abort:
                    case System.Windows.Forms.DialogResult.Yes:
                    case System.Windows.Forms.DialogResult.None:
                    case System.Windows.Forms.DialogResult.Cancel:
                    case System.Windows.Forms.DialogResult.No:
                    default:
                        return;
                }
            }

            // Converting is set before the work is queued, so drops are disabled while it runs.
            // Format is read inside the worker when it starts, not here.
            MainViewModel.Current.ApplicationState = ApplicationState.Converting;

            ThreadPool.QueueUserWorkItem(t =>
            {
                MainViewModel.Current.HeicProcessor.ConvertHeic(photos, outputDirectory, Format);
            });
        }

        /// <summary>
        /// Takes the selection passed as the command parameter; anything that is not enumerable, or
        /// is empty, does nothing.
        /// </summary>
        private void Delete(object selectedItems)
        {
            if (!(selectedItems is System.Collections.IEnumerable items)) return;
            // The selection is copied to an array first, so the loop does not depend on a
            // selection that may change as items are removed from Photos.
            var photos = items.Cast<Photo>().ToArray();
            if (!photos.Any()) return;

            foreach (Photo photo in photos)
            {
                // Only photos still in the list are disposed and removed, and removing the last
                // one returns to the start screen through Back.
                if (Photos.Contains(photo))
                {
                    photo.Bitmap?.Dispose();
                    Photos.Remove(photo);
                }
            }

            if (Photos.Count == 0) Back();
        }

        /// <summary>
        /// Builds a fresh preview set by passing false to CreatePreviewData, while AddPreviews
        /// passes true to append to the list already shown.
        /// </summary>
        public void ProcessPreviews(IEnumerable<string> files)
        {
            ThreadPool.QueueUserWorkItem(t =>
            {
                MainViewModel.Current.HeicProcessor.CreatePreviewData(files, false);
            });
        }

        public void AddPreviews(IEnumerable<string> files)
        {
            ThreadPool.QueueUserWorkItem(t =>
            {
                MainViewModel.Current.HeicProcessor.CreatePreviewData(files, true);
            });
        }
    }
}
