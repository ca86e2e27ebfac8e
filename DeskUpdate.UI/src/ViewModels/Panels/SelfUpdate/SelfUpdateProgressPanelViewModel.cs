/*
 * Runs the application's self-update in the background once the panel is activated. It rebuilds a
 * command line from this assembly's file name and the original arguments, hands it to the core
 * together with the module to update and the product version, and then closes the main window.
 */
using System;
using System.IO;
using System.Reflection;

using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.SelfUpdate
{
  public class SelfUpdateProgressPanelViewModel : PanelViewModelBase
  {
    public SelfUpdateProgressPanelViewModel()
    {
      DisplayName = Resources.SelfUpdateProgress_Title;
    }

    protected override void OnActivate()
    {
      base.OnActivate();

      DUAction.ExecuteAsync(() =>
      {
        // Get command line parameters without program path
        string fileName = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
        string commandLine = Environment.CommandLine.Trim();
        // The file name is searched case-insensitively in the full command line. For
        // "C:\app\Du.exe" /x the text after the name is `" /x`, and the closing quote is dropped.
        // A name found at position 0 leaves the command line unchanged.
        int index = commandLine.IndexOf(fileName, StringComparison.InvariantCultureIgnoreCase);
        if (index > 0)
        {
          commandLine = commandLine.Substring(index + fileName.Length);
          if (commandLine.StartsWith("\""))
            commandLine = commandLine.Substring(1);
        }

        // Put program path back together with remaining command line parameters
        string parameters = fileName;
        if (commandLine.Length > 0)
          parameters += string.Format(" {0}", commandLine);

        _duCore.ExecuteSelfUpdate(MainWindow.ModuleToUpdateOrInstall, AssemblyHelper.GetProductVersion(), parameters);

        // The main window closes once ExecuteSelfUpdate returns.
        MainWindow.TryClose();
      });
    }
  }
}
