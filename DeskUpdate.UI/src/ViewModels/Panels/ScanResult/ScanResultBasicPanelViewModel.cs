/*
 * Summary scan-result panel that states how many updates were found and their combined compressed
 * size, shown only for an internet source. Starting installation from here selects every available
 * package. Both ScanResult and SwitchToAdvancedView open the advanced panel, where single packages
 * can be deselected.
 */
using System.Linq;

using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.ScanResult
{
  public class ScanResultBasicPanelViewModel : PanelViewModelBase
  {
    private RepositorySource _repositorySource;
    private string _scanResultText;
    private string _downloadSize;
    private bool _showDownloadSize = true;

    public ScanResultBasicPanelViewModel()
    {
      DisplayName = Resources.ScanResultBasicPanel_Title;
    }

    public string ScanResultText
    {
      get
      {
        return _scanResultText;
      }
      set
      {
        _scanResultText = value;
        NotifyOfPropertyChange("ScanResultText");
      }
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

    /// <summary>
    /// Finishes with the same command as SwitchToAdvancedView, so both actions lead to the advanced
    /// panel.
    /// </summary>
    public void ScanResult()
    {
      OnFinished(PanelCommand.ShowScanResultAdvancedPanel);
    }

    public void SwitchToAdvancedView()
    {
      OnFinished(PanelCommand.ShowScanResultAdvancedPanel);
    }

    public void StartInstallation()
    {
      if (_mainWindow.CheckHighEncryptionLog())
      {
        // No per-package choice here: the whole available list becomes the selection once the
        // high-encryption-log check passes.
        _mainWindow.SelectedPackages = _mainWindow.AvailablePackages;
        OnFinished(PanelCommand.StartInstallation);
      }
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();

      _repositorySource = _mainWindow.RepositorySource;
      var packages = _mainWindow.AvailablePackages;

      // Exactly one package uses the singular text. Any other count, including 0, is formatted
      // into the plural text, so 3 packages give that text with 3.
      ScanResultText = (packages.Count == 1) ? Resources.ScanResultBasicPanel_OneUpdateFoundText :
                                              string.Format(Resources.ScanResultBasicPanel_MultipleUpdatesFoundText, packages.Count);
      // The size is always computed, but it is shown only when packages come from the internet.
      ShowDownloadSize = (_repositorySource == RepositorySource.Internet);
      DownloadSize = FileSystem.GetFormattedFileSize(packages.Sum(x => x.PackageCompressedSize));
    }
  }
}
