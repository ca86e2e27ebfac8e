/*
 * Startup screen that initialises the core once its view has loaded, on the work delegate passed
 * to DUAction.ExecuteAsyncWithRetry. It then makes sure the terms of service are accepted, asking
 * in a dialog if needed, and opens the main window. A second running instance or a missing
 * required update ends the launch with a message and closes this screen. Any other initialisation
 * error is logged and shown, but the launch still goes on to the terms-of-service step.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

using Caliburn.Micro;

using log4net;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;

using DeskUpdate.DuCore;
using DeskUpdate.DuCore.Exceptions;
using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;
using DeskUpdate.UI.ViewModels.Config;
using DeskUpdate.UI.ViewModels.Exceptions;
using DeskUpdate.UI.ViewModels.TermsOfService;

namespace DeskUpdate.UI.ViewModels.Launcher
{
  [Export]
  public class LauncherViewModel : Screen
  {
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    protected override void OnViewLoaded(object view)
    {
      base.OnViewLoaded(view);

      DUAction.ExecuteAsyncWithRetry(() =>
      {
        var core = new DuCoreInterface();

        try
        {
          // Must succeed before the main window is built, because the catch blocks below decide
          // whether the launch goes on at all.
          core.InitializeInstance(DuCore.Data.IntendedCoreUsage.Full);
        }
        catch (InstanceAlreadyRunningException e)
        {
          _log.Error("Instance is already running", e);
          // MessageBox.Show blocks, so the screen only closes after the user has confirmed the
          // message.
          MessageBox.Show(string.Format(Resources.Application_InstanceAlreadyRunning, Resources.ApplicationTitle), Resources.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
          TryClose();
          return;
        }
        catch (KB2533623RequiredException)
        {
          _log.Error("KB2533623 is required!");

          // we are called from a background thread, so let's switch back to UI thread
          Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)delegate
          {
            var windowManager = IoC.Get<IWindowManager>();
            var KBRequiredDialog = new KB2533623RequiredDialogViewModel();
            windowManager.ShowDialog(KBRequiredDialog);
          });
          TryClose();
          return;
        }
        catch (Exception ex)
        {
          _log.Error("Exception while DuCore.InitializeInstance()", ex);
          // There is no return here, so control falls through to the terms-of-service check and
          // the main window.
          DUAction.ShowException(ex, false);
        }

        var manager = IoC.Get<IWindowManager>();
        bool termsOfServiceAccepted = false;
        // When the terms were accepted earlier, no dialog is shown and the launch goes straight
        // on.
        if (TermsOfServiceDialogViewModel.TermsOfServiceAlreadyAccepted())
        {
          termsOfServiceAccepted = true;
        }
        else
        {
          // we are called from a background thread, so let's switch back to UI thread
          Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)delegate
          {
            var tosVM = new TermsOfServiceDialogViewModel(TermsOfServiceType.License);
            // Dispatcher.Invoke runs synchronously, so this assignment is already done when
            // termsOfServiceAccepted is read below. A dialog closed any other way than with true
            // counts as not accepted.
            termsOfServiceAccepted = manager.ShowDialog(tosVM) == true;
          });
        }

        if (termsOfServiceAccepted)
        {
          var main = IoC.Get<MainWindowViewModel>();
          // Init runs on the calling thread before the window is shown. Only ShowWindow is
          // marshalled to the UI thread.
          main.Init();
          Execute.OnUIThread(() => manager.ShowWindow(main));
          TryClose();

          // StartupAction is read after Init has run. The config dialog opens on top of the main
          // window that was just shown.
          if (main.StartupAction == StartupAction.ShowConfigDialog)
            Execute.OnUIThread(() => manager.ShowDialog(new ConfigDialogViewModel(main)));
        }
        else
        {
          TryClose();
        }
      });
    }

    public LauncherViewModel()
    {
    }
  }
}
