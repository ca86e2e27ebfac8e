/*
 * Terms-of-service dialog with two modes. In License mode, confirming stores acceptance in the
 * per-user registry, and TermsOfServiceAlreadyAccepted reads it back. In Logging mode, used by
 * MainWindowViewModel.AcceptedHighEncryptionLogLicenseDialog, nothing is stored, so the question
 * is asked again each time. Ok is enabled only while the acceptance checkbox is ticked.
 */
using System;
using System.Reflection;
using Caliburn.Micro;
using DeskUpdate.UI.Properties;
using log4net;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;
using Registry = Microsoft.Win32.Registry;

namespace DeskUpdate.UI.ViewModels.TermsOfService
{
    public class TermsOfServiceDialogViewModel : Screen
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string REG_KEY = @"HKEY_CURRENT_USER\Software\Pelvitia\DeskUpdate";
        private const string REG_VALUE = "TermsOfServiceAccepted";

        private readonly TermsOfServiceType _termsOfServiceType;
        private bool _isAccepted;

        /// <summary>
        /// Defaults to License; any other enum value leaves AcceptText null.
        /// </summary>
        public TermsOfServiceDialogViewModel(TermsOfServiceType termsOfServiceType = TermsOfServiceType.License)
        {
            DisplayName = Resources.TermsOfService_Title;
            _termsOfServiceType = termsOfServiceType;
            if (_termsOfServiceType == TermsOfServiceType.License)
            {
                AcceptText = Resources.TermsOfService_CheckBox_Accept;
            }
            else if (_termsOfServiceType == TermsOfServiceType.Logging)
            {
                AcceptText = Resources.TermsOfService_CheckBox_Accept_Logging;
            }
        }

        public string AcceptText { get; }

        public bool IsAccepted
        {
            get { return _isAccepted; }
            set
            {
                _isAccepted = value;
                NotifyOfPropertyChange("IsAccepted");
                // CanOk depends on this field, so its change is raised too, and the Ok button
                // follows the checkbox.
                NotifyOfPropertyChange("CanOk");
            }
        }


        internal static bool TermsOfServiceAlreadyAccepted()
        {
            bool tosAccepted = false;
            try
            {
                // Same read as in the propose dialog: a missing value gives 0, a missing key gives
                // null, and only an integer 1 counts as accepted; errors are logged and give
                // false.
                int? tosAcceptedValue = Registry.GetValue(REG_KEY, REG_VALUE, 0) as int?;
                tosAccepted = tosAcceptedValue == 1;
            }
            catch (Exception e)
            {
                _log.Error(String.Format("Could not read '{0}' registry value from '{1}'.", REG_VALUE, REG_KEY), e);
            }
            return tosAccepted;
        }

        public bool CanOk
        {
            get
            {
                return _isAccepted;
            }
        }


        public void Ok()
        {
            // Only License acceptance is stored.
            if (_termsOfServiceType == TermsOfServiceType.License)
            {
                try
                {
                    Registry.SetValue(REG_KEY, REG_VALUE, 1);
                }
                catch (Exception e)
                {
                    _log.Error(String.Format("Could not set '{0}' registry value to '{1}'.", REG_VALUE, REG_KEY), e);
                }
            }
            // true becomes the ShowDialog result; Cancel closes with false.
            TryClose(true);
        }



        public void Cancel()
        {
            TryClose(false);
        }
    }
}
