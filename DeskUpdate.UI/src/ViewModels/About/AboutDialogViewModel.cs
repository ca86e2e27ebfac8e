/*
 * Backs the About dialog that MainWindowViewModel.OpenAbout shows modally. The constructor sets
 * the window title from resources, ApplicationVersion exposes the product version for binding, and
 * Ok closes the dialog.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Caliburn.Micro;
using DeskUpdate.UI.Helper;
using DeskUpdate.UI.Properties;
using log4net;
using ILog = log4net.ILog;
using LogManager = log4net.LogManager;

namespace DeskUpdate.UI.ViewModels.About
{
    internal class AboutDialogViewModel : Screen
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AboutDialogViewModel()
        {
            DisplayName = Resources.AboutDialog_Title;
        }

        public string ApplicationVersion
        {
            // Read through AssemblyHelper on every get, with no caching and no change
            // notification, so the view shows whatever value it reads when it binds.
            get { return AssemblyHelper.GetProductVersion(); }
        }

        public void Ok()
        {
            // No dialog result is set here, and OpenAbout ignores the value ShowDialog returns.
            TryClose();
        }

        public void ViewApplicationLicense()
        {
            MessageBox.Show("Not implemented yet!");
        }

        public void ViewOpenSourceLicense()
        {
            MessageBox.Show("Not implemented yet!");
        }


        private void OpenLicenseFile(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    System.Diagnostics.Process.Start(filename);
                }
                catch (Exception e)
                {
                    _log.Error(string.Format("Exception when opening license file '{0}'.", filename), e);
                    MessageBox.Show(String.Format("File could not be opened: {0}", filename),
                        Resources.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                _log.Error(String.Format("License file not found: '{0}'.", filename));
                MessageBox.Show(String.Format("File not found: {0}", filename),
                    Resources.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
