/*
 * Panel shown when no updates are needed. Its title changes when the main window reports the state
 * after an installation, and Exit closes the main window unless CheckProposeInstalled returns
 * true.
 */
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.ScanResult
{
  public class UpToDatePanelViewModel : PanelViewModelBase
  {
    public UpToDatePanelViewModel()
    {
      DisplayName = Resources.UpToDatePanel_Title_ScanResult;
    }

    public void Exit()
    {
      if (!MainWindow.CheckProposeInstalled())
        MainWindow.TryClose();
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();

      if (MainWindow.UpToDateAfterInstallation)
        DisplayName = Resources.UpToDatePanel_Title_InstallationResult;
    }
  }
}
