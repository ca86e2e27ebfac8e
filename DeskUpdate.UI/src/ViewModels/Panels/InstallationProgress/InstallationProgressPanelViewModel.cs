/*
 * Panel that starts downloading and installing the selected packages on the core and then polls
 * its progress once per second on a background action. Running status updates the progress text.
 * Reboot or shutdown statuses either start the system shutdown at once or hand over to the reboot
 * panel. Cancel and completion finish the panel with the matching command. While the loop runs,
 * CanClose refuses to close and the main window's config access is disabled.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;

using DeskUpdate.DuCore.Data;
using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.InstallationProgress
{
  public class InstallationProgressPanelViewModel : PanelViewModelBase
  {
    /// <summary>
    /// True from OnActivate until OnFinished. CanClose reads it to block closing while packages are
    /// being processed.
    /// </summary>
    private bool _isRunning;
    /// <summary>
    /// Set by Cancel so that the polling loop stops writing the progress text and the canceling
    /// message stays visible.
    /// </summary>
    private bool _isCanceled;
    private bool _isRebootAllowed;
    private bool _shutdownAfterInstallation;
    private string _installationProgressText;
    private bool _canCancel = true;

    public InstallationProgressPanelViewModel()
    {
      DisplayName = Resources.InstallationProgressPanel_Title;
    }

    public bool IsRebootAllowed
    {
      get
      {
        return _isRebootAllowed;
      }
      set
      {
        _isRebootAllowed = value;
        NotifyOfPropertyChange("IsRebootAllowed");
      }
    }

    public bool ShutdownAfterInstallation
    {
      get
      {
        return _shutdownAfterInstallation;
      }
      set
      {
        _shutdownAfterInstallation = value;
        NotifyOfPropertyChange("ShutdownAfterInstallation");
      }
    }

    public string InstallationProgressText
    {
      get
      {
        return this._installationProgressText;
      }
      set
      {
        this._installationProgressText = value;
        NotifyOfPropertyChange("InstallationProgressText");
      }
    }

    public bool CanCancel
    {
      get
      {
        return _canCancel;
      }

      private set
      {
        _canCancel = value;
        NotifyOfPropertyChange("CanCancel");
      }
    }

    /// <summary>
    /// Only asks the core to stop. The panel finishes when a later poll sees the Canceled status.
    /// </summary>
    public void Cancel()
    {
      this._isCanceled = true;
      this.CanCancel = false;
      this.InstallationProgressText = Resources.InstallationProgressPanel_CancelingInstallation;
      this._duCore.BreakDownloadAndInstall("User canceled.");
    }

    /// <summary>
    /// Resets the running flag and turns config access back on before the base class handles the
    /// command.
    /// </summary>
    protected override void OnFinished(PanelCommand panelCommand)
    {
      this._isRunning = false;
      _mainWindow.CanOpenConfig = true;
      base.OnFinished(panelCommand);
    }

    protected override void OnActivate()
    {
      base.OnActivate();
      // Reset on each activation, so a cancel from an earlier run does not carry over.
      this._isRunning = true;
      _mainWindow.CanOpenConfig = false;
      this._isCanceled = false;
      this.CanCancel = true;
      // Read once here and captured by the loop, so the wording stays the same for the whole run.
      bool isLocalRepository = (this._mainWindow.RepositorySource == RepositorySource.Local);
      if (isLocalRepository)
        this.InstallationProgressText = Resources.InstallationProgressPanel_StartingExtraction;
      else
        this.InstallationProgressText = Resources.InstallationProgressPanel_StartingDownloadAndExtraction;
      DUAction.ExecuteAsync(() =>
      {
        // The core receives the description files of the packages chosen on the scan-result
        // panels.
        this._duCore.DownloadAndInstallPackages(false, _mainWindow.SelectedPackages.Select(x => x.PackageDescriptionFile).ToList());
        while (true)
        {
          var information = this._duCore.GetProgressInformation();
          if (information.Status == OUT_Status.Running)
          {
            // The text is only updated once the core knows the total, which avoids an "x of 0"
            // text.
            if (!this._isCanceled && information.PackagesTotal > 0)
            {
              // Counters are zero-based, so +1 names the package being worked on. With 2 of 5
              // downloaded the text says package 3 of 5. Once all are downloaded, the install
              // count takes over in the same way.
              if (information.PackagesDownloaded < information.PackagesTotal)
              {
                if (isLocalRepository)
                  this.InstallationProgressText = string.Format(Resources.InstallationProgressPanel_ExtractingPackageXofY, information.PackagesDownloaded + 1, information.PackagesTotal);
                else
                  this.InstallationProgressText = string.Format(Resources.InstallationProgressPanel_DownloadingAndExtractingPackageXofY, information.PackagesDownloaded + 1, information.PackagesTotal);
              }
              else
                this.InstallationProgressText = string.Format(Resources.InstallationProgressPanel_InstallingPackageXofY, information.PackagesInstalled + 1, information.PackagesTotal);
            }
          }
          else if (information.Status == OUT_Status.RebootRequired ||
              information.Status == OUT_Status.RebootRequiredContinue ||
              information.Status == OUT_Status.ShutdownRequired ||
              information.Status == OUT_Status.ShutdownRequiredContinue)
          {
            if (_shutdownAfterInstallation || _isRebootAllowed)
            {
              // A reboot-required status still ends in a shutdown when the user asked for shutdown
              // after installation. The negation of this flag is what InitiateSystemShutdown
              // receives.
              var performShutdown = _shutdownAfterInstallation || information.Status == OUT_Status.ShutdownRequired || information.Status == OUT_Status.ShutdownRequiredContinue;
              _duCore.InitiateSystemShutdown(!performShutdown, string.Empty, 0);
              this._mainWindow.ForceClose = true;
              this._mainWindow.TryClose();
            }
            else
            {
              // The status is stored on the main window, where the reboot panel reads it to choose
              // its text and action.
              MainWindow.RebootShutdownStatus = information.Status;
              this.OnFinished(PanelCommand.ShowRebootPanel);
            }
            // Every non-Running status ends the loop, so Thread.Sleep is reached only while the
            // core is still running.
            return;
          }
          else if (information.Status == OUT_Status.Canceled)
          {
            this.OnFinished(PanelCommand.Cancel);
            return;
          }
          else
          {
            // Any other status is treated as finished. A requested shutdown then takes priority
            // over the result panel.
            if (_shutdownAfterInstallation)
            {
              _duCore.InitiateSystemShutdown(false, string.Empty, 0);
              this._mainWindow.ForceClose = true;
              this._mainWindow.TryClose();
              return;
            }
            this.OnFinished(PanelCommand.ShowInstallationResultPanel);
            return;
          }
          Thread.Sleep(1000);
        }
      });
    }

    public override void CanClose(Action<bool> callback)
    {
      if (_isRunning)
      {
        // The callback gets its answer before the message box opens, so the close request is
        // rejected right away and the box only informs the user.
        callback.Invoke(false);
        MessageBox.Show(string.Format(Resources.Application_StillActive, Resources.ApplicationTitle), Resources.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
      }
      else
        callback.Invoke(true);
    }
  }
}
