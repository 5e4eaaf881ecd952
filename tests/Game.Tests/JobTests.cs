using Xunit;

namespace Game.Tests {
	public class JobTests {
		[Fact]
		public void FirstStartCreatesProfileLogAndShowsVersion() {
			var run = new GameRun().Play("show", "quit");
			Assert.Equal(0, run.ExitCode);
			Assert.Contains("<Level>1</Level>", run.Profile);
			Assert.Contains("<Sfx>true</Sfx>", run.Profile);
			Assert.Contains("<Tutor>true</Tutor>", run.Profile);
			Assert.Contains("Profile does not exists. Creating...", run.Log);
			Assert.Contains("GLASSSMASH 2 v1.0.77 started.", run.Log);
			Assert.Contains("Steamworks initialized.", run.Log);
			Assert.Contains("Text VersionText: v1.0.77", run.Output);
			Assert.Contains("Button Play", run.Output);
		}
	}
}
