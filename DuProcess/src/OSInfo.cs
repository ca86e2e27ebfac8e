/*
 * Gathers a description of the host (OS version as a short code, build number, baseboard and model
 * strings, edition and native CPU architecture) on a background task. The task starts either
 * through Query or lazily on the first read of OSInfoData, and that getter blocks until the task
 * has a result. A later Query call replaces the cached task. An unknown version, a missing
 * edition, an unsupported architecture or a failing wmic call throws inside the task and comes
 * back out when the result is read.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace DuProcess {
	public static class OSInfo {
		private const int PROCESSOR_ARCHITECTURE_AMD64 = 9;
		private const int PROCESSOR_ARCHITECTURE_INTEL = 0;

		/// <summary>
		/// Matches by prefix, so "6.1.7601" gives "W7". A version that has none of these four
		/// prefixes throws.
		/// </summary>
		private static string MapVersion(string v) {
			if (v.StartsWith("10.0")) {
				return "W10";
			}

			if (v.StartsWith("6.3")) {
				return "W81";
			}

			if (v.StartsWith("6.2")) {
				return "W8";
			}

			if (v.StartsWith("6.1")) {
				return "W7";
			}

			throw new Exception($"Unknown operating system version {v}");
		}

		private static string QueryEdition() {
			// Registry.GetValue returns the given empty default when the value is absent, and the
			// check below turns that into an exception.
			var e = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion",
				"EditionID", string.Empty);
			if (string.IsNullOrEmpty(e)) {
				throw new Exception("Cannot read SKU");
			}

			return e;
		}

		private static Task<OSInfoData> QueryProductId() {
			// The five wmic launches and the other lookups run one after another on a single pool
			// thread, so callers block only when they read the result.
			return Task.Factory.StartNew(() => {
				var os = Wmic.Query("OS", "Version");
				var manufacturer = Wmic.Query("BASEBOARD", "Manufacturer");
				var board = Wmic.Query("BASEBOARD", "Product");
				var marketingName = Wmic.Query("computersystem", "Model");
				var build = Wmic.Query("OS", "BuildNumber");
				var sku = QueryEdition();
				var version = MapVersion(os);
				var architecture = GetProcessorArchitecture();
				return new OSInfoData {
					Manufacturer = manufacturer,
					OS = version,
					MarketingName = marketingName,
					SP = build,
					Architecture = architecture,
					Board = board,
					SKU = sku
				};
			});
		}

		private static string GetProcessorArchitecture() {
			var sysInfo = new SYSTEM_INFO();
			// The native call reports the machine's own architecture, not the running process's,
			// so a 32-bit process on a 64-bit system still gets AMD64.
			GetNativeSystemInfo(ref sysInfo);
			switch (sysInfo.wProcessorArchitecture) {
				case PROCESSOR_ARCHITECTURE_INTEL:
					return "x86";
				case PROCESSOR_ARCHITECTURE_AMD64:
					return "AMD64";
				default:
					throw new Exception("Unsupported CPU architecture");
			}
		}

		private static Task<OSInfoData> _osInfoData;

		public static OSInfoData OSInfoData {
			get {
				if (_osInfoData == null) {
					_osInfoData = QueryProductId();
				}

				// Result blocks until the query finishes and rethrows any failure wrapped in an
				// AggregateException.
				return _osInfoData.Result;
			}
		}

		/// <summary>
		/// Starts the query early so that a later read of OSInfoData may find it finished. Each
		/// call starts a fresh query.
		/// </summary>
		public static void Query() {
			_osInfoData = QueryProductId();
		}
		
		[DllImport("kernel32.dll")]
		static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);
		
		/// <summary>
		/// Only the first field is read, but the order and sizes of all fields must match the
		/// native layout, because the native call writes the whole struct.
		/// </summary>
		struct SYSTEM_INFO
		{
			public short wProcessorArchitecture;
			public short wReserved;
			public int dwPageSize;
			public IntPtr lpMinimumApplicationAddress;
			public IntPtr lpMaximumApplicationAddress;
			public IntPtr dwActiveProcessorMask;
			public int dwNumberOfProcessors;
			public int dwProcessorType;
			public int dwAllocationGranularity;
			public short wProcessorLevel;
			public short wProcessorRevision;
		}
	}
}
