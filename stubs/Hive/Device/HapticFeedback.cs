// Stands in for HapticFeedback: device vibration, on a device without haptics: nothing happens (plain stand-in, device).
public static class HapticFeedback
{
	public enum HapticForce
	{
		Light,
		Medium,
		Heavy
	}

	public enum NotificationType
	{
		Warning
	}

	public static void DoHaptic(HapticForce force)
	{
	}

	public static void DoHaptic(NotificationType type)
	{
	}
}
