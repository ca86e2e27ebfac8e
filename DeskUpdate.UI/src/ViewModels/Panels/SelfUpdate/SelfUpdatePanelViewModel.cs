/*
 * Panel offering an update of the application itself. It shows the current and web versions from
 * the main window's SelfUpdate and starts the update only after the high-encryption-log check
 * passes.
 */
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.SelfUpdate
{
  public class SelfUpdatePanelViewModel : PanelViewModelBase
  {
    public SelfUpdatePanelViewModel()
    {
      DisplayName = Resources.SelfUpdatePanel_Title;
    }

    public string CurrentVersion { get { return _mainWindow.SelfUpdate.CurrentVersion; } }
    public string NewVersion { get { return _mainWindow.SelfUpdate.WebVersion; } }

    public void StartUpdate()
    {
      if (_mainWindow.CheckHighEncryptionLog())
        OnFinished(PanelCommand.StartSelfUpdate);
    }
  }
}
