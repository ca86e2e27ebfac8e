/*
 * Runs the update scan each time the panel is activated and reports the outcome through
 * OnFinished. It picks local or web mode from the main window's RepositorySource, checks for a
 * required self-update on Internet scans, then lists evaluated packages and keeps those with an
 * update available. Results are written to shared main-window properties before the matching
 * PanelCommand is raised. While the scan runs, the panel blocks closing and disables the config
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DeskUpdate.DuCore.Data;
using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Panels.ScanProgress
{
    public class ScanProgressPanelViewModel : PanelViewModelBase
    {
        /// <summary>
        /// True from activation until OnFinished; CanClose refuses to close while it is set.
        /// </summary>
        private bool _isRunning;

        // cancel flag
        private bool _isCanceled;

        public ScanProgressPanelViewModel()
        {
            DisplayName = Resources.ScanProgressPanel_Title;
        }

        public List<OUT_Package> Packages { get; private set; }

        private string _scanProgressText;
        public string ScanProgressText
        {
            get { return _scanProgressText; }
            set
            {
                _scanProgressText = value;
                NotifyOfPropertyChange("ScanProgressText");
            }
        }

        private bool _canCancel = true;
        public bool CanCancel
        {
            get { return _canCancel; }
            private set
            {
                _canCancel = value;
                NotifyOfPropertyChange("CanCancel");
            }
        }

        /// <summary>
        /// Only sets a flag: the running work continues and checks the flag once, after the package
        /// list arrives, so a required self-update still leads to the self-update panel. Setting
        /// CanCancel to false disables the bound Cancel action.
        /// </summary>
        public void Cancel()
        {
            _isCanceled = true;
            CanCancel = false;
            ScanProgressText = Resources.ScanProgressPanel_CancelText;
        }

        protected override void OnFinished(PanelCommand panelCommand)
        {
            // Cleared before raising Finished because the main window then switches panels, and
            // the conductor first asks this panel's CanClose, which refuses while running.
            _isRunning = false;
            _mainWindow.CanOpenConfig = true;
            base.OnFinished(panelCommand);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Flags are reset on every activation because the main window reuses one instance of
            // this panel.
            _isRunning = true;
            _mainWindow.CanOpenConfig = false;

            _isCanceled = false;
            CanCancel = true;
            ScanProgressText = Resources.ScanProgressPanel_ProgressText;

            DUAction.ExecuteAsync(() =>
            {
                // Check environment: Web access?
                IN_CommunicationMode communicationMode = _mainWindow.RepositorySource == RepositorySource.Local
                    ? IN_CommunicationMode.local : IN_CommunicationMode.web;
                _duCore.SetCommunicationMode(communicationMode);

                if (_mainWindow.RepositorySource == RepositorySource.Internet)
                {
                    // Updated only on Internet scans; a Local scan leaves the previous value in
                    // place.
                    _mainWindow.IsHighEncryptionLogEnabled = _duCore.EnvironmentCheck(new List<IN_EnvironmentItem>
                        {
                            IN_EnvironmentItem.WebAccess
                        }).CheckResult.WebAccess == OUT_Environment_WebAccess.HIGH_ENCRYPTION_LOG_ENABLED;

                    // Check DeskUpdate
                    OUT_CheckForUpdate checkForUpdateDeskUpdate = _duCore.CheckForUpdate(INOUT_Module.DuInstant, null);

                    // A required self-update takes precedence, and the package scan is skipped.
                    if (checkForUpdateDeskUpdate.Module.UpdateRequired)
                    {
                        _mainWindow.SelfUpdate = checkForUpdateDeskUpdate.Module;
                        OnFinished(PanelCommand.ShowSelfUpdatePanel);
                        return;
                    }
                    // go on with installation stuff
                }

                OUT_Product product = _mainWindow.Product;
                OUT_GetListOfEvaluatedPackages packageList = _duCore.GetListOfEvaluatedPackages(product.Board,
                    product.OS, product.Architecture, product.MarketingName);

                // A null list is treated as empty, so the scan ends on the up-to-date panel.
                List<OUT_Package> evalPackages = packageList.Packages ?? new List<OUT_Package>();
                Packages = evalPackages.Where(x => x.Status == OUT_Package_Status.UPDATE_AVAILABLE).ToList();

                // Cancelled?
                if (_isCanceled)
                {
                    OnFinished(PanelCommand.Cancel);
                    return;
                }

                if (Packages.Count > 0)
                {
                    // Set only when updates exist; otherwise the previous value stays.
                    _mainWindow.AvailablePackages = Packages;
                    OnFinished(PanelCommand.ShowScanResultBasicPanel);
                }
                else
                {
                    OnFinished(PanelCommand.ShowUpToDatePanel);
                }
            });

        }

        public override void CanClose(Action<bool> callback)
        {
            if (_isRunning)
            {
                // The callback gets false before the message box appears, so the close is already
                // refused while the message is shown.
                callback.Invoke(false);
                MessageBox.Show(string.Format(Resources.Application_StillActive, Resources.ApplicationTitle), Resources.ApplicationTitle, MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
            else
            {
                callback.Invoke(true);
            }
        }
        
    }
}
