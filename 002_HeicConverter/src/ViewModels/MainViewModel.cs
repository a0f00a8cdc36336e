/*
 * Holds the app-wide UI state for a HEIC conversion screen. A single shared instance, reached
 * through Current, wires its commands and the processor's events, and drives the Start,
 * Processing, Preview, Converting and Done states. Files arrive from Browse or ProcessDrop and go
 * to PreviewViewModel, which runs the processor on the thread pool. The processor's events come
 * back here and are marshalled onto the UI dispatcher to update Progress, the photo list and the
 * state. AllowDrop follows the state, and the Photos list with its bitmaps is shared with
 * PreviewViewModel, which also disposes them on Back and Delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Threading;
using HeicConverter.Enums;
using HeicConverter.Helpers;
using HeicConverter.Processor;
using Microsoft.Win32;
using Application = System.Windows.Application;
using Common.WinInterop.Helpers;

namespace HeicConverter.ViewModels
{
    public sealed class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for the lazily created shared instance; the constructor is private, so
        /// Current is the only way to get one.
        /// </summary>
        private static MainViewModel _current;
        private ApplicationState _applicationState;
        private int _progress;
        private bool _isDropOver;
        private bool _allowDrop = true;
        /// <summary>
        /// The preview view model is created once here, so this class and the preview screen work
        /// on the same Photos collection.
        /// </summary>
        public PreviewViewModel PreviewVm { get; } = new PreviewViewModel();
        public HeicProcessor HeicProcessor { get; } = new HeicProcessor();

        private MainViewModel()
        {
            // The command lambdas ignore their parameter, and every command can always execute.
            BrowseCommand = new RelayCommand(o => Browse(), o => true);
            CancelPreviewGenerationCommand = new RelayCommand(o => HeicProcessor.CancelPreview(), o => true);
            CancelConvertingCommand = new RelayCommand(o => HeicProcessor.CancelConverting(), o => true);
            GoToStartCommand = new RelayCommand(o => GoToStart(), o => true);
            OpenWaltrCommand = new RelayCommand(o => OpenWaltr(), o => true);

            // The processor's events are subscribed once in the constructor and never
            // unsubscribed; the shared instance is never replaced, so each event has one handler
            // from here.
            HeicProcessor.PreviewDataCanceled += HeicProcessorOnPreviewDataCanceled;
            HeicProcessor.PreviewDataProgressChanged += HeicProcessorOnPreviewDataProgressChanged;
            HeicProcessor.PreviewDataCreated += HeicProcessorOnPreviewDataCreated;
            HeicProcessor.PreviewDataAdded += HeicProcessorOnPreviewDataAdded;
            HeicProcessor.ConvertingCanceled += HeicProcessorOnConvertingCanceled;
            HeicProcessor.ConvertingProgressChanged += HeicProcessorOnConvertingProgressChanged;
            HeicProcessor.ConvertingFinished += HeicProcessorOnConvertingFinished;

            UpdateVm = new UpdateViewModel();
        }

        public static MainViewModel Current => _current ?? (_current = new MainViewModel());

        public RelayCommand BrowseCommand { get; }
        public RelayCommand CancelPreviewGenerationCommand { get; }
        public RelayCommand CancelConvertingCommand { get; }
        public RelayCommand GoToStartCommand { get; }
        public RelayCommand OpenWaltrCommand { get; }

        /// <summary>
        /// The setter has no equality check, so every assignment raises PropertyChanged even when
        /// the value is unchanged. Drops are allowed only in Start and Preview, and any other
        /// value, including an unlisted one, disables them.
        /// </summary>
        public ApplicationState ApplicationState
        {
            get => _applicationState;
            set
            {
                _applicationState = value;
                switch (_applicationState)
                {
                    case ApplicationState.Start:
                        AllowDrop = true;
                        break;

                    case ApplicationState.Processing:
                        AllowDrop = false;
                        break;

                    case ApplicationState.Preview:
                        AllowDrop = true;
                        break;

                    case ApplicationState.Converting:
                        AllowDrop = false;
                        break;

                    case ApplicationState.Done:
                        AllowDrop = false;
                        break;

                    default:
                        AllowDrop = false;
                        break;
                }
                RaisePropertyChanged();
            }
        }

        public int Progress
        {
            get => _progress;
            set
            {
                if (_progress == value) return;
                _progress = value;
                RaisePropertyChanged();
            }
        }

        public bool IsDropOver
        {
            get => _isDropOver;
            set
            {
                if (_isDropOver == value) return;
                _isDropOver = value;
                RaisePropertyChanged();
            }
        }

        public bool AllowDrop
        {
            get => _allowDrop;
            set
            {
                if (_allowDrop == value) return;
                _allowDrop = value;
                RaisePropertyChanged();
            }
        }

        public UpdateViewModel UpdateVm { get; }

        public void OnLoad()
        {
            StorageManager.Current.IsFirstRunSinceUpgrade(StorageManager.Current.LastRunProductVersionValue + 1);
            StorageManager.Current.IsFirstRunSinceInstall();
            UpdateVm.CheckUpdates(false);
        }

        private void HeicProcessorOnPreviewDataCanceled()
        {
            // Processor events can fire on a thread pool worker because previews and conversions
            // are queued there. Each handler therefore applies its UI changes synchronously on the
            // dispatcher, and if Dispatcher is null the update is skipped.
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ApplicationState = ApplicationState.Start;
                Progress = 0;
            }));
        }

        private void HeicProcessorOnPreviewDataProgressChanged(int current, int total)
        {
            // Preview progress is scaled to 0–50 with integer division: for 3 of 10 files, 3*50/10
            // = 15, and at 10 of 10 it reaches 50.
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() => { Progress = (current * 50) / total; }));
        }

        private void HeicProcessorOnPreviewDataCreated(List<Photo> photos)
        {
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Old bitmaps are disposed before the list is replaced, because the cleared Photo
                // entries are the only place they are held here.
                foreach (Photo photo in PreviewVm.Photos) photo.Bitmap.Dispose();
                PreviewVm.Photos.Clear();
                photos.ForEach(PreviewVm.Photos.Add);
                // Preview is set first and then replaced by Start if nothing was produced, so an
                // empty result returns to the start screen with drops still allowed.
                ApplicationState = ApplicationState.Preview;
                Progress = 0;
                if (!PreviewVm.Photos.Any()) ApplicationState = ApplicationState.Start;
                else PreviewVm.Enabled = true;
            }));
        }

        private void HeicProcessorOnPreviewDataAdded(List<Photo> photos)
        {
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Appends without touching ApplicationState, which stays Preview. It also undoes
                // the Enabled and AllowDrop lock that ProcessDrop set before adding.
                photos.ForEach(PreviewVm.Photos.Add);
                Progress = 0;
                PreviewVm.Enabled = true;
                AllowDrop = true;
            }));
        }

        private void HeicProcessorOnConvertingCanceled()
        {
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ApplicationState = ApplicationState.Preview;
                Progress = 0;
            }));
        }

        private void HeicProcessorOnConvertingProgressChanged(int current, int total)
        {
            // Conversion uses the same 0–50 scale as previews; for example, 7 of 20 gives 350/20 =
            // 17.
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() => { Progress = (current * 50) / total; }));
        }

        private void HeicProcessorOnConvertingFinished()
        {
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ApplicationState = ApplicationState.Done;
                Progress = 0;
            }));
        }

        private void Browse()
        {
            Progress = 0;

            OpenFileDialog dlg = new OpenFileDialog
            {
                Multiselect = true,
                Filter = "HEIC images (*.heic)|*.heic",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };

            bool? result = dlg.ShowDialog();
            // Returns when the dialog is cancelled or closed. The existence check looks only at
            // FileName, the first selected file, while all FileNames are passed on.
            if (result == null || !result.Value || !File.Exists(dlg.FileName)) return;
            ApplicationState = ApplicationState.Processing;
            PreviewVm.ProcessPreviews(dlg.FileNames);
        }

        /// <summary>
        /// Accepts dropped paths, keeping only .heic files and expanding folders; null input is
        /// ignored.
        /// </summary>
        public void ProcessDrop(IEnumerable<string> files)
        {
            if (files == null) return;

            List<string> filesToProcess = new List<string>();
            foreach (string file in files)
            {
                if (Directory.Exists(file))
                {
                    // Folders are searched recursively for .heic files. An unreadable subfolder
                    // makes GetFiles throw: that dropped folder is skipped and the rest of the drop
                    // goes on.
                    try
                    {
                        filesToProcess.AddRange(Directory.GetFiles(file, "*.heic", SearchOption.AllDirectories));
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
                else
                {
                    // Names without an extension are skipped. The extension comparison ignores
                    // case, so IMG.HEIC is accepted.
                    string extension = Path.GetExtension(file);
                    if (String.IsNullOrEmpty(extension)) continue;
                    if (extension.ToLowerInvariant().Equals(".heic")) filesToProcess.Add(file);
                }
            }

            // In Preview, the drop adds to the current list, and the view and further drops stay
            // locked until the processor reports back. Except removes paths already shown as well
            // as duplicates within the drop, using case-sensitive ordinal string equality. In any
            // other state, the drop starts a fresh preview run.
            if (ApplicationState == ApplicationState.Preview)
            {
                PreviewVm.Enabled = false;
                AllowDrop = false;
                PreviewVm.AddPreviews(filesToProcess.Except(PreviewVm.Photos.Select(p => p.InputFilePath)));
            }
            else
            {
                ApplicationState = ApplicationState.Processing;
                PreviewVm.ProcessPreviews(filesToProcess);
            }
        }

        /// <summary>
        /// Returns to the start screen: bitmaps are disposed, the list is emptied and the output
        /// format is put back to JPEG. The work runs through the dispatcher, so this can be called
        /// from a non-UI thread.
        /// </summary>
        public void GoToStart()
        {
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                foreach (Photo photoPreview in PreviewVm.Photos) photoPreview.Bitmap.Dispose();
                PreviewVm.Photos.Clear();
                ApplicationState = ApplicationState.Start;
                PreviewVm.Format = OutputFormat.JPEG;
            }));
        }

        /// <summary>
        /// Opens a fixed web page through ProcessHelper.SafeStartBrowserLink.
        /// </summary>
        public void OpenWaltr()
        {
            ProcessHelper.SafeStartBrowserLink("https://dratedex.com/waltr/");
        }
    }

    /// <summary>
    /// Photo is a value type, so copies share the same Bitmap object. Its default equality, used by
    /// Contains and Remove in PreviewViewModel, compares all four property values.
    /// </summary>
    public struct Photo
    {
        public string InputFilePath { get; set; }
        public string Title { get; set; }
        public System.Drawing.Bitmap Bitmap { get; set; }
        public ImageSource Thumbnail { get; set; }
    }
}
