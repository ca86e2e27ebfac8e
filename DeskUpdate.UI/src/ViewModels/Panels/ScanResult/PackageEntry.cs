/*
 * Wraps one OUT_Package for the scan-result list. It adds a checkbox state and passes the
 * package's fields through. Every change of the checkbox raises a property notification and then
 * calls the owner's callback, so the owning panel can recompute its totals.
 */
using System;

using Caliburn.Micro;
using Action = System.Action;

using DeskUpdate.DuCore.Data;

namespace DeskUpdate.UI.ViewModels.Panels.ScanResult
{
  public class PackageEntry : PropertyChangedBase
  {
    private readonly OUT_Package _package;
    private readonly Action _changedCallback;
    /// <summary>
    /// New entries start checked, so every package is selected until the user deselects it.
    /// </summary>
    private bool _isChecked = true;
    private string _packageFileName;

    public PackageEntry(OUT_Package package, Action changedCallback)
    {
      this._package = package;
      this._changedCallback = changedCallback;
    }

    public OUT_Package Package { get { return _package; } }

    public bool IsChecked
    {
      get
      {
        return this._isChecked;
      }
      set
      {
        this._isChecked = value;
        this.NotifyOfPropertyChange("IsChecked");
        // The callback runs after the notification, so the owner sees the new IsChecked value when
        // it sums the selection.
        this._changedCallback?.Invoke();
      }
    }

    public string DisplayName { get { return _package.DisplayName; } }
    public string Category { get { return _package.Category; } }
    public string Version { get { return _package.Version; } }
    public int S3Id { get { return _package.S3Id; } }
    public string PackageFileName
    {
      get
      {
        // Computed once on first read and cached. PackageLocation is assumed not to change.
        if (_packageFileName == null)
        {
          _packageFileName = _package.PackageLocation;
          int index = _packageFileName.LastIndexOfAny(new[] { '/', '\\' });
          // "pkgs/sub/a.zip" gives the index of the last '/', and the substring "/a.zip" is
          // trimmed to "a.zip". A separator only at position 0 leaves the location unchanged.
          if (index > 0)
            _packageFileName = _packageFileName.Substring(index).TrimStart(new[] { '/', '\\' });
        }
        return _packageFileName;
      }
    }
    /// <summary>
    /// Null when the package has no SWPId, otherwise a labelled text such as "SWPId: 42".
    /// </summary>
    public string SoftwarePoolId { get { return _package.SWPId.HasValue ? $"SWPId: {_package.SWPId.Value}" : null; } }
    public long PackageSize { get; }
  }
}
