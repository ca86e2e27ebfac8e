/*
 * First panel of the main window. It offers a choice between a local repository and the internet
 * when a local source is available, and shows an internet-only text otherwise. StartScan writes
 * the chosen source to the main window and refuses to go on when the internet is chosen but web
 * updates are not allowed.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Caliburn.Micro;

using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.Start
{
  public class StartPanelViewModel : PanelViewModelBase
  {
    private RepositorySource _selectedRepositorySource;

    public StartPanelViewModel()
    {
      this.DisplayName = Resources.StartPanel_Title;
    }

    public RepositorySource SelectedRepositorySource
    {
      get
      {
        return this._selectedRepositorySource;
      }
      set
      {
        this._selectedRepositorySource = value;
        this.NotifyOfPropertyChange("SelectedRepositorySource");
      }
    }

    /// <summary>
    /// Stays null when no local source is available, because only the local branch of OnInitialize
    /// fills it.
    /// </summary>
    public List<SourceEntry> RepositorySources { get; private set; }
    public string Text { get; private set; }

    public void StartScan()
    {
      this._mainWindow.RepositorySource = this.SelectedRepositorySource;
      // The source is stored on the main window before the check, so it keeps the choice even when
      // the scan is refused.
      if (!this._mainWindow.IsWebUpdateAllowed && this._mainWindow.RepositorySource == RepositorySource.Internet)
      {
        MessageBox.Show(Resources.StartPanel_Text_InternetNotAllowed, Resources.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
      }
      else
      {
        this.OnFinished(PanelCommand.StartScan);
      }
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      try
      {
        if (this._mainWindow.IsLocalSourceAvailable)
        {
          this.Text = Resources.StartPanel_Text_LocalSourceAvailable;
          this.RepositorySources = new List<SourceEntry>
          {
          new SourceEntry(RepositorySource.Local, Resources.StartPanel_Source_Local),
          new SourceEntry(RepositorySource.Internet, Resources.StartPanel_Source_Internet)
        };
          // Local is preselected whenever it is offered. Without a local source the field keeps
          // the enum's default value.
          this.SelectedRepositorySource = RepositorySource.Local;
        }
        else
        {
          this.Text = Resources.StartPanel_Text_InternetOnly;
        }
      }
      catch (Exception ex)
      {
        DUAction.ShowException(ex, false);
      }
      // Text and RepositorySources have setters that raise no notification, so both are announced
      // here once. This also happens when the lookup above failed and the error was shown.
      this.NotifyOfPropertyChange("Text");
      this.NotifyOfPropertyChange("RepositorySources");
    }
  }
}
