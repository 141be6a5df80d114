using Xunit;

namespace Game.Tests
{
	public class MainMenuTests
	{
		[Fact]
		public void GeneralPageOpensEachPageAndBackReturns()
		{
			using (HostSession game = new HostSession())
			{
				string output = game.Play("wait 2", "tap OptionsButton", "wait 2", "screen", "back", "wait 2", "tap StatisticButton", "wait 2", "screen", "back", "wait 2", "screen");
				Assert.Contains("SETTINGS", output);
				Assert.Contains("STATISTICS", output);
				Assert.EndsWith("[Campaign]\n  Play\n[QuestControl]\n", output.Replace("\r", ""));
			}
		}
	}
}
