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
      if (MainWindow.RebootShutdownStatus == OUT_Status.Completed_PostActions_Pending || MainWindow.RebootShutdownStatus == OUT_Status.Completed_UpRequests_Pending)
        RebootText = Resources.RebootPanel_Text_Continue;
    }

    public void Reboot()
    {
      bool performRestart = MainWindow.RebootShutdownStatus == OUT_Status.Completed_PostActions_and_UpRequests_Pending || MainWindow.RebootShutdownStatus == OUT_Status.Completed_UpRequests_Pending;
      _duCore.InitiateSystemShutdown(!performRestart, string.Empty, 0);
      _mainWindow.TryClose();
    }
  }
}
