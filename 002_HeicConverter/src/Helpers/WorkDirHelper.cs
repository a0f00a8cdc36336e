/*
 * Resolves a fixed two-level working folder under the machine-wide common application data folder,
 * plus paths and subfolders inside it. The static constructor computes the path once and tries to
 * create the folder. The lookup methods return null or false instead of throwing when a folder is
 * missing or cannot be created.
 */
using System;
using System.IO;

namespace HeicConverter.Helpers
{
    public sealed class WorkDirHelper
    {
        #region Props

        public static String WorkDirectoryPath { get; private set; }

        #endregion Props

        #region Methods (Constructors)

        static WorkDirHelper()
        {
            // This runs once per process, before first use. Later calls read this path; they do
            // not recompute it.
            WorkDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path.Combine("Dratedex", "WALTR HEIC Converter"));

            if (Directory.Exists(WorkDirectoryPath))
            {
                return;
            }

            // A creation failure is swallowed, so type initialization never throws; the other
            // methods retry creation on demand.
            try
            {
                Directory.CreateDirectory(WorkDirectoryPath);
            }
            catch (Exception)
            {
            }
        }

        #endregion Methods (Constructors)

        #region Methods (Public functions)

        public static DirectoryInfo GetWorkDirectory(Boolean tryCreateIfNotExists = true)
        {
            return GetDirectoryInternal(WorkDirectoryPath, tryCreateIfNotExists);
        }

        public static DirectoryInfo GetSubDirectory(String relativePath, Boolean tryCreateIfNotExists = true)
        {
            return GetDirectoryInternal(GetFullPath(relativePath), tryCreateIfNotExists);
        }

        /// <summary>
        /// Returns the folder if it exists, or creates it only when asked. It returns null when the
        /// folder is absent and creation was not asked for, or when any exception occurs (bad path,
        /// no access), so callers must check for null.
        /// </summary>
        private static DirectoryInfo GetDirectoryInternal(String path, Boolean tryCreateIfNotExists)
        {
            try
            {
                var result = new DirectoryInfo(path);
                if (result.Exists)
                {
                    return result;
                }

                if (tryCreateIfNotExists)
                {
                    result.Create();

                    return result;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        public static Boolean WorkDirectoryExists(Boolean tryCreateIfNotExists = true)
        {
            try
            {
                if (Directory.Exists(WorkDirectoryPath))
                {
                    return true;
                }

                if (tryCreateIfNotExists)
                {
                    Directory.CreateDirectory(WorkDirectoryPath);

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Path.Combine throws on a null relativePath outside GetDirectoryInternal's try. A rooted
        /// relativePath replaces the working folder entirely.
        /// </summary>
        public static String GetFullPath(String relativePath)
        {
            return Path.Combine(WorkDirectoryPath, relativePath);
        }

        #endregion Methods (Public functions)
    }
}
