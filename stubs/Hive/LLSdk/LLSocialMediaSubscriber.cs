// Stands in for LLSocialMediaSubscriber: opens the studio's social page of a placement; prints "[Social] placement=<placement>" (plain stand-in, social).
using System;

public static class LLSocialMediaSubscriber
{
	public static void OpenUrlForPlacement(string placement)
	{
		Console.WriteLine("[Social] placement=" + placement);
	}
}
