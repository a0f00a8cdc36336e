using System;
using System.Diagnostics;

namespace Common.WinInterop.Helpers
{
    public static class ProcessHelper
    {
        #region Methods (Public functions)

        /// <summary>
        /// Opens link in the default browser; false instead of a throw when it can't.
        /// </summary>
        public static Boolean SafeStartBrowserLink(String link)
        {
            try
            {
                Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Methods (Public functions)
    }
}
