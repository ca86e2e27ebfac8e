using System;
using System.Reflection;
using System.Threading.Tasks;
using Caliburn.Micro;
using DeskUpdate.UI.ViewModels.Exceptions;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;

namespace DeskUpdate.UI.Helper
{
    /// <summary>
    /// Runs the window's work off the UI thread and shows what goes wrong in the exception dialog.
    /// </summary>
    public static class DUAction
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void ExecuteAsync(System.Action action)
        {
            Task.Run(() => Run(action, false));
        }

        public static void ExecuteAsyncWithRetry(System.Action action)
        {
            Task.Run(() => Run(action, true));
        }

        /// <summary>
        /// Shows the exception dialog on the UI thread; true when the user chose Retry.
        /// </summary>
        public static bool ShowException(Exception exception, bool canRetry)
        {
            bool retry = false;
            Execute.OnUIThread(() =>
            {
                retry = IoC.Get<IWindowManager>().ShowDialog(new ExceptionDialogViewModel(exception, canRetry)) == true;
            });
            return retry;
        }

        private static void Run(System.Action action, bool canRetry)
        {
            bool retry;
            do
            {
                try
                {
                    action();
                    retry = false;
                }
                catch (Exception ex)
                {
                    _log.Error("Exception in background action", ex);
                    retry = ShowException(ex, canRetry) && canRetry;
                }
            }
            while (retry);
        }
    }
}
