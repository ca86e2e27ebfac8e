/*
 * Base for the panels that MainWindowViewModel hosts. Init hands a panel the shared main window
 * and its DuCore, and OnFinished raises Finished with a PanelCommand that the main window turns
 * into the next panel.
 */
using System;
using System.Reflection;
using Caliburn.Micro;
using DeskUpdate.DuCore;
using log4net;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;

namespace DeskUpdate.UI.ViewModels.Panels
{
    public abstract class PanelViewModelBase : Screen
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected MainWindowViewModel _mainWindow;
        protected DuCoreInterface _duCore;

        public void Init(MainWindowViewModel mainWindow)
        {
            _mainWindow = mainWindow;
            // MainWindow has no setter, so the change is announced here for bindings.
            NotifyOfPropertyChange("MainWindow");
            _duCore = _mainWindow.DuCore;
        }

         public MainWindowViewModel MainWindow
        {
            get { return _mainWindow; }
        }


        public event Action<PanelViewModelBase, PanelCommand> Finished;

        protected virtual void OnFinished(PanelCommand panelCommand)
        {
            Finished?.Invoke(this, panelCommand);
        }
    }
}
