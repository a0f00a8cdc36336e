using System;
using System.IO;

namespace HeicConverter.Helpers
{
    /// <summary>
    /// Records runs in a small key=value file under the work folder. When the file can't be
    /// written, the answers come from memory for the rest of the run.
    /// </summary>
    public sealed class StorageManager
    {
        #region Props

        private const String LastRunProductVersionKey = "LastRunProductVersionValue";
        private const String RunRecordedKey = "RunRecorded";

        private static StorageManager _current;
        private readonly String _filePath;
        private Boolean _runRecorded;

        public static StorageManager Current => _current ?? (_current = new StorageManager(Path.Combine(WorkDirHelper.GetWorkDirectory()?.FullName ?? WorkDirHelper.WorkDirectoryPath, "Storage.txt")));

        /// <summary>
        /// The value recorded at the last run; 0 before any.
        /// </summary>
        public Int32 LastRunProductVersionValue { get; private set; }

        #endregion Props

        #region Methods (Constructors)

        public StorageManager(String filePath)
        {
            _filePath = filePath;

            try
            {
                foreach (String line in File.ReadAllLines(_filePath))
                {
                    String[] pair = line.Split('=');
                    if (pair.Length != 2)
                    {
                        continue;
                    }

                    if (pair[0] == LastRunProductVersionKey && Int32.TryParse(pair[1], out var value))
                    {
                        LastRunProductVersionValue = value;
                    }
                    else if (pair[0] == RunRecordedKey)
                    {
                        Boolean.TryParse(pair[1], out _runRecorded);
                    }
                }
            }
            catch
            {
            }
        }

        #endregion Methods (Constructors)

        #region Methods (Public functions)

        /// <summary>
        /// True when value is greater than the recorded one, which it then replaces.
        /// </summary>
        public Boolean IsFirstRunSinceUpgrade(Int32 value)
        {
            if (value <= LastRunProductVersionValue)
            {
                return false;
            }

            LastRunProductVersionValue = value;
            Save();

            return true;
        }

        /// <summary>
        /// True when no run was recorded before; records one.
        /// </summary>
        public Boolean IsFirstRunSinceInstall()
        {
            if (_runRecorded)
            {
                return false;
            }

            _runRecorded = true;
            Save();

            return true;
        }

        #endregion Methods (Public functions)

        #region Methods (Private functions)

        private void Save()
        {
            try
            {
                File.WriteAllLines(_filePath, new[] { $"{LastRunProductVersionKey}={LastRunProductVersionValue}", $"{RunRecordedKey}={_runRecorded}" });
            }
            catch
            {
            }
        }

        #endregion Methods (Private functions)
    }
}
