/*
 * Scan-result panel that lists each available package as a checkable PackageEntry. Every checkbox
 * change re-evaluates CanStartInstallation and recomputes the download size from the checked
 * packages only. StartInstallation passes the checked packages to the main window as its selection
 * and finishes with the install command.
 */
using System.Collections.Generic;
using System.Linq;

using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.ScanResult
{
  public class ScanResultAdvancedPanelViewModel : PanelViewModelBase
  {
    private string _downloadSize;
    private bool _showDownloadSize = true;

    public ScanResultAdvancedPanelViewModel()
    {
      DisplayName = Resources.ScanResultAdvancedPanel_Title;
    }

    public bool ShowDownloadSize
    {
      get
      {
        return _showDownloadSize;
      }
      set
      {
        _showDownloadSize = value;
        NotifyOfPropertyChange("ShowDownloadSize");
      }
    }

    public string DownloadSize
    {
      get
      {
        return _downloadSize;
      }
      set
      {
        _downloadSize = value;
        NotifyOfPropertyChange("DownloadSize");
      }
    }

    public List<PackageEntry> Packages { get; private set; }

    public void SwitchToBasicView()
    {
      OnFinished(PanelCommand.ShowScanResultBasicPanel);
    }

    public bool CanStartInstallation
    {
      get
      {
        // Packages is only filled in OnInitialize, so this getter expects initialisation to have
        // run before the view binds to it.
        return Packages.Any(x => x.IsChecked);
      }
    }

    public void StartInstallation()
    {
      // The high-encryption-log check on the main window decides whether installation may start.
      // When it fails, nothing is stored and the panel stays.
      if (_mainWindow.CheckHighEncryptionLog())
      {
        _mainWindow.SelectedPackages = Packages
                                        .Where(x => x.IsChecked)
                                        .Select(x => x.Package)
                                        .ToList();
        OnFinished(PanelCommand.StartInstallation);
      }
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();

      var packages = _mainWindow.AvailablePackages;

      // Each entry gets IsCheckedChanged as its callback, which ties the list's checkboxes to the
      // button state and the size text.
      Packages = packages.Select(x => new PackageEntry(x, IsCheckedChanged)).ToList();

      ShowDownloadSize = (_mainWindow.RepositorySource == RepositorySource.Internet);
      // All entries start checked, so the first size is the sum over every available package.
      // Example: 10 MB plus 5 MB is formatted from 15 MB.
      DownloadSize = FileSystem.GetFormattedFileSize(packages.Sum(x => x.PackageCompressedSize));
    }

    private void IsCheckedChanged()
    {
      NotifyOfPropertyChange("CanStartInstallation");
      // Recomputed from all entries on every change rather than adjusted step by step. With
      // nothing checked, a size of 0 is formatted.
      DownloadSize = FileSystem.GetFormattedFileSize(Packages.Where(x => x.IsChecked).Sum(x => x.Package.PackageCompressedSize));
    }
  }
}
