/*
 * Conducts the main window's update workflow as one shared MEF export, with one panel active at a
 * time. Init must be called after construction and before anything else: it creates the DuCore
 * interface, reads product, environment and config data, and picks the first panel from
 * pending-operation state and the command line. Each panel is created once per type and given this
 * object through its own Init, then reports back by raising Finished, which PanelFinished maps to
 * the next panel. Panels share results such as RepositorySource, AvailablePackages and SelfUpdate
 * through this object's properties, and closing is left to the active panel unless ForceClose is
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using DeskUpdate.DuCore;
using DeskUpdate.DuCore.Data;
using DeskUpdate.DuCore.Data.ConfigBlocks;
using AutoUpdateCheckSettings = DeskUpdate.DuCore.Data.AutoUpdateCheckSettings;
using DeskUpdate.UI.Properties;
using DeskUpdate.UI.ViewModels.Config;
using DeskUpdate.UI.ViewModels.Panels;
using DeskUpdate.UI.ViewModels.Panels.PendingOperation;
using DeskUpdate.UI.ViewModels.Panels.ScanProgress;
using DeskUpdate.UI.ViewModels.Panels.ScanResult;
using DeskUpdate.UI.ViewModels.Panels.SelfUpdate;
using DeskUpdate.UI.ViewModels.Panels.Start;
using DeskUpdate.UI.ViewModels.ProposeInstalled;
using DeskUpdate.UI.ViewModels.TermsOfService;
using log4net;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;

namespace DeskUpdate.UI.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MainWindowViewModel : Conductor<PanelViewModelBase>
    {
        /// <summary>
        /// One cached instance per panel type, so returning to a panel reuses the same object and
        /// its state instead of building a new one.
        /// </summary>
        private readonly Dictionary<Type, PanelViewModelBase> _panels = new Dictionary<Type, PanelViewModelBase>();
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts true; ScanProgressPanelViewModel sets it false while a scan runs and back to true
        /// when the scan finishes.
        /// </summary>
        private bool _canOpenConfig = true;

        private MainWindowViewModel()
        {
            DisplayName = string.Format("{0}", Resources.ApplicationTitle);
        }

        /// <summary>
        /// This method is called manually after the MainWindowViewModel instance was created.
        /// </summary>
        public void Init()
        {
            // Created here rather than in the constructor; panels copy this reference in their own
            // Init, so a panel activated before this line would get a null DuCore.
            DuCore = new DuCoreInterface();
            Product = DuCore.GetCurrentProductID().Product;
            // Product can come back null, in which case IdentifiedProduct stays null.
            if (Product != null)
            {
                IdentifiedProduct = string.Format(Resources.MainWindow_IdentifiedProduct, Product.Manufacturer, Product.MarketingName);
            }
           
            // read environment check: required for checking source availability
            OUT_EnvironmentCheck environmentCheck = DuCore.EnvironmentCheck(new List<IN_EnvironmentItem>
                {
                    IN_EnvironmentItem.RunningModule,
                    IN_EnvironmentItem.LocalContentAvailable
                });

            // Comparing with true makes a missing (null) result count as no local content.
            IsLocalSourceAvailable = environmentCheck.CheckResult.LocalContentAvailable == true;
            // A null RunningModule falls back to DuInstant; ModuleToUpdateOrInstall starts out
            // equal to it and is switched to DuSetup only in CheckProposeInstalled.
            RunningModule = environmentCheck.CheckResult.RunningModule ?? INOUT_Module.DuInstant;
            ModuleToUpdateOrInstall = RunningModule;

            ConfigBlock config = DuCore.GetConfigBlock();
            
            // Gates the /startscanweb shortcut below; when web updates are not allowed, that
            // shortcut falls back to the start panel.
            IsWebUpdateAllowed = config.WebUpdateAllowed;

            // check for pending operation
            if (DuCore.CheckForPendingOperation().PendingOperation)
            {
                // A pending operation wins over everything else: the command line is not parsed,
                // so StartupAction keeps its default and /settings or /setscheduledefault have no
                // effect on this run.
                ActivatePanel<PendingOperationPanelViewModel>();
                return;
            }
            // non-pending operation!

            // check commandline
            CheckCommandLine();

            // Example: "/startscanweb" with web updates allowed opens the scan panel at once; the
            // same argument with web updates disallowed logs a warning and shows the start panel;
            // ShowConfigDialog and no argument also end on the start panel here.
            if (StartupAction == StartupAction.StartScanWeb && IsWebUpdateAllowed)
            {
                // skip start panel if startup action indicates web scan.
                ActivatePanel<ScanProgressPanelViewModel>();
            }
            else if (StartupAction == StartupAction.StartScanWeb)
            {
                _log.Warn("StartupAction was StartScanWeb, but web update is not allowed.");
                ActivatePanel<StartPanelViewModel>();
            }
            else
            {
                // start start panel
                ActivatePanel<StartPanelViewModel>();
            }
        }

        /// <summary>
        /// Checks for commandline arguments.
        /// </summary>
        /// <remarks>
        /// /startscanweb: start scan when application starts
        /// /settings: open config dialog on startup
        /// /setscheduledefault: enable weekly auto-update check. only evaluated if /settings is set
        /// </remarks>
        private void CheckCommandLine()
        {
            _log.Debug(string.Format("Command line: {0}", Environment.CommandLine));
            // Skip(1) drops the program path, so "app.exe /startscanweb /settings" yields
            // ["/startscanweb", "/settings"]; with no arguments, StartupAction is left untouched.
            List<string> args = Environment.GetCommandLineArgs().Skip(1).ToList();
            if (args.Count <= 0)
            {
                return;
            }
           
            // /startscanweb counts only as the first argument, while /settings and
            // /setscheduledefault are found at any position; all matches ignore case.
            if (args[0].Equals("/startscanweb", StringComparison.OrdinalIgnoreCase))
            {
                StartupAction = StartupAction.StartScanWeb;
            }

            // Assigned after the web-scan check, so /settings overrides it: "/startscanweb
            // /settings" ends as ShowConfigDialog.
            if (args.Any(x => x.Equals("/settings", StringComparison.OrdinalIgnoreCase)))
            {
                if (args.Any(x => x.Equals("/setscheduledefault", StringComparison.OrdinalIgnoreCase)))
                {
                    // Written to DuCore right away during Init, before any dialog opens; without
                    // /settings this flag is ignored.
                    DuCore.SetCurrentAutoUpdateCheckSettings(new AutoUpdateCheckSettings.IN_CurrentAutoUpdateCheckSettings
                    {
                        AutoUpdateCheckEnable = true,
                        AutoUpdateCheckInterval = AutoUpdateCheckSettings.AutoUpdateCheckInterval.weekly
                    });
                }

                StartupAction = StartupAction.ShowConfigDialog;
            }
        }

        public bool IsLocalSourceAvailable { get; private set; }
        public bool IsWebUpdateAllowed { get; private set; }
        public DuCoreInterface DuCore { get; private set; }

        public OUT_Product Product { get; private set; }
        /// <summary>
        /// Set from outside this class; the scan panel reads it to choose local or web mode, and
        /// CheckProposeInstalled reads it too.
        /// </summary>
        public RepositorySource RepositorySource { get; internal set; }
        /// <summary>
        /// Filled by the scan panel only when at least one package has an update available.
        /// </summary>
        public List<OUT_Package> AvailablePackages { get; internal set; }
        public List<OUT_Package> SelectedPackages { get; internal set; }
        public string IdentifiedProduct { get; private set; }
        /// <summary>
        /// Holds the module returned by the self-update check when that check reports an update is
        /// required.
        /// </summary>
        public OUT_Module SelfUpdate { get; internal set; }
        public INOUT_Module RunningModule { get; private set; }
        public INOUT_Module ModuleToUpdateOrInstall { get; private set; }
        public OUT_Status RebootShutdownStatus { get; internal set; }
        /// <summary>
        /// Set only when the installation panel reports ShowInstallationResultPanel; nothing here
        /// resets it.
        /// </summary>
        public bool UpToDateAfterInstallation { get; private set; }
        /// <summary>
        /// When true, CanClose agrees to close without asking the active panel.
        /// </summary>
        public bool ForceClose { get; internal set; }


        /// <summary>
        /// Set by the scan panel from the web access check on Internet scans;
        /// CheckHighEncryptionLog reads it.
        /// </summary>
        public bool IsHighEncryptionLogEnabled { get; internal set; }


        /// <summary>
        /// Computed from RunningModule, which is assigned only in Init, so no change notification
        /// is raised for it.
        /// </summary>
        public bool IsConfigButtonVisible
        {
            get { return RunningModule == INOUT_Module.DuSetup; }
        }

        public StartupAction StartupAction { get; private set; }

        /// <summary>
        /// Builds the panel on first use, calls its Init with this object and subscribes
        /// PanelFinished before the first activation, so the panel can already use MainWindow and
        /// DuCore when it is activated. The new() constraint requires each panel type to have a
        /// public parameterless constructor.
        /// </summary>
        private void ActivatePanel<TPanel>() where TPanel : PanelViewModelBase, new()
        {
            if (!_panels.ContainsKey(typeof(TPanel)))
            {
                TPanel viewModel = new TPanel();
                viewModel.Init(this);
                viewModel.Finished += PanelFinished;
                _panels.Add(typeof(TPanel), viewModel);
            }
            // Caliburn's single-item conductor first asks the current panel's CanClose and
            // switches only if it agrees; activating the panel that is already current just
            // activates it again.
            ActivateItem(_panels[typeof(TPanel)]);
        }

        /// <summary>
        /// Routes a finished panel to the next one by its concrete type and the command it sent;
        /// any command not matched for that source is ignored, and the current panel stays active.
        /// </summary>
        private void PanelFinished(PanelViewModelBase source, PanelCommand panelCommand)
        {
            //--------------------------------------------------------
            //                     start panel                      //
            //--------------------------------------------------------
            if (source is StartPanelViewModel)
            {
                ActivatePanel<ScanProgressPanelViewModel>();
            }

            //--------------------------------------------------------
            //                pending operation panel               //
            //--------------------------------------------------------
            else if (source is PendingOperationPanelViewModel)
            {
                // Cancel returns to the start panel; any other command goes on to a scan.
                if (panelCommand == PanelCommand.Cancel)
                {
                    ActivatePanel<StartPanelViewModel>();
                }
                else
                {
                    ActivatePanel<ScanProgressPanelViewModel>();
                }
            }

            //--------------------------------------------------------
            //                    scan now panel                    //
            //--------------------------------------------------------
            else if (source is ScanProgressPanelViewModel)
            {
                // The scan panel's four outcomes are cancel, self-update needed, updates found, or
                // nothing to update.
                switch (panelCommand)
                {
                    case PanelCommand.Cancel:
                        ActivatePanel<StartPanelViewModel>();
                        break;
                    case PanelCommand.ShowSelfUpdatePanel:
                        ActivatePanel<SelfUpdatePanelViewModel>();
                        break;
                    case PanelCommand.ShowScanResultBasicPanel:
                        ActivatePanel<ScanResultBasicPanelViewModel>();
                        break;
                    case PanelCommand.ShowUpToDatePanel:
                        ActivatePanel<UpToDatePanelViewModel>();
                        break;
                }
            }

            //--------------------------------------------------------
            //                   self update panel                  //
            //--------------------------------------------------------
            else if (source is SelfUpdatePanelViewModel)
            {
                // Only StartSelfUpdate moves on; other commands from this panel change nothing.
                if (panelCommand == PanelCommand.StartSelfUpdate)
                {
                    ActivatePanel<SelfUpdateProgressPanelViewModel>();
                }
            }

            //--------------------------------------------------------
            //              scan result basic panel                 //
            //--------------------------------------------------------
            else if (source is ScanResultBasicPanelViewModel)
            {
                // The basic and advanced result panels can switch to each other, and both can
                // start the installation.
                switch (panelCommand)
                {
                    case PanelCommand.ShowScanResultAdvancedPanel:
                        ActivatePanel<ScanResultAdvancedPanelViewModel>();
                        break;
                    case PanelCommand.StartInstallation:
                        ActivatePanel<Panels.InstallationProgress.InstallationProgressPanelViewModel>();
                        break;
                }
            }

            //--------------------------------------------------------
            //              scan result advanced panel              //
            //--------------------------------------------------------
            else if (source is ScanResultAdvancedPanelViewModel)
            {
                switch (panelCommand)
                {
                    case PanelCommand.ShowScanResultBasicPanel:
                        ActivatePanel<ScanResultBasicPanelViewModel>();
                        break;
                    case PanelCommand.StartInstallation:
                        ActivatePanel<Panels.InstallationProgress.InstallationProgressPanelViewModel>();
                        break;
                }
            }

            //--------------------------------------------------------
            //               installation progress panel            //
            //--------------------------------------------------------
            else if (source is Panels.InstallationProgress.InstallationProgressPanelViewModel)
            {
                switch (panelCommand)
                {
                    case PanelCommand.Cancel:
                        ActivatePanel<StartPanelViewModel>();
                        break;
                    case PanelCommand.ShowRebootPanel:
                        ActivatePanel<Panels.InstallationResult.RebootPanelViewModel>();
                        break;
                    case PanelCommand.ShowInstallationResultPanel:
                        // Set before activation, so the flag is already true when the up-to-date
                        // panel is activated.
                        UpToDateAfterInstallation = true;
                        ActivatePanel<UpToDatePanelViewModel>();
                        break;
                }
            }
        }


        /// <summary>
        /// While a scan runs, the scan panel refuses here and shows a message; ForceClose skips
        /// that check.
        /// </summary>
        public override void CanClose(Action<bool> callback)
        {
            if (ForceClose)
            {
                callback(true);
            }
            else
            {
                ActiveItem?.CanClose(callback);
            }
        }

        public void OpenAbout()
        {
            // Creates a new About dialog each time and shows it modally; the call returns once the
            // dialog is closed.
            IoC.Get<IWindowManager>().ShowDialog(new About.AboutDialogViewModel());
        }

        /// <summary>
        /// By Caliburn's naming convention this guards OpenConfig, and the change notification
        /// updates the enabled state of the bound control.
        /// </summary>
        public bool CanOpenConfig
        {
            get { return _canOpenConfig; }
            set
            {
                _canOpenConfig = value;
                NotifyOfPropertyChange("CanOpenConfig");
            }
        }

        public void OpenConfig()
        {
            // Passes this object so the dialog can reach the shared state and DuCore.
            IoC.Get<IWindowManager>().ShowDialog(new ConfigDialogViewModel(this));
        }

        /// <summary>
        /// Returns true without a dialog when high-encryption logging is off; otherwise returns
        /// whether the user accepted the logging terms. Example: logging enabled and the dialog
        /// cancelled gives false.
        /// </summary>
        public bool CheckHighEncryptionLog()
        {
            if (IsHighEncryptionLogEnabled && !AcceptedHighEncryptionLogLicenseDialog())
            {
                return false;
            }
            return true;
        }

        public bool AcceptedHighEncryptionLogLicenseDialog()
        {
            TermsOfServiceDialogViewModel model = new TermsOfServiceDialogViewModel(
                TermsOfServiceType.Logging);

            // ShowDialog yields bool?; false and null both count as not accepted.
            bool? dialogResult = IoC.Get<IWindowManager>().ShowDialog(model);
            return dialogResult == true;

        }


        /// <summary>
        /// Offers the dialog only when scanning from the Internet, running as DuInstant, and with
        /// the do-not-ask registry flag unset. On Yes it sets the target to DuSetup, opens the
        /// self-update progress panel and returns true; every other case returns false without
        /// changing the panel.
        /// </summary>
        public bool CheckProposeInstalled()
        {
            if (RepositorySource == RepositorySource.Internet && RunningModule == INOUT_Module.DuInstant && !ProposeInstalledDialogViewModel.IsDoNotAskAgainSet())
            {
                bool? dialogResult = IoC.Get<IWindowManager>().ShowDialog(new ProposeInstalledDialogViewModel());
                if (dialogResult == true)
                {
                    // Set before activating, so it already holds DuSetup when the progress panel
                    // is activated.
                    ModuleToUpdateOrInstall = INOUT_Module.DuSetup;
                    ActivatePanel<SelfUpdateProgressPanelViewModel>();
                    return true;
                }
            }
            return false;
        }

        

    }
}
