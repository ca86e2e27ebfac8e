/*
 * Dialog screen that shows one exception through an ExceptionViewModel under the application
 * title. Retry closes it with a true dialog result and Exit with false, so the caller of
 * ShowDialog can tell which button was used.
 */
using Caliburn.Micro;
using System;
using Properties = DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Exceptions
{
  public class ExceptionDialogViewModel : Screen
  {
    public ExceptionDialogViewModel(Exception exception, bool canRetry)
    {
      DisplayName = Properties.Resources.ApplicationTitle;
      CanRetry = canRetry;
      ExceptionViewModel = new ExceptionViewModel(exception, Properties.Resources.ExceptionDialog_Head);
    }

    public ExceptionViewModel ExceptionViewModel { get; }
    public bool CanRetry { get; } = true;

    public void Retry()
    {
      TryClose(true);
    }

    public void Exit()
    {
      TryClose(false);
    }
  }
}
