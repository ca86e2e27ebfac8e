/*
 * Holds a logger shared by the process code; it is null until something sets it.
 */
namespace DuProcess {
	public static class Globals {
		public static Serilog.ILogger Logger { get; set; }
	}
}
