/*
 * Checks for a newer release in the background and reports the result on the UI thread.
 * CheckUpdates sets State to Checking and starts a GetRequest without waiting. The job's handlers
 * run on a pool thread, so OnFeedReceived and OnCheckFailed each marshal their state changes and
 * message boxes to the application's Dispatcher. A feed that cannot be parsed is handled the same
 * way as a failed request.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Threading;
using System.Xml.Linq;
using Common.WinInterop.Helpers;
using HeicConverter.Enums;
using HeicConverter.Windows;
using WebRequests;
using Application = System.Windows.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace HeicConverter.ViewModels
{
    /// <summary>
    /// Checks the update feed named by the appSettings key UpdateFeedUrl, a single element
    /// &lt;update version="1.2.3" url="…"/&gt;, against the program's assembly version.
    /// </summary>
    public sealed class UpdateViewModel : ViewModelBase
    {
        private UpdateWindowState _state;
        private UpdateErrorType _errorType;

        public UpdateWindowState State
        {
            get => _state;
            set
            {
                _state = value;
                RaisePropertyChanged();
            }
        }

        public UpdateErrorType ErrorType
        {
            get => _errorType;
            set
            {
                _errorType = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// An available update is always offered; showAll also shows that there is none, or that
        /// the check failed.
        /// </summary>
        public void CheckUpdates(bool showAll)
        {
            State = UpdateWindowState.Checking;
            GetRequest request = new GetRequest(ConfigurationManager.AppSettings["UpdateFeedUrl"]);
            request.OnTaskCompleted += (sender, stream, feed) => OnFeedReceived(feed, showAll);
            request.OnException += (sender, exception) => OnCheckFailed(showAll);
            // Not awaited: the method returns while State is still Checking, and the result
            // arrives later through one of the two handlers.
            request.Start();
        }

        private void OnFeedReceived(string feed, bool showAll)
        {
            Version version;
            string url;
            try
            {
                XElement update = XElement.Parse(feed);
                // A missing or malformed version attribute makes new Version throw, which routes
                // to OnCheckFailed below.
                version = new Version((string)update.Attribute("version"));
                url = (string)update.Attribute("url");
            }
            catch (Exception)
            {
                OnCheckFailed(showAll);
                return;
            }

            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (version > Assembly.GetExecutingAssembly().GetName().Version)
                {
                    State = UpdateWindowState.UpdateAvailable;
                    DialogResult answer = MessageBox.Show($"Version {version} is available. Open its download page?", ProductData.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    // SafeStartBrowserLink catches any throw, so a feed without a url only makes
                    // it return false.
                    if (answer == DialogResult.Yes) ProcessHelper.SafeStartBrowserLink(url);
                }
                else
                {
                    State = UpdateWindowState.NoUpdates;
                    if (showAll) MessageBox.Show("You have the latest version.", ProductData.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }));
        }

        private void OnCheckFailed(bool showAll)
        {
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // ErrorType is set before State, so anything that reacts to the state change
                // already sees the error kind.
                ErrorType = UpdateErrorType.CheckingError;
                State = UpdateWindowState.ErrorOccurred;
                if (showAll) MessageBox.Show("The check for updates failed.", ProductData.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }));
        }
    }
}
