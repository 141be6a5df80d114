// Stands in for the namespace Hive.JpnCert: the project's files only import it, so it holds nothing but this marker (plain stand-in).
namespace Hive.JpnCert
{
	internal static class JpnCertNamespace
	{
	}
}
