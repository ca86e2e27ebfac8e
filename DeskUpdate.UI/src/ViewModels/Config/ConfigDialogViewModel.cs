/*
 * Backs the settings dialog for automatic update checks. On first activation it loads the current
 * settings through the main window's DuCore into two bound properties. Ok writes both back and
 * closes with true, and Cancel closes with false. Errors while loading or saving are shown in the
 * exception dialog without a Retry choice.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using DeskUpdate.DuCore.Data.AutoUpdateCheckSettings;
using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;

namespace DeskUpdate.UI.ViewModels.Config
{
    /// <summary>
    /// The settings dialog: whether and how often the installed tool checks for updates on its own.
    /// </summary>
    public class ConfigDialogViewModel : Screen
    {
        private readonly MainWindowViewModel _mainWindow;
        private bool _isAutoUpdateCheckEnabled;
        private AutoUpdateCheckInterval _selectedInterval;

        public ConfigDialogViewModel(MainWindowViewModel mainWindow)
        {
            DisplayName = Resources.ConfigDialog_Title;
            _mainWindow = mainWindow;
            // Only weekly and monthly are offered, each paired with the text the view shows for
            // it.
            Intervals = new List<KeyValuePair<AutoUpdateCheckInterval, string>>
            {
                new KeyValuePair<AutoUpdateCheckInterval, string>(AutoUpdateCheckInterval.weekly, Resources.ConfigDialog_Interval_Weekly),
                new KeyValuePair<AutoUpdateCheckInterval, string>(AutoUpdateCheckInterval.monthly, Resources.ConfigDialog_Interval_Monthly)
            };
        }

        public List<KeyValuePair<AutoUpdateCheckInterval, string>> Intervals { get; }

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged, so the bound
        /// checkbox follows loads as well as user input.
        /// </summary>
        public bool IsAutoUpdateCheckEnabled
        {
            get { return _isAutoUpdateCheckEnabled; }
            set
            {
                _isAutoUpdateCheckEnabled = value;
                NotifyOfPropertyChange("IsAutoUpdateCheckEnabled");
            }
        }

        public AutoUpdateCheckInterval SelectedInterval
        {
            get { return _selectedInterval; }
            set
            {
                _selectedInterval = value;
                NotifyOfPropertyChange("SelectedInterval");
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            try
            {
                OUT_CurrentAutoUpdateCheckSettings settings = _mainWindow.DuCore.GetCurrentAutoUpdateCheckSettings();
                IsAutoUpdateCheckEnabled = settings.IsAutoUpdateCheckEnabled;
                // A stored setting without an interval falls back to weekly, so the view starts on
                // one of the two offered choices.
                SelectedInterval = settings.AutoUpdateCheckInterval ?? AutoUpdateCheckInterval.weekly;
            }
            catch (Exception ex)
            {
                // A failed load leaves both fields as they were, and the dialog still opens.
                DUAction.ShowException(ex, false);
            }
        }

        public void Ok()
        {
            try
            {
                // The save reads the two properties as they stand at the moment Ok is pressed.
                _mainWindow.DuCore.SetCurrentAutoUpdateCheckSettings(new IN_CurrentAutoUpdateCheckSettings
                {
                    AutoUpdateCheckEnable = IsAutoUpdateCheckEnabled,
                    AutoUpdateCheckInterval = SelectedInterval
                });
                // Closing with true happens only after the save returned, so a failed save shows
                // its error and keeps the dialog open.
                TryClose(true);
            }
            catch (Exception ex)
            {
                DUAction.ShowException(ex, false);
            }
        }

        public void Cancel()
        {
            TryClose(false);
        }
    }
}
