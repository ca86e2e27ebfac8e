/*
 * Dialog screen that reports a required system update. OpenLink hands the Microsoft support page
 * in KbUrl to the shell, and Exit closes the dialog.
 */
using System.Diagnostics;
using Caliburn.Micro;
using Properties = DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Exceptions
{
  public class KB2533623RequiredDialogViewModel : Screen
  {
    public KB2533623RequiredDialogViewModel()
    {
      DisplayName = $"{Properties.Resources.ApplicationTitle} - {Properties.Resources.KB2533623RequiredDialog_Title}";
    }

    public string KbUrl { get { return @"https://support.microsoft.com/en-us/help/2533623/"; } }

    public void OpenLink()
    {
      Process.Start(KbUrl);
    }

    public void Exit()
    {
      TryClose();
    }
  }
}
