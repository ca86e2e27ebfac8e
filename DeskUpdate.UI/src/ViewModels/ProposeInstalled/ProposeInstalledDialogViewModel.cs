/*
 * Dialog shown by MainWindowViewModel.CheckProposeInstalled, whose true result switches the target
 * module to DuSetup. Yes and No both store the "do not ask again" checkbox first, then close with
 * true or false as the dialog result. IsDoNotAskAgainSet reads the stored flag back so the caller
 * can skip the dialog.
 */
using System;
using System.Reflection;
using Caliburn.Micro;
using DeskUpdate.UI.Properties;
using log4net;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;
using Registry = Microsoft.Win32.Registry;

namespace DeskUpdate.UI.ViewModels.ProposeInstalled
{
    /// <summary>
    /// Interaction logic for ProposeInstalledDialog.xaml
    /// </summary>
    public class ProposeInstalledDialogViewModel : Screen
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Per-user registry location, also used by the terms-of-service dialog.
        /// </summary>
        private const string REG_KEY = @"HKEY_CURRENT_USER\Software\Pelvitia\DeskUpdate";
        private const string REG_VALUE = "ProposeInstalled";

        private bool _doNotAskAgain;

        public ProposeInstalledDialogViewModel()
        {
            DisplayName = string.Format(Resources.ProposeInstalledDialog_Title, Resources.ApplicationTitle);
        }

        public bool DoNotAskAgain
        {
            get { return _doNotAskAgain; }
            set
            {
                _doNotAskAgain = value;
                NotifyOfPropertyChange("DoNotAskAgain");
            }
        }

        public void Yes()
        {
            SetDoNotAskAgain();
            TryClose(true);
        }

        public void No()
        {
            SetDoNotAskAgain();
            TryClose(false);
        }

        /// <summary>
        /// Writes only when the box is checked; leaving it unchecked never clears a value stored
        /// earlier.
        /// </summary>
        private void SetDoNotAskAgain()
        {
            if (_doNotAskAgain)
            {
                try
                {
                    // Passing an int stores a REG_DWORD with value 1.
                    Registry.SetValue(REG_KEY, REG_VALUE, 1);
                }
                catch (Exception e)
                {
                    _log.Error(String.Format("Could not set '{0}' registry value to '{1}'.", REG_VALUE, REG_KEY), e);
                }
            }
        }


        public static bool IsDoNotAskAgainSet()
        {
            bool doNotAskAgain = false;
            try
            {
                // GetValue returns the default 0 when the value is missing and null when the key
                // is missing; the as-cast turns any non-integer value into null, so only an
                // integer 1 counts as set.
                int? doNotAskAgainValue = Registry.GetValue(REG_KEY, REG_VALUE, 0) as int?;
                doNotAskAgain = doNotAskAgainValue == 1;
            }
            catch (Exception e)
            {
                _log.Error(String.Format("Could not read '{0}' registry value from '{1}'.", REG_VALUE, REG_KEY), e);
            }
            return doNotAskAgain;
        }
        
    }
}
