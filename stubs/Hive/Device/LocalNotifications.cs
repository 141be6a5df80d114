// Stands in for LocalNotifications: the local-notification permission, on a device where it is not granted (plain stand-in, device).
public static class LocalNotifications
{
	public static bool HasPermissions { get { return false; } }

	public static void RequestPermissions()
	{
	}
}
