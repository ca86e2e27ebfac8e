/*
 * Installs a last-resort handler for exceptions that escape the UI dispatcher. Each one is logged,
 * shown in a message box under the localized application title, and then ends the process with
 * exit code 1. The handler is attached before the base startup runs, so exceptions raised on the
 * dispatcher by Startup handlers are caught too.
 */
using System;
using System.Windows;
using log4net;
using System.Reflection;
using DeskUpdate.UI.Properties;
using System.Windows.Threading;
using DeskUpdate.UI.ViewModels.Exceptions;
using DeskUpdate.DuCore.Exceptions;
using DeskUpdate.DuCore;

namespace DeskUpdate.UI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void OnStartup(StartupEventArgs e)
        {
            Current.DispatcherUnhandledException += AppDispatcherUnhandledException;

            base.OnStartup(e);
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            _log.Error("Unhandled exception", e.Exception);

            Exception ex = e.Exception;

            // Code invoked through reflection throws its exceptions wrapped in
            // TargetInvocationException. Unwrapping one level shows the user the real message,
            // while the log entry above still keeps the wrapper.
            if(ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            var title = DeskUpdate.UI.Properties.Resources.ApplicationTitle;

            MessageBox.Show(string.Format("{0} Exception!\n\n{1}\n", title, ex.Message), title, MessageBoxButton.OK, MessageBoxImage.Hand);

            // Handled stops WPF's default crash dialog, and Exit(1) then ends the process anyway,
            // so the app never resumes after an unhandled error.
            e.Handled = true;
            Environment.Exit(1);
        }
    }
}
