using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using HeicConverter.Enums;
using HeicConverter.ViewModels;
using ImageMagick;

namespace HeicConverter.Processor
{
    /// <summary>
    /// Reads HEIC files with Magick.NET into preview photos and converts them to JPEG or PNG. Its
    /// methods run on pool threads and report through the events, on the same threads.
    /// </summary>
    public sealed class HeicProcessor
    {
        #region Props

        /// <summary>
        /// The longest side of a preview bitmap, twice the tile's image so it stays sharp.
        /// </summary>
        private const UInt32 PreviewSize = 180;

        private volatile Boolean _previewCanceled;
        private volatile Boolean _convertingCanceled;

        #endregion Props

        #region Events

        public event Action PreviewDataCanceled;
        public event Action<Int32, Int32> PreviewDataProgressChanged;
        public event Action<List<Photo>> PreviewDataCreated;
        public event Action<List<Photo>> PreviewDataAdded;
        public event Action ConvertingCanceled;
        public event Action<Int32, Int32> ConvertingProgressChanged;
        public event Action ConvertingFinished;

        #endregion Events

        #region Methods (Public functions)

        /// <summary>
        /// Makes a Photo of each file that can be read; the others are left out. add chooses
        /// PreviewDataAdded over PreviewDataCreated.
        /// </summary>
        public void CreatePreviewData(IEnumerable<String> files, Boolean add)
        {
            _previewCanceled = false;
            // A copy first: files may be a lazy query over the live photo list.
            List<String> paths = files.ToList();
            List<Photo> photos = new List<Photo>();

            for (Int32 i = 0; i < paths.Count; i++)
            {
                if (_previewCanceled)
                {
                    foreach (Photo photo in photos) photo.Bitmap.Dispose();
                    PreviewDataCanceled?.Invoke();
                    return;
                }

                try
                {
                    photos.Add(CreatePhoto(paths[i]));
                }
                catch (Exception)
                {
                }

                PreviewDataProgressChanged?.Invoke(i + 1, paths.Count);
            }

            if (add) PreviewDataAdded?.Invoke(photos);
            else PreviewDataCreated?.Invoke(photos);
        }

        public void CancelPreview()
        {
            _previewCanceled = true;
        }

        /// <summary>
        /// Writes each photo as Title plus .jpg or .png into outputDirectory; a photo that fails is
        /// skipped.
        /// </summary>
        public void ConvertHeic(IEnumerable<Photo> photos, String outputDirectory, OutputFormat format)
        {
            _convertingCanceled = false;
            List<Photo> items = photos.ToList();
            MagickFormat magickFormat = format == OutputFormat.PNG ? MagickFormat.Png : MagickFormat.Jpeg;
            String extension = format == OutputFormat.PNG ? ".png" : ".jpg";

            for (Int32 i = 0; i < items.Count; i++)
            {
                if (_convertingCanceled)
                {
                    ConvertingCanceled?.Invoke();
                    return;
                }

                try
                {
                    using (MagickImage image = new MagickImage(items[i].InputFilePath))
                    {
                        image.Write(Path.Combine(outputDirectory, items[i].Title + extension), magickFormat);
                    }
                }
                catch (Exception)
                {
                }

                ConvertingProgressChanged?.Invoke(i + 1, items.Count);
            }

            ConvertingFinished?.Invoke();
        }

        public void CancelConverting()
        {
            _convertingCanceled = true;
        }

        #endregion Methods (Public functions)

        #region Methods (Private functions)

        private static Photo CreatePhoto(String path)
        {
            using (MagickImage image = new MagickImage(path))
            {
                image.Thumbnail(PreviewSize, PreviewSize);

                using (MemoryStream stream = new MemoryStream(image.ToByteArray(MagickFormat.Png)))
                {
                    Photo photo = new Photo { InputFilePath = path, Title = Path.GetFileNameWithoutExtension(path) };

                    // Frozen, since it is made on a pool thread and shown on the UI thread.
                    BitmapFrame thumbnail = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    thumbnail.Freeze();
                    photo.Thumbnail = thumbnail;

                    // Made last, so a file that fails above leaves no bitmap undisposed. Copied, so
                    // the bitmap does not depend on the stream staying open.
                    stream.Position = 0;
                    using (Bitmap decoded = new Bitmap(stream))
                    {
                        photo.Bitmap = new Bitmap(decoded);
                    }

                    return photo;
                }
            }
        }

        #endregion Methods (Private functions)
    }
}
