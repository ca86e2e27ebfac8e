/*
 * Panel for an operation the core reports as pending. Resume tells the core to continue and moves
 * on to a scan. Cancel asks for confirmation, tells the core to break, and finishes the panel as
 * canceled.
 */
using System;
using System.Windows;

using DeskUpdate.DuCore.Data;
using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.PendingOperation
{
  public class PendingOperationPanelViewModel : PanelViewModelBase
  {
    public PendingOperationPanelViewModel()
    {
      DisplayName = Resources.PendingOperationPanel_Title;
    }

    public void ResumeInstallation()
    {
      _duCore.ControlPendingOperation(IN_ControlCommand.Continue);
      // The panel moves on to the scan right after sending the command, without waiting for the
      // core.
      OnFinished(PanelCommand.StartScan);
    }

    public void CancelInstallation()
    {
      try
      {
        // Nothing happens on No. Errors from the message box or from the core are shown, and the
        // panel stays open.
        if (MessageBox.Show(Resources.PendingOperationPanel_CancelConfirmation, Resources.ApplicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
          _duCore.ControlPendingOperation(IN_ControlCommand.Break);
          OnFinished(PanelCommand.Cancel);
        }
      }
      catch(Exception ex)
      {
        DUAction.ShowException(ex, false);
      }
    }
  }
}
