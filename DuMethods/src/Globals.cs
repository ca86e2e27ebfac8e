/*
 * Holds the library-wide Serilog logger and LogResult, which logs a value under a prefix and
 * returns it.
 */
namespace DuMethods
{
    public static class Globals
    {
        public static Serilog.ILogger Logger { get; set; }
        public static T LogResult<T>(T value, string msg = null)
        {
            Logger.Information("{result}", $"{msg ?? "Result is"}: {value.ToString()}");
            return value;
        }
    }
}
