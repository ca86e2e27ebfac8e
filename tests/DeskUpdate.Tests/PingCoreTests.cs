/*
 * Drives the built PING core end to end through PingCoreProcess. Each test writes package
 * descriptions as JSON, and small shell scripts that record each run, into a fresh temporary
 * folder. It then starts its own core with TEMP set to that folder, sends CheckSoftwareForInstall
 * or InstallSoftware, and polls progress until the install ends. The order.txt file the scripts
 * append to records which steps ran and in which order. Dispose deletes the folder after each
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using PingDriver;
using Xunit;

namespace DeskUpdate.Tests
{
    public class PingCoreTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder and no files
        /// are shared between tests.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public PingCoreTests()
        {
            // step.exe appends its first argument to order.txt by a relative path, so the tests
            // rely on steps running with the package folder as working directory. slow.exe does
            // the same after a one-second pause, which leaves time for a cancel or a second
            // request. fail.exe only exits with 1.
            Script("step.exe", "echo \"$1\" >> order.txt");
            Script("slow.exe", "sleep 1\necho \"$1\" >> order.txt");
            Script("fail.exe", "exit 1");
            // An empty installed.txt, which the install check of installed.json finds through
            // %TEMP%.
            File.WriteAllText(PathOf("installed.txt"), "");
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private string PathOf(string name) => Path.Combine(_folder, name);

        private void Script(string name, string body)
        {
            File.WriteAllText(PathOf(name), "#!/bin/sh\n" + body + "\n");
            // Sets the owner's read, write and execute bits so the core can start the scripts
            // directly as programs.
            File.SetUnixFileMode(PathOf(name), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        }

        /// <summary>
        /// TEMP makes %TEMP% in conditions and paths expand to the test folder. PCI_DEVICES points
        /// the core at a folder that only the PCI test fills.
        /// </summary>
        private PingCoreProcess Start(string programFolder = null)
            => new PingCoreProcess(new Dictionary<string, string> { ["TEMP"] = _folder, ["PCI_DEVICES"] = PathOf("pci") }, programFolder);

        /// <summary>
        /// When order.txt is absent no step has run yet, and that counts as an empty list.
        /// </summary>
        private string[] Steps() => File.Exists(PathOf("order.txt")) ? File.ReadAllLines(PathOf("order.txt")) : new string[0];

        /// <summary>
        /// The default order of 10000 places a step after any step with a lower order. Within a
        /// subpackage, steps run by this order, as second-1a running before second-1b shows.
        /// </summary>
        internal static object Step(string label, int order = 10000, string program = "step.exe")
            => new { Name = "Application", Order = order, Arguments = new Dictionary<string, string> { ["File"] = program, ["Parameter"] = label } };

        internal static object Method(string name, params (string Key, string Value)[] arguments)
            => new { Name = name, Arguments = arguments.ToDictionary(it => it.Key, it => it.Value) };

        internal static object Sub(int order, params object[] methods) => SubIf("@and()", order, methods);

        internal static object SubIf(string condition, int order, params object[] methods)
            => new { Condition = condition, Order = order, Methods = methods };

        internal string Package(string name, object[] subPackages, string installCheck = "@not(@and())", string condition = "@and()",
            bool rebootBefore = false, bool rebootAfter = false, Dictionary<string, string[]> pciIdLists = null)
        {
            var package = new
            {
                Major = 1, Minor = 0, Class = "Software", Description = name,
                InstallCheck = installCheck, Condition = condition, SubPackages = subPackages,
                RebootBefore = rebootBefore, RebootAfter = rebootAfter, PciIdLists = pciIdLists
            };
            File.WriteAllText(PathOf(name), JObject.FromObject(package).ToString());
            return PathOf(name);
        }

        /// <summary>
        /// Every package gets the test folder as PackageFolder, so relative program and data names
        /// in its methods resolve there.
        /// </summary>
        private object Install(bool continueAfterReboot, params string[] files) => new
        {
            GUID = "install", Command = "InstallSoftware", ContinueAfterReboot = continueAfterReboot,
            InstallPackages = files.Select(it => new { File = it, PackageFolder = _folder })
        };

        [Fact]
        public void CheckSoftwareForInstall_TellsInstalledInstallableNotInstallableAndUnreadablePackages()
        {
            // The expected statuses follow the array order. installed.txt exists, so the first
            // package reports already installed. The second's condition sits only on a subpackage
            // and does not block the package. The third's package condition fails. missing.json
            // cannot be read at all.
            var files = new[]
            {
                Package("installed.json", new[] { Sub(1, Step("a")) }, installCheck: "@fileexists(@path:\"%TEMP%/installed.txt\")"),
                Package("installable.json", new[] { SubIf("@not(@fileexists(@path:\"%TEMP%/missing.txt\"))", 1, Step("a")) }),
                Package("not-installable.json", new[] { Sub(1, Step("a")) }, condition: "@fileexists(@path:\"%TEMP%/missing.txt\")"),
                PathOf("missing.json")
            };

            using var core = Start();
            var answer = core.Send(new { GUID = "check-1", Command = "CheckSoftwareForInstall", Files = files });

            Assert.Equal("check-1", (string)answer["GUID"]);
            Assert.Equal("Accepted", (string)answer["Status"]);
            Assert.Equal(new[] { "already_installed", "installable", "not_installable", "error" }, answer["Packages"].Select(it => (string)it["Status"]));
            Assert.Equal(files, answer["Packages"].Select(it => (string)it["File"]));
            // The unreadable file is still listed, with its reason, instead of failing the whole
            // request.
            Assert.Contains("Failed to read package description", (string)answer["Packages"][3]["ErrorReason"]);
        }

        [Fact]
        public void InstallSoftware_RunsTheSubpackagesOfAllPackagesByOrderAndKeepsAFailedPackagesError()
        {
            // The condition of the order-9 subpackage is false, so the step named skipped never
            // runs.
            var first = Package("first.json", new[] { Sub(2, Step("first-2")), Sub(5, Step("first-5")), SubIf("@fileexists(@path:\"%TEMP%/missing.txt\")", 9, Step("skipped")) });
            var second = Package("second.json", new[] { Sub(1, Step("second-1b", order: 2), Step("second-1a", order: 1)), Sub(5, Step("second-5")) });
            // fail.exe exits with 1, so subpackage 3 fails and subpackage 4 of the same package
            // never runs, while the other packages carry on.
            var failing = Package("failing.json", new[] { Sub(3, Step("fails", program: "fail.exe")), Sub(4, Step("never")) });

            using var core = Start();
            Assert.Equal("Accepted", (string)core.Send(Install(false, first, second, failing))["Status"]);
            var progress = core.WaitForInstall();

            // The install still ends Done and counts every package as done; the failure shows only
            // in that package's own entry.
            Assert.Equal("Done", (string)progress["Status"]);
            Assert.Equal(3, (int)progress["PackagesDone"]);
            Assert.Equal(3, (int)progress["PackagesTotal"]);
            // Lowest order first; a tie goes to the package that waited longer in the queue's tail.
            Assert.Equal(new[] { "second-1a", "second-1b", "first-2", "first-5", "second-5" }, Steps());
            var results = progress["InstalledPackageFiles"].ToDictionary(it => (string)it["File"]);
            // Exit code 1 turns into the UnexpectedException code on the entry for failing.json,
            // and the reason quotes the exit code.
            Assert.Equal((int)ErrorCode.UnexpectedException, (int)results[failing]["ErrorCode"]);
            Assert.Contains("return error code 1", (string)results[failing]["ErrorReason"]);
            Assert.Equal(0, (int)results[first]["ErrorCode"]);
            Assert.Equal(0, (int)results[second]["ErrorCode"]);
        }

        [Fact]
        public void InstallSoftware_HoldsBackRebootBeforePackagesUntilContinueAfterRebootAndAddsUpRebootRequests()
        {
            var later = Package("later.json", new[] { Sub(1, Step("later")) }, rebootBefore: true);
            var now = Package("now.json", new[] { Sub(1, Step("now")) }, rebootAfter: true);
            var plain = Package("plain.json", new[] { Sub(1, Step("plain")) });

            using var core = Start();
            // later asks for a reboot before itself and ContinueAfterReboot is false, so it is
            // held back. now runs and asks for a reboot afterwards, so the status reports a needed
            // reboot with work left to continue.
            core.Send(Install(false, later, now));
            Assert.Equal("RebootRequiredContinue", (string)core.WaitForInstall()["Status"]);
            Assert.Equal(new[] { "now" }, Steps());

            // With ContinueAfterReboot true, later may run too; the test expects plain to run
            // first and later last.
            core.Send(Install(true, later, plain));
            Assert.Equal("Done", (string)core.WaitForInstall()["Status"]);
            Assert.Equal(new[] { "now", "plain", "later" }, Steps());

            // now asks for a reboot afterwards and nothing is held back, so the status is plain
            // RebootRequired.
            core.Send(Install(false, now, plain));
            Assert.Equal("RebootRequired", (string)core.WaitForInstall()["Status"]);
        }

        [Fact]
        public void InstallSoftware_CountsPackagesWithoutSubpackagesAsDone()
        {
            // Packages without subpackages still appear in InstalledPackageFiles in request order
            // and count toward PackagesDone.
            var first = Package("first.json", new object[0]);
            var second = Package("second.json", new object[0]);

            using var core = Start();
            core.Send(Install(false, first, second));
            var progress = core.WaitForInstall();

            Assert.Equal(("Done", 2, 2), ((string)progress["Status"], (int)progress["PackagesDone"], (int)progress["PackagesTotal"]));
            Assert.Equal(new[] { first, second }, progress["InstalledPackageFiles"].Select(it => (string)it["File"]));
        }

        [Fact]
        public void CancelInstallSoftware_StopsALongInstallBetweenSubpackages()
        {
            // Each subpackage takes about a second, so a cancel sent right after the install
            // arrives while the first one is still running.
            var slow = Package("slow.json", new[] { Sub(1, Step("1", program: "slow.exe")), Sub(2, Step("2", program: "slow.exe")), Sub(3, Step("3", program: "slow.exe")) });

            using var core = Start();
            core.Send(Install(false, slow));
            Assert.Equal("Accepted", (string)core.Send(new { GUID = "cancel", Command = "CancelInstallSoftware" })["Status"]);

            Assert.Equal("Canceled", (string)core.WaitForInstall()["Status"]);
            // At least one subpackage must be skipped once the cancel takes effect.
            Assert.True(Steps().Length < 3);
        }

        [Fact]
        public void Requests_AnswerErrorsForAMissingGuidAnUnknownCommandMissingFilesAndASecondInstall()
        {
            var slow = Package("slow.json", new[] { Sub(1, Step("1", program: "slow.exe")) });

            using var core = Start();
            // A request without a GUID is answered with the GUID Unknown and the MissingGuid code.
            var noGuid = core.Send(new { Command = "GetProgressInformation" });
            Assert.Equal(("Error", (int)ErrorCode.MissingGuid, "Unknown"), ((string)noGuid["Status"], (int)noGuid["ErrorCode"], (string)noGuid["GUID"]));
            var unknown = core.Send(new { GUID = "u", Command = "Format" });
            Assert.Equal(("Error", (int)ErrorCode.UnknownCommand, "u"), ((string)unknown["Status"], (int)unknown["ErrorCode"], (string)unknown["GUID"]));
            // CheckSoftwareForInstall without Files fails with FileArgumentMissing.
            Assert.Equal((int)ErrorCode.FileArgumentMissing, (int)core.Send(new { GUID = "c", Command = "CheckSoftwareForInstall" })["ErrorCode"]);

            // The one-second subpackage keeps the first install running when the second request
            // arrives, so the second is refused; the first one still ends Done.
            core.Send(Install(false, slow));
            Assert.Equal((int)ErrorCode.InstallationAlreadyRunning, (int)core.Send(Install(false, slow))["ErrorCode"]);
            Assert.Equal("Done", (string)core.WaitForInstall()["Status"]);
        }
        [Fact]
        public void InstallSoftware_RunsInstallMsiRegEditAndDriverThroughTheWindowsProgramStandIns()
        {
            // The .msi and .inf files only need to exist. settings.reg starts with the registry
            // export header while notes.reg does not. gone.inf is a link to a file that does not
            // exist.
            File.WriteAllText(PathOf("tool.msi"), "msi");
            File.WriteAllText(PathOf("settings.reg"), "Windows Registry Editor Version 5.00\r\n\r\n[HKEY_CURRENT_USER\\Software\\Tool]\r\n\"Mode\"=\"fast\"\r\n");
            File.WriteAllText(PathOf("notes.reg"), "not a registry file");
            File.WriteAllText(PathOf("lan.inf"), "[Version]");
            Directory.CreateDirectory(PathOf("wlan"));
            File.WriteAllText(PathOf("wlan/wlan.inf"), "[Version]");
            File.CreateSymbolicLink(PathOf("gone.inf"), PathOf("no-such-driver.inf"));

            // Both local helpers build method entries. Driver takes a semicolon-separated list of
            // file patterns or folders, plus files to leave out.
            object Msi(string file) => Method("InstallMsi", ("File", file), ("ignoreReturnCode", "false"), ("Quiet", "true"), ("Norestart", "true"));
            object Driver(string files, string exclude) => Method("Driver", ("FilesOrPath", files), ("ExcludeFiles", exclude));
            var packages = new[]
            {
                Package("msi.json", new[] { Sub(1, Msi("tool.msi")) }),
                Package("msi-missing.json", new[] { Sub(1, Msi("missing.msi")) }),
                Package("reg.json", new[] { Sub(1, Method("RegEdit", ("File", "settings.reg"))) }),
                Package("reg-bad.json", new[] { Sub(1, Method("RegEdit", ("File", "notes.reg"))) }),
                Package("driver.json", new[] { Sub(1, Driver("*.inf;wlan", "gone.inf")) }),
                Package("driver-gone.json", new[] { Sub(1, Driver("*.inf", "")) }),
                Package("driver-none.json", new[] { Sub(1, Driver("lan.inf;*.sys", "")) })
            };

            using var core = Start();
            core.Send(Install(false, packages));
            var progress = core.WaitForInstall();

            // Failed methods leave the overall status Done. Each package's reason sits in its own
            // entry and is empty when that package succeeded.
            Assert.Equal("Done", (string)progress["Status"]);
            var errors = progress["InstalledPackageFiles"].ToDictionary(it => Path.GetFileName((string)it["File"]), it => (string)it["ErrorReason"]);
            Assert.Equal("", errors["msi.json"]);
            // The reason quotes the msiexec.exe command line built from the options, with the File
            // argument resolved against the package folder.
            Assert.StartsWith("msiexec.exe /i \"" + PathOf("missing.msi") + "\" /quiet /norestart  returned an error", errors["msi-missing.json"]);
            Assert.Equal("", errors["reg.json"]);
            Assert.StartsWith("regedit.exe returned an error", errors["reg-bad.json"]);
            // *.inf also matches gone.inf, but gone.inf is excluded, so only lan.inf and the wlan
            // folder are installed.
            Assert.Equal("", errors["driver.json"]);
            // Without the exclusion the dangling gone.inf is tried, and its installation fails.
            Assert.Equal($"Installation of {PathOf("gone.inf")} returned an error", errors["driver-gone.json"]);
            // lan.inf exists, but a pattern that finds no file is an error, and the message names
            // the folder that was searched.
            Assert.Equal($"Failed to find a file for pattern *.sys in {_folder}", errors["driver-none.json"]);
        }

        [Fact]
        public void InstallSoftware_RunsBatchFilesThroughCmd()
        {
            Directory.CreateDirectory(PathOf("files"));
            File.WriteAllText(PathOf("files/environment.cmd"), "set TOOL=1");
            File.WriteAllText(PathOf("files/tool.txt"), "tool");
            File.WriteAllText(PathOf("setup.cmd"), "echo setup");
            // CopyData copies the files folder, the .cmd file included, to copied under %TEMP%,
            // which is the test folder.
            var copy = Package("copy.json", new[] { Sub(1, Method("CopyData", ("From", "files"), ("To", "%TEMP%/copied"), ("Update", "false"))) });
            // The program is the batch file setup.cmd with /quiet as its argument; the test
            // expects both packages to finish with error code 0.
            var setup = Package("setup.json", new[] { Sub(1, Step("/quiet", program: "setup.cmd")) });

            using var core = Start();
            core.Send(Install(false, copy, setup));
            var progress = core.WaitForInstall();

            Assert.Equal(new[] { 0, 0 }, progress["InstalledPackageFiles"].Select(it => (int)it["ErrorCode"]));
            Assert.Equal("tool", File.ReadAllText(PathOf("copied/tool.txt")));
        }

        [Fact]
        public void CheckSoftwareForInstall_MatchesPciIdListsWithTheDevicesHardwareIdsAndWithCompatibleIdsWhenSet()
        {
            // A device folder named as a PCI address, holding the attribute files the core reads,
            // each a hex value with a trailing newline, placed under the folder PCI_DEVICES names.
            var device = Directory.CreateDirectory(PathOf("pci/0000:00:03.0")).FullName;
            foreach (var (name, value) in new[] { ("vendor", "0x8086"), ("device", "0x100e"), ("subsystem_vendor", "0x8086"), ("subsystem_device", "0x001e"), ("revision", "0x03"), ("class", "0x020000") })
            {
                File.WriteAllText(Path.Combine(device, name), value + "\n");
            }
            // Each package's condition is @pciid over the list named net, which is filled from
            // ids.
            string PciPackage(string name, params string[] ids)
                => Package(name, new[] { Sub(1, Step("a")) }, condition: "@pciid(@list:\"net\")", pciIdLists: new Dictionary<string, string[]> { ["net"] = ids });
            var files = new[]
            {
                PciPackage("lan.json", "PCI\\VEN_1022&DEV_2000", "pci\\ven_8086&dev_100e&subsys_001e8086"),
                PciPackage("wifi.json", "PCI\\VEN_8086&DEV_4232"),
                PciPackage("class.json", "PCI\\VEN_8086&CC_0200")
            };
            var check = new { GUID = "pci", Command = "CheckSoftwareForInstall", Files = files };

            using (var core = Start())
            {
                // With no settings file only hardware IDs are compared, so only lan.json is
                // installable.
                Assert.Equal(new[] { "installable", "not_installable", "not_installable" }, core.Send(check)["Packages"].Select(it => (string)it["Status"]));
            }

            // A private copy of the build output gives a program folder where pingCore.json can
            // turn on compatible IDs without changing the shared output used by the other tests.
            var program = Directory.CreateDirectory(PathOf("program")).FullName;
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory))
            {
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(program, "pingCore.json"), "{\"usecompatibleids\": \"true\"}");
            using (var core = Start(program))
            {
                // With usecompatibleids set, the class-code entry of class.json matches as well.
                Assert.Equal(new[] { "installable", "not_installable", "installable" }, core.Send(check)["Packages"].Select(it => (string)it["Status"]));
            }
        }
    }
}
