// Stands in for Hive.LogLevel: the SDK's log level, held as an int by native plugins (plain stand-in).
namespace Hive
{
	public enum LogLevel
	{
		None
	}
}
