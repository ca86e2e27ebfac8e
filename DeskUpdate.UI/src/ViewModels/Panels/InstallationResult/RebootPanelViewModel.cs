/*
 * Panel shown when installation ends with a reboot or shutdown status. It reads the status that
 * the installation progress panel stored on the main window, both to pick its text and to decide
 * whether Reboot restarts or shuts down the system.
 */
using DeskUpdate.DuCore.Data;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.InstallationResult
{
  internal class RebootPanelViewModel : PanelViewModelBase
  {
    private string _rebootText = Resources.RebootPanel_Text;

    public RebootPanelViewModel()
    {
      DisplayName = Resources.RebootPanel_Title;
    }

    public string RebootText
    {
      get
      {
        return this._rebootText;
      }
      set
      {
        this._rebootText = value;
        this.NotifyOfPropertyChange("RebootText");
      }
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      // The two "Continue" statuses switch to a different text. Every other status keeps the
      // default text set in the field initializer.
      if (MainWindow.RebootShutdownStatus == OUT_Status.RebootRequiredContinue || MainWindow.RebootShutdownStatus == OUT_Status.ShutdownRequiredContinue)
        RebootText = Resources.RebootPanel_Text_Continue;
    }

    public void Reboot()
    {
      // Shutdown statuses power off. The remaining reboot statuses pass true as the first
      // argument, the same way the progress panel does.
      bool performShutdown = MainWindow.RebootShutdownStatus == OUT_Status.ShutdownRequired || MainWindow.RebootShutdownStatus == OUT_Status.ShutdownRequiredContinue;
      _duCore.InitiateSystemShutdown(!performShutdown, string.Empty, 0);
      _mainWindow.TryClose();
    }
  }
}
