/*
 * Runs a batch of package installs on one long-running background task and allows only one batch
 * at a time through a static flag. Packages with no subpackages are recorded as done at once. Each
 * step of the loop picks the waiting record whose next subpackage has the lowest order, runs that
 * subpackage if its condition holds, and requeues the package until its subpackages run out.
 * Progress, the current file and the final status are written into the shared default progress
 * response. A failure in one package becomes that package's result and does not stop the batch.
 */
using DuMethods;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace PingDriver
{
	class SoftwareInstaller
	{
		/// <summary>
		/// Static, so the lock and the running flag are shared by every instance.
		/// </summary>
		static readonly Object LockObj = new object();
		static bool _isRunning = false;

		public Task Start(InstallRequest[] requests, bool continueAfterReboot)
		{
			lock( LockObj )
			{
				if( _isRunning )
				{
					throw new InstallationAlreadyRunningError();
				}
				// The flag and the status are set inside the lock before the task starts, so a second
				// Start always throws and no one reads the last batch's status; DoInstall clears the
				// flag in its finally block.
				_isRunning = true;
				GetProgressInformationResponse.DefaultResponse.Status = "Running";
				var task = Task.Factory.StartNew(() => DoInstall(requests,continueAfterReboot), TaskCreationOptions.LongRunning);

				return task;
			}
		}

		bool ShouldBeInstalled(Package p, bool continueAfterReboot)
		{
			// Packages marked to reboot first are held back unless this run resumes after a
			// reboot.
			return !p.RebootBefore || continueAfterReboot;
		}

		void DoInstall(InstallRequest[] requests, bool continueAfterReboot)
		{
			try
			{
				// Duplicate file names make ToDictionary throw, and the catch below then reports
				// the batch as Error.
				var fileToFolder = requests.ToDictionary(it => it.File, it => it.PackageFolder);
				var packages = PackageReader.Read(fileToFolder.Keys);
				var toBeInstalled = packages
					.Where(it => ShouldBeInstalled(it.Item2.Result, continueAfterReboot))
					.Select(it => new PackageInstallRecord(it.Item1, it.Item2.Result, fileToFolder[it.Item1]))
					.ToList()
				;

				// Any held-back package means this batch ends in RebootRequiredContinue.
				bool rebootScheduled = (packages.Count > toBeInstalled.Count);
				var completed = ImmutableList<PackageInstallResult>.Empty;
				var remaining = ImmutableList<PackageInstallRecord>.Empty;

				foreach( var p in toBeInstalled )
				{
					// Install packages without subpackage at once
					if( p.Package.Subpackages.Length == 0 )
					{
						completed = completed.Add(new PackageInstallResult(p.File, ErrorCode.NoError, ""));
					}
					else
					{
						remaining = remaining.Add(p);
					}
				}

				GetProgressInformationResponse.DefaultResponse.PackagesTotal = completed.Count + remaining.Count;
				GetProgressInformationResponse.DefaultResponse.PackagesDone = completed.Count;
				GetProgressInformationResponse.DefaultResponse.InstalledPackageFiles = completed.ToArray();
				GetProgressInformationResponse.DefaultResponse.Status = "Running";
				GetProgressInformationResponse.DefaultResponse.ErrorReason = "";

				bool rebootCurrentInstallBatch = false;
				// Cancellation is checked only between steps, so a running subpackage always
				// finishes first.
				while( remaining.Count > 0 && !CancelFlag.Canceled )
				{
					var result = Process(completed, remaining);
					completed = result.Item1;
					remaining = result.Item2;
					bool reboot = result.Item3;
					rebootCurrentInstallBatch |= reboot;

					GetProgressInformationResponse.DefaultResponse.PackagesDone = completed.Count;
					GetProgressInformationResponse.DefaultResponse.InstalledPackageFiles = completed.ToArray();
				}

				// Cancel wins over held-back packages, which win over a reboot request from this
				// batch.
				GetProgressInformationResponse.DefaultResponse.Status = CancelFlag.Canceled ? "Canceled" : (rebootScheduled ? "RebootRequiredContinue" :  (rebootCurrentInstallBatch ? "RebootRequired" : "Done"));
				// Resets cancellation only on a normal finish; after an exception the flag stays
				// as it was.
				CancelFlag.Canceled = false;
			}
			catch (Exception e)
			{
				GetProgressInformationResponse.DefaultResponse.Status = "Error";
				// Prefers the inner exception's message, for example from a faulted task.
				GetProgressInformationResponse.DefaultResponse.ErrorReason = e.InnerException == null ? e.Message : e.InnerException.Message;
			}
			finally
			{
				_isRunning = false;
			}
		}

		(ImmutableList<PackageInstallResult> completed, ImmutableList<PackageInstallRecord> remaining, bool reboot) Process(ImmutableList<PackageInstallResult> completed, ImmutableList<PackageInstallRecord> remaining)
		{
			Debug.Assert(remaining.Count > 0);
			var selection = SelectPackage(remaining);
			var current = selection.chosen;
			var newRemaining = selection.rest;

			GetProgressInformationResponse.DefaultResponse.CurrentPackageFile = current.File;
			try
			{
				bool reboot = false;
				try
				{
					// If any step here throws, the package is recorded with the error and its
					// later subpackages never run.
					var sub  = current.Package.Subpackages.First();
					reboot = InstallSubPackage(current.Package, sub, current.Folder);
					var packageWithoutSubs = Package.RemoveFirstSubpackage(current.Package);
					if( packageWithoutSubs.Subpackages.Length == 0 )
					{
						completed = completed.Add(new PackageInstallResult(current.File, ErrorCode.NoError, ""));
					}
					else
					{
						newRemaining = newRemaining.Add(new PackageInstallRecord(current.File, packageWithoutSubs, current.Folder));
					}
				}
				catch( Exception e )
				{
					var pe = e as PingErrorException ?? new PingErrorException(ErrorCode.UnexpectedException, e.Message);
					completed = completed.Add(new PackageInstallResult(current.File, pe.ErrorCode, pe.ErrorReason));
				}

				// RebootAfter is added after every step of the package, including a failed or
				// skipped one.
				return (completed, newRemaining, reboot || current.Package.RebootAfter);

			}
			finally
			{
				GetProgressInformationResponse.DefaultResponse.CurrentPackageFile = "";
			}
		}

		static bool InstallSubPackage(Package p, Subpackage sp, string folder)
		{
			Log.Information($"Processing subpackage with order {sp.Order} of package {p.FileName}");
			if( sp.Condition.Result.Evaluate(p) )
			{
				Log.Information($"Condition of subpackage with order {sp.Order} of package {p.FileName} is true");
				var flags = sp.Method.Run(folder);
				// Any nonzero result from the method is taken as a reboot request.
				return flags != 0;
			}
			else
			{
				Log.Information($"Skipping subpackage with order {sp.Order} of package {p.FileName} because the condition is false");
				return false;
			}
		}

		(PackageInstallRecord chosen, ImmutableList<PackageInstallRecord> rest) SelectPackage(ImmutableList<PackageInstallRecord> remaining)
		{
			var chosen = remaining.First();
			var iter = remaining.Skip(1);
			var rest = new List<PackageInstallRecord>();
			foreach( var x in iter )
			{
				// The comparison is less than or equal, so ties go to the later record: for orders
				// 3, 1, 1 the third record is chosen and rest is the first and second.
				if( x.Package.Subpackages[0].Order <= chosen.Package.Subpackages[0].Order )
				{
					rest.Add(chosen);
					chosen = x;
				}
				else
				{
					rest.Add(x);
				}
			}

			return (chosen, rest.ToImmutableList());
		}
	}
}
