/*
 * Turns each DuCore command into a typed .NET call over one native entry point, Execute in
 * DuCore.dll, which takes a request JSON string and fills a response JSON string. Each command
 * method passes an IN_Base-derived request to CallDuCoreExecute, which names the command after the
 * calling method, serializes it, calls native code, deserializes into the expected OUT_Base type
 * and verifies the reply. A reply that fails to parse, or whose GUID differs from the request's,
 * raises a plain Exception; one with Error status raises a DuCoreException subtype chosen by its
 * ErrorCode. The class keeps no instance state; all traffic goes through the static helper.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DeskUpdate.DuCore.Data;
using DeskUpdate.DuCore.Data.AutoUpdateCheckSettings;
using DeskUpdate.DuCore.Exceptions;
using log4net;
using Newtonsoft.Json;

#pragma warning disable 1591

namespace DeskUpdate.DuCore
{
    public class DuCoreInterface
    {
        /// <summary>
        /// Static log4net logger named after DuCoreInterface; each failure path in
        /// CallDuCoreExecute logs here before throwing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        #region DuCore DllImport

        /// <summary>
        /// Both strings cross as BSTRs with the cdecl convention; the response comes back through
        /// the ref parameter, which starts as an empty string.
        /// </summary>
        [DllImport("DuCore.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern private void Execute([MarshalAs(UnmanagedType.BStr)] String bstrRequestJson, [MarshalAs(UnmanagedType.BStr)] ref String bstrResponseJson);

        #endregion

        #region Internal core call helpers

        /// <summary>
        /// Precondition: input is not null. The compiler fills callerName with the calling member's
        /// name, e.g. GetProgressInformation, unless a caller passes it explicitly; T must match
        /// the JSON shape DuCore returns for that command.
        /// </summary>
        public static T CallDuCoreExecute<T>(IN_Base input, [CallerMemberName] string callerName = "") where T : OUT_Base
        {
            // Overwrites any Command already set, so the wrapper method's name is the command
            // sent; renaming a wrapper changes what DuCore receives.
            input.Command = callerName;
            // The GUID serialized here was assigned when the request object was constructed; the
            // response is matched against it further down.
            var requestJson = JsonConvert.SerializeObject(input);
            var responseJson = string.Empty;

            // Blocking call; once it returns, responseJson holds whatever the native side wrote.
            Execute(requestJson, ref responseJson);

            T output = default(T);
            try
            {
                output = JsonConvert.DeserializeObject<T>(responseJson);
            }
            catch (Exception e)
            {
                // Parse failures are rethrown wrapped in a plain Exception, not a DuCoreException,
                // so handlers that catch only DuCoreException do not see them.
                _log.Error($"Error while parsing json output for {callerName}: {responseJson}", e);
                throw new Exception($"Exception while parsing json output from DuCore! ({callerName})", e);
            }

            // Runs before the status check, so an error reply whose GUID does not echo the request
            // is reported as a mismatch rather than by its ErrorCode.
            if (input.GUID.Equals(output.GUID) == false)
            {
                _log.Error($"GUID mismatch between request and response for {callerName}.\nRequest: {input.GUID}\nResponse: {output.GUID}");
                throw new Exception($"Internal error in DuCore communication. (GUID mismatch in{callerName})");
            }

            // Only Error throws; any other Status value is returned to the caller unchanged.
            if (output.Status == OUT_Status.Error)
            {
                _log.Error($"DuCore.{callerName} returned an error:\n\n{output.ErrorReason}\n\nErrorCode: {output.ErrorCode}");
                // The logged text is the same as the default message DuCoreException builds in
                // FormatMessage.
                throw CreateException(output, callerName);
            }

            return output;
        }

        /// <summary>
        /// Maps ErrorCode to an exception subtype so callers can catch a specific case; e.g. 603
        /// yields InstanceAlreadyRunningException, while any code not listed, such as 0, falls to
        /// the base DuCoreException. Every subtype still carries ErrorCode and ErrorReason.
        /// </summary>
        private static DuCoreException CreateException<T>(T result, string callerName) where T : OUT_Base
        {
            switch (result.ErrorCode)
            {
                case 603:
                    return new InstanceAlreadyRunningException(callerName, result);

                case 649:
                    return new KB2533623RequiredException(callerName, result);

                case 655:
                    return new DownloadDeniedException(callerName, result);

                case 656:
                    return new WebServiceOfflineException(callerName, result);

                case 669:
                    return new ReadingTaskSchedulerSettingsFailedException(callerName, result);

                default:
                    return new DuCoreException(callerName, result);
            }
        }

        #endregion

        #region *** Original DUCore Commands ***

        public OUT_GetCurrentProductID GetCurrentProductID()
        {
            var result = CallDuCoreExecute<OUT_GetCurrentProductID>(new IN_GetCurrentProductID());
            return result;
        }

        public OUT_SetCommunicationMode SetCommunicationMode(IN_CommunicationMode mode)
        {
            // Mode is sent as the string "local" or "web" through the enum's string converter.
            var result = CallDuCoreExecute<OUT_SetCommunicationMode>(new IN_SetCommunicationMode {Mode = mode});
            return result;
        }

        public OUT_EnvironmentCheck EnvironmentCheck(List<IN_EnvironmentItem> items)
        {
            // Items serialize as their enum names; each has a matching nullable field in
            // OUT_EnvironmentCheckResult.
            var result = CallDuCoreExecute<OUT_EnvironmentCheck>(new IN_EnvironmentCheck { Items = items });
            return result;
        }

        #endregion

        #region ** Interfaces which are not part of the native duCore interface **
        public Data.ConfigBlocks.ConfigBlock GetConfigBlock()
        {
            // Goes out as command GetConfigBlock with BlockName "Config"; the reply is parsed as
            // Config and only its ConfigBlock is returned, which stays null if the JSON lacks it.
            var result = CallDuCoreExecute<Data.ConfigBlocks.Config>(new IN_GetConfigBlock() { BlockName = "Config" });
            return result.ConfigBlock;
        }

        #endregion

        #region *** DuInstant/DuSetup Commands ***

        public OUT_Base InitializeInstance(IntendedCoreUsage intendedCoreUsage = IntendedCoreUsage.Full)
        {
            // IntendedCoreUsage defaults to Full and is sent by name; the command string is
            // InitializeInstance, spelled differently from the request type.
            var result = CallDuCoreExecute<OUT_Base>(new IN_InitislizeInstance { IntendedCoreUsage = intendedCoreUsage });
            return result;
        }

        public OUT_Base InitiateSystemShutdown(bool reboot, string message, int timeout)
        {
            // All three arguments pass through unchanged; timeout is not range-checked here.
            var result = CallDuCoreExecute<OUT_Base>(new IN_InitiateSystemShutdown { Reboot = reboot, ShutdownMessage = message, Timeout = timeout });
            return result;
        }

        public OUT_GetListOfAvailablePackages GetListOfAvailablePackages(string board, string os, string architecture, string marketingName)
        {
            // The four product strings are passed as given, with no null or empty checks.
            var result = CallDuCoreExecute<OUT_GetListOfAvailablePackages>(new IN_GetListOfAvailablePackages
            {
                Product = new IN_Product
                {
                    Board = board,
                    OS = os,
                    Architecture = architecture,
                    MarketingName = marketingName
                }
            });
            return result;
        }

        public OUT_GetListOfEvaluatedPackages GetListOfEvaluatedPackages(string board, string os, string architecture, string marketingName)
        {
            // Same product fields as GetListOfAvailablePackages, but IncludeBiosUpdates is always
            // true here.
            var result = CallDuCoreExecute<OUT_GetListOfEvaluatedPackages>(new IN_GetListOfEvaluatedPackages
            {
                IncludeBiosUpdates = true,
                Product = new IN_Product
                {
                    Board = board,
                    OS = os,
                    Architecture = architecture,
                    MarketingName = marketingName
                }
            });
            return result;
        }

        public OUT_DownloadAndInstallPackages DownloadAndInstallPackages(bool forceInstallationWithoutChecking, List<string> packages)
        {
            // The packages list is sent as given; a null list serializes as JSON null.
            var result = CallDuCoreExecute<OUT_DownloadAndInstallPackages>(new IN_DownloadAndInstallPackages { ForceInstallationWithoutChecking = forceInstallationWithoutChecking, Packages = packages });
            return result;
        }

        public OUT_DownloadFiles DownloadFiles(List<IN_File> files)
        {
            // Each IN_File pairs a Url with a LocalFilePath.
            var result = CallDuCoreExecute<OUT_DownloadFiles>(new IN_DownloadFiles {Files = files});
            return result;
        }

        public OUT_GetProgressInformation GetProgressInformation()
        {
            var result = CallDuCoreExecute<OUT_GetProgressInformation>(new IN_GetProgressInformation());
            return result;
        }

        public OUT_BreakDownloadAndInstall BreakDownloadAndInstall(string reason)
        {
            var result = CallDuCoreExecute<OUT_BreakDownloadAndInstall>(new IN_BreakDownloadAndInstall {Reason = reason});
            return result;
        }

        public OUT_CheckForUpdate CheckForUpdate(INOUT_Module module, string currentVersion = null)
        {
            // currentVersion defaults to null, which Json.NET writes as a JSON null.
            var result = CallDuCoreExecute<OUT_CheckForUpdate>(new IN_CheckForUpdate {Module = module, CurrentVersion = currentVersion});
            return result;
        }

        public OUT_ExecuteSelfUpdate ExecuteSelfUpdate(INOUT_Module module, string currentVersion, string restartCommand)
        {
            var result = CallDuCoreExecute<OUT_ExecuteSelfUpdate>(new IN_ExecuteSelfUpdate {Module = module, CurrentVersion = currentVersion, RestartCommand = restartCommand});
            return result;
        }

        public OUT_CheckForPendingOperation CheckForPendingOperation()
        {
            var result = CallDuCoreExecute<OUT_CheckForPendingOperation>(new IN_CheckForPendingOperation());
            return result;
        }

        public OUT_ControlPendingOperation ControlPendingOperation(IN_ControlCommand controlCommand)
        {
            var result = CallDuCoreExecute<OUT_ControlPendingOperation>(new IN_ControlPendingOperation {ControlCommand = controlCommand});
            return result;
        }

        public OUT_CheckForAvailableBiosUpdate CheckForAvailableBiosUpdate()
        {
            var result = CallDuCoreExecute<OUT_CheckForAvailableBiosUpdate>(new IN_CheckForAvailableBiosUpdate());
            return result;
        }

        public OUT_DownloadAndInstallBiosUpdate DownloadAndInstallBiosUpdate()
        {
            var result = CallDuCoreExecute<OUT_DownloadAndInstallBiosUpdate>(new IN_DownloadAndInstallBiosUpdate());
            return result;
        }

        public OUT_GetBiosUpdateProgressInformation GetBiosUpdateProgressInformation()
        {
            var result = CallDuCoreExecute<OUT_GetBiosUpdateProgressInformation>(new IN_GetBiosUpdateProgressInformation());
            return result;
        }

        public OUT_CheckForBiosUpdateRebootCondition CheckForBiosUpdateRebootCondition()
        {
            var result = CallDuCoreExecute<OUT_CheckForBiosUpdateRebootCondition>(new IN_CheckForBiosUpdateRebootCondition());
            return result;
        }

        public OUT_GetListOfComputerProducts GetListOfComputerProducts(string manufacturer)
        {
            var result = CallDuCoreExecute<OUT_GetListOfComputerProducts>(new IN_GetListOfComputerProducts {Manufacturer = manufacturer});
            return result;
        }

        public OUT_Base DownloadProductDescriptionZip(string board, string os, string architecture, string marketingName, string md5Hash)
        {
            // md5Hash travels as Product.LocalFileHash. Only base status comes back;
            // PercentComplete, ExtractedFolder and FileHashOfZip are read through
            // GetProductDescriptionZipDownloadProgress.
            var result = CallDuCoreExecute<OUT_Base>(new IN_DownloadProductDescriptionZip
            {
                Product = new IN_Product
                {
                    Board = board,
                    OS = os,
                    Architecture = architecture,
                    MarketingName = marketingName,
                    LocalFileHash = md5Hash
                }
            });
            return result;
        }

        public OUT_GetProductDescriptionZipDownloadProgress GetProductDescriptionZipDownloadProgress()
        {
            // A bare IN_Base suffices: the command name taken from this method alone selects the
            // operation.
            var result = CallDuCoreExecute<OUT_GetProductDescriptionZipDownloadProgress>(new IN_Base());
            return result;
        }

        public OUT_CleanUpTemporaryFiles CleanUpTemporaryFiles()
        {
            var result = CallDuCoreExecute<OUT_CleanUpTemporaryFiles>(new IN_CleanUpTemporaryFiles());
            return result;
        }


        public Data.ProductList.OUT_Products GetListOfComputerProducts()
        {
            // This overload also sends command GetListOfComputerProducts, but with no Manufacturer
            // field, and parses the reply into OUT_Products rather than
            // OUT_GetListOfComputerProducts.
            var result = CallDuCoreExecute<Data.ProductList.OUT_Products>(new IN_Base());
            return result;
        }
        #endregion

        #region *** DuSetup Only Commands ***

        public OUT_CurrentAutoUpdateCheckSettings GetCurrentAutoUpdateCheckSettings()
        {
            // Bare request; the reply's enable flag arrives as IsAutoUpdateCheckEnabled.
            var result = CallDuCoreExecute<OUT_CurrentAutoUpdateCheckSettings>(new IN_Base());
            return result;
        }

        public OUT_Base SetCurrentAutoUpdateCheckSettings(IN_CurrentAutoUpdateCheckSettings settings)
        {
            // The caller's own settings object is sent: its Command is overwritten and its GUID,
            // fixed at construction, is reused, so sending the same object twice repeats the GUID.
            var result = CallDuCoreExecute<OUT_Base>(settings);
            return result;
        }


        public OUT_FileInformation GetFileInformation(List<string> fileNames)
        {
            var result = CallDuCoreExecute<OUT_FileInformation>(new IN_FileInformation
            {
                FileNames = fileNames
            });
            return result;
        }
        #endregion
    }
}
