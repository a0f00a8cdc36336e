namespace HeicConverter.Windows
{
    /// <summary>
    /// The converter maps Checking, Verifying, Downloading and ErrorOccurred; all others clear
    /// progress.
    /// </summary>
    public enum UpdateWindowState
    {
        /// <summary>
        /// Window is checking for update.
        /// </summary>
        Checking,

        /// <summary>
        /// There are no updates available.
        /// </summary>
        NoUpdates,
        UpdateAvailable,
        Downloading,
        Verifying,
        ErrorOccurred
    }
}
