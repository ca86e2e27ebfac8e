/*
 * Runs the driver as a request and reply loop over the standard streams. Startup loads an optional
 * pingCore.json beside the executable, then sets up logging, hardware scanning and OS information.
 * Each input block ending in ".EOT" is parsed as a Command, dispatched to its handler and answered
 * with a JSON document followed by ".EOT". Failures at any stage are also answered with a JSON
 * error reply. Logs go to a daily file and to stderr, leaving stdout for replies.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DuProcess;
using Newtonsoft.Json;
using Serilog;
using static System.Diagnostics.FileVersionInfo;
using Console = System.Console;
using Debug = System.Diagnostics.Debug;

namespace PingDriver
{
    class Program
    {
        static void Main(string[] args)
        {
            // The config file is looked up beside the assembly, not in the working directory.
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var configFile = Path.Combine(path, "pingCore.json");
            if (File.Exists(configFile))
                Config.UpdateFromJsonFile(configFile);

            // Logging is set up after the config is read so the configured LogLevel takes effect.
            InitializeLogging();
            WriteLoggingHeader();

            // UseCompatibleIds comes from the config, so the config must be loaded before this
            // call.
            HardwareTree.Initialize(Config.UseCompatibleIds);
            HardwareScanner.StartScanner();
            OSInfo.Query();
            // Input.Get is lazy, so each command is handled as soon as its ".EOT" arrives, one at
            // a time and in arrival order.
            var inputLines = Input.Get(Console.In);
            foreach (var input in inputLines)
            {
                try
                {
                    Log.Information("MAINLOOP: Received {inputLines}", input);
                    // Malformed JSON throws here and is reported as UnexpectedException with GUID
                    // "Unknown", because no GUID has been read yet.
                    var request = JsonConvert.DeserializeObject<Command>(input);
                    if (request.Guid == null)
                    {
                        Log.Error("GUID is missing");
                        throw new PingErrorException(ErrorCode.MissingGuid, "No guid specified in request");
                    }

                    ProcessCommand(request);

                }
                catch (PingErrorException e)
                {
                    WriteResponse(e.ToResponse("Unknown"));
                }
                catch (Exception e)
                {
                    WriteResponse(new PingErrorException(ErrorCode.UnexpectedException, e.Message).ToResponse("Unknown"));
                }
            }
        }

        private static void WriteLoggingHeader()
        {
            // The version logged is the ProductVersion from the executable's file version
            // information.
            var pingDriverFileVersion = GetVersionInfo(Assembly.GetAssembly(typeof(Program)).Location);
            Log.Information($"PING Core Version {pingDriverFileVersion.ProductVersion}");
            Log.Information("(C) 2017 by Pelvitia Technology Solutions GmbH");
            Log.Information("Today is a good day to install some software");
        }

        private static void InitializeLogging()
        {
            var basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelvitia", "DeskUpdate", "Logs");
            // The rolling-file sink replaces {Date} with the current day, giving one log file per
            // day.
            var loggingFile = Path.Combine(basePath, "pingcore-{Date}.txt");
            // This runs before the logger exists, so its failures are written straight to stderr.
            DeleteOldLogFiles(basePath);

            var config = new Serilog.LoggerConfiguration();
            
            // The level is matched case-insensitively, and any unrecognized value, including
            // "information", falls back to Information.
            switch (Config.LogLevel.ToLowerInvariant())
            {
                case "error":
                    config = config.MinimumLevel.Error();
                    break;
                case "warning":
                    config = config.MinimumLevel.Warning();
                    break;
                case "debug":
                    config = config.MinimumLevel.Debug();
                    break;
                default:
                    config = config.MinimumLevel.Information();
                    break;
            }

            // The file sink gets full timestamps with the time zone, while stderr gets a short
            // time and a one-letter level.
            Log.Logger = config.WriteTo.RollingFile(loggingFile, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level}] {Message}{NewLine}{Exception}")
                .WriteTo.TextWriter(Console.Error, outputTemplate: "{Timestamp:HH:mm:ss.ff} {Level:u1} {Message}{NewLine}{Exception}").CreateLogger();

            // DuMethods and DuProcess log through the same logger and level.
            DuMethods.Globals.Logger = Log.Logger;
            DuProcess.Globals.Logger = Log.Logger;
        }

        private static void DeleteOldLogFiles(string logFolder)
        {
            try
            {
                // The cutoff is 31 days before now: a file last written 32 days ago is deleted,
                // one written 30 days ago is kept. Every *.txt file in the folder matches, not
                // only pingcore files. If the folder is missing, GetFiles throws and the catch
                // reports it.
                var filesToDelete = Directory.GetFiles(logFolder, "*.txt")
                    .Where(it => new FileInfo(it).LastWriteTime < DateTime.Now - TimeSpan.FromDays(31));
                foreach (var f in filesToDelete)
                    File.Delete(f);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Failed to delete old logfiles: {e.Message}");
            }
        }

        private static void ProcessCommand(Command request)
        {
            // Main has already rejected requests with a null Guid.
            Debug.Assert(request.Guid != null);
            try
            {
                var response = ExecuteCommand(request);
                // Handler replies start with GUID "Unknown" from the Response constructor and get
                // the request's GUID here, before serialization.
                response.Guid = request.Guid;
                WriteResponse(JsonConvert.SerializeObject(response, Formatting.Indented));
            }
            catch (PingErrorException e)
            {
                // Errors thrown after parsing carry the request's real GUID, unlike the errors
                // caught in Main.
                WriteResponse(e.ToResponse(request.Guid));
            }
            catch (Exception e)
            {
                WriteResponse(new PingErrorException(ErrorCode.UnexpectedException, e.Message)
                    .ToResponse(request.Guid));
            }
        }

        private static Response ExecuteCommand(Command request)
        {
            // Command names must match exactly, including case.
            switch (request.Cmd)
            {
                case null:
                    throw new PingErrorException(ErrorCode.MissingCommand, "Command field missing");
                case "GetCurrentProductID":
                    Log.Information("Command is GetCurrentProductID");
                    return new GetCurrentProductId().Run();
                case "CheckSoftwareForInstall":
                    Log.Information("Command is CheckSoftwareForInstall");
                    return new CheckSoftwareForInstall(request.Files).Run();
                case "InstallSoftware":
                    Log.Information("Command is InstallSoftware");
                    return new InstallSoftware(request.InstallPackages, request.ContinueAfterReboot).Run();
                case "GetProgressInformation":
                    Log.Information("Command is GetProgressInformation");
                    // This returns the same shared instance every time, with all progress fields
                    // left at their defaults: zeros and nulls.
                    return GetProgressInformationResponse.DefaultResponse;
                case "CancelInstallSoftware":
                    Log.Information("Command is CancelInstallSoftware");
                    // This only sets the flag and replies Accepted; whatever reads CancelFlag
                    // decides what cancelling does.
                    CancelFlag.Canceled = true;
                    return new Response("Accepted");
                default:
                    Log.Error("Unknown command {command}", request.Cmd);
                    throw new PingErrorException(ErrorCode.UnknownCommand, $"Unknown command {request.Cmd}");
            }
        }

        /// <summary>
        /// Each reply is followed by a ".EOT" line, the same framing that Input.Get uses for
        /// requests.
        /// </summary>
        private static void WriteResponse(string response)
        {
            Log.Information("Writing response {response}", response);
            Console.WriteLine(response);
            Console.WriteLine(".EOT");
        }
    }

    class PackageInstallRecord
    {
        public PackageInstallRecord(string file, Package package, string folder)
        {
            File = file;
            Package = package;
            Folder = folder;
        }

        public string File { get; }
        public Package Package { get; }
        public string Folder { get; }
    }

    class PackageInstallResult
    {
        /// <summary>
        /// The defaults mean a successful result needs only the file name: NoError with an empty
        /// reason.
        /// </summary>
        public PackageInstallResult(string file, ErrorCode errorCode = ErrorCode.NoError, string errorReason = "")
        {
            File = file;
            ErrorCode = errorCode;
            ErrorReason = errorReason;
        }

        public string File { get; }
        public ErrorCode ErrorCode { get; }
        public string ErrorReason { get; }
    }
}
