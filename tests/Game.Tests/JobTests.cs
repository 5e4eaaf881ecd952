/*
 * Each test starts the built game as its own process through GameRun, with a fresh config home and
 * sometimes a seeded profile, and types the player's commands into it. It then checks four things:
 * the printed screens, the "Sound:" lines, the saved profile XML and the log. Output is cut at
 * "Screen: " to pick out each "show", so index 0 of a split is everything printed before the first
 * show. Seconds in commands become frames at 60 per second, rounded, so "hold RightArrow 0.07"
 * holds for 4 frames (4.2 rounded).
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// One test a job of ../shared/JOBS.md, played through the README's commands.
	/// </summary>
	public class JobTests {
		// Level 1 won in two shots: the README's example.
		static readonly string[] WinLevel1 = {
			"click Play", "click Level1", "click Close", "drag ShootBar 1 0.32", "wait 2",
			"press LeftControl", "drag ShootBar 1 0.17", "wait 2"
		};

		/// <summary>
		/// Copies into a new array, so the shared static WinLevel1 sequence stays unchanged for the
		/// other tests that build on it.
		/// </summary>
		static string[] Then(string[] first, params string[] more) {
			var all = new string[first.Length + more.Length];
			first.CopyTo(all, 0);
			more.CopyTo(all, first.Length);
			return all;
		}

		[Fact]
		public void FirstStartCreatesProfileLogAndShowsVersion() {
			var run = new GameRun().Play("wait 1.1", "show", "quit");
			Assert.Equal(0, run.ExitCode);
			Assert.Contains("<Level>1</Level>", run.Profile);
			Assert.Contains("<Sfx>true</Sfx>", run.Profile);
			Assert.Contains("<Tutor>true</Tutor>", run.Profile);
			Assert.Contains("Profile does not exists. Creating...", run.Log);
			Assert.Contains(" v1.0.77 started.", run.Log);
			Assert.Contains("Steamworks initialized.", run.Log);
			Assert.Contains("Text VersionText: v1.0.77", run.Output);
			// Frames run on a simulated clock of 1/60 s each, so the FPS text is matched as 60 or
			// 61.
			Assert.Matches("Text FpsText: FPS: 6[01]", run.Output);
		}

		[Fact]
		public void MapOpensUpToProfileLevelMarksCurrentAndRewardAndCloses() {
			// The profile is at level 3 with the tutorial off and level 1 marked perfect
			// (LevelMap[0] = 1). Return opens the map and Escape closes it.
			var run = new GameRun().WithProfile(3, false, 1).Play("press Return", "show", "press Escape", "show");
			string map = run.BeforeLastScreen;
			// The trailing newline makes the check fail if " (not clickable)" follows the name, so
			// it proves the button is clickable.
			Assert.Contains("Button Level1\n", map);
			Assert.Contains("Button Level3\n", map);
			Assert.Contains("Button Level4 (not clickable)", map);
			Assert.Contains("Image Level1: LevelButtonReward", map);
			// The newline tells a plain "LevelButton" sprite apart from "LevelButtonReward".
			Assert.Contains("Image Level2: LevelButton\n", map);
			Assert.Single(Regex.Matches(map, "Text Current"));
			// The Current text must come right after level 3's button, image and number, so the
			// marker belongs to level 3 and not to another level.
			Assert.Matches("Button Level3\\nImage Level3: LevelButton\\nText Number: 3\\nText Current", map);
			Assert.DoesNotContain("Button Level1", run.LastScreen);
		}

		[Fact]
		public void LevelStartsFromItsFileWithTutorialOnFirstStartOnly() {
			// A fresh profile has Tutor true, so only the first start of the level shows the
			// tutorial. Close hides it, and Restart must not bring it back.
			var run = new GameRun().Play("click Play", "click Level1", "show", "click Close", "click Restart", "show");
			string first = run.BeforeLastScreen;
			Assert.Contains("Text TutorText", first);
			Assert.Contains("Text ShootersText: 3", first);
			Assert.Contains("Object Jar(Clone) tag=trg pos=(-1.80, 0.34, 0.00)", first);
			Assert.Contains("Object Ball(Clone) tag=bll pos=(0.00, 0.34, 0.00)", first);
			Assert.Contains("Object Brick(Clone) tag=brk pos=(0.00, -3.00, 0.00)", first);
			Assert.Contains("Object Hammer(Clone) tag=ham pos=(-3.00, 0.34, 0.00)", first);
			Assert.Equal(2, Regex.Matches(first, "Object Rotator").Count);
			Assert.Equal(4, Regex.Matches(first, "tag=trg").Count);
			Assert.DoesNotContain("TutorText", run.LastScreen);
			Assert.Contains("<Tutor>false</Tutor>", run.Profile);
		}

		[Fact]
		public void BarSpinsHammerAndRotatorShotSpendsHammerAndNextHangsReady() {
			// Holding RightArrow for 60 frames moves the bar to 0.75. Space then shoots, the bar
			// is checked as locked 0.1 s later, and the next hammer is checked 3 s after that.
			var run = new GameRun().WithProfile(1, false).Play("click Play", "click Level1",
				"hold RightArrow 1", "show", "press Space", "wait 0.1", "show", "wait 3", "show");
			// screens[0] is the output before the first show, and screens[1..3] are the three
			// shows in order.
			string[] screens = Regex.Split(run.Output, "Screen: ");
			Assert.Contains("Sound: Rotator 1", screens[0]);
			Assert.Contains("Scrollbar ShootBar: 0.75\n", screens[1]);
			string hammer = Regex.Match(screens[1], "Hammer\\(Clone\\) .* angle=([0-9]+)").Groups[1].Value;
			// The literal parentheses in the pattern form a capture group, so the angle is group 2
			// and not group 1.
			string rotator = Regex.Match(screens[1], "Rotator\\(Clone\\) .*(-3.00, 1.00, 1.00).* angle=([0-9]+)").Groups[2].Value;
			Assert.NotEqual("0", hammer);
			// The hammer's angle equals that of the rotator at (-3, 1), so the hammer turned with
			// it.
			Assert.Equal(hammer, rotator);
			Assert.Matches("Scrollbar ShootBar: [0-9.]+ \\(not usable\\)", screens[2]);
			Assert.Contains("Text ShootersText: 2", screens[3]);
			Assert.Contains("Scrollbar ShootBar: 0.5\n", screens[3]);
			// After the shot, the shooter count has dropped from 3 to 2 and the bar is back at
			// 0.5. The next hammer hangs at angle 0 on the same rotator.
			Assert.Contains("Object Hammer(Clone) tag=ham pos=(-3.00, 0.34, 0.00) px=(282, 410) angle=0", screens[3]);
			Assert.Contains("Object Rotator(Clone) tag=Untagged pos=(-3.00, 1.00, 1.00) px=(282, 461) angle=0", screens[3]);
		}

		[Fact]
		public void RotatorSwitchesByClickAndByCtrl() {
			// "mouse" presses on one frame and releases on the next, at the given screen pixel.
			// The click moves the hammer to the rotator at x = 3, and LeftControl brings it back
			// to x = -3.
			var run = new GameRun().WithProfile(1, false).Play("click Play", "click Level1",
				"mouse 742 576", "show", "press LeftControl", "show");
			string clicked = run.BeforeLastScreen;
			Assert.Contains("Sound: SwitchRotator 1", clicked);
			Assert.Contains("Hammer(Clone) tag=ham pos=(3.00, 1.84, 0.00)", clicked);
			Assert.Contains("Hammer(Clone) tag=ham pos=(-3.00, 0.34, 0.00)", run.LastScreen);
		}

		[Fact]
		public void HardHitBreaksLightHitClinksFoulCostsReward() {
			var run = new GameRun().WithProfile(1, false).Play("click Play", "click Level1",
				"hold RightArrow 0.07", "press Space", "wait 3", "drag ShootBar 1 0.32", "wait 0.1", "show",
				"wait 3.5", "show", "drag ShootBar 1 0.25", "wait 3",
				"press LeftControl", "drag ShootBar 1 0.17", "wait 3");
			// The pattern fixes the order of the sounds: a soft contact with a volume below 1
			// comes first, then the four breaks, then the win.
			Assert.Matches("Sound: Contact 0\\.[0-9]+\\n(.*\\n)*Sound: Jar1 1\\n(.*\\n)*Sound: Bottle1 1\\n(.*\\n)*Sound: Vase1 1\\n(.*\\n)*Sound: Wineglass1 1\\n(.*\\n)*Sound: Win 1", run.Output);
			// The second-to-last show, 0.1 s after the hard shot, has three shards on screen. By
			// the last show, 3.5 s later, they are gone.
			string broken = run.BeforeLastScreen;
			Assert.Equal(3, Regex.Matches(broken, "Object Shard").Count);
			Assert.DoesNotContain("Shard", run.LastScreen);
			// The level still rises to 2, but the first LevelMap entry stays 0, unlike the clean
			// two-shot win below, which records 1.
			Assert.Contains("<Level>2</Level>", run.Profile);
			// Removing carriage returns lets the check hold with either line ending.
			Assert.Contains("<LevelMap>\n    <int>0</int>", run.Profile.Replace("\r", ""));
		}

		[Fact]
		public void WonLevelSavesProgressAndPerfectMarkAndShowsNextLevel() {
			var run = new GameRun().Play(Then(WinLevel1, "show"));
			Assert.Contains("Sound: Win 1", run.Output);
			Assert.Contains("Level 1 successfully completed", run.Log);
			Assert.Contains("<Level>2</Level>", run.Profile);
			Assert.Contains("<LevelMap>\n    <int>1</int>", run.Profile.Replace("\r", ""));
			Assert.Contains("Button Level2\n", run.LastScreen);
			Assert.Contains("Image Level1: LevelButtonReward", run.LastScreen);

			// From a profile at level 48, a single winning shot must mark the game done. The
			// screen must then show the Play button with no hammer left.
			var last = new GameRun().WithProfile(48, false).Play("press Return", "press Return",
				"drag ShootBar 1 0.32", "wait 3", "show");
			Assert.Contains("<Done>true</Done>", last.Profile);
			Assert.Contains("Button Play", last.LastScreen);
			Assert.DoesNotContain("tag=ham", last.LastScreen);
		}

		[Fact]
		public void PauseResumeRestartMapAndExit() {
			var run = new GameRun().WithProfile(1, false).Play("click Play", "click Level1",
				"press Escape", "show", "click Resume", "drag ShootBar 1 0.32", "wait 0.5", "press Return", "show",
				"click Menu", "click Map", "show", "click Close", "click Menu", "click Exit", "show");
			// screens[1] is the pause panel and screens[2] is play after Resume. screens[3] is the
			// map opened from the menu, and screens[4] is the main menu after Exit.
			string[] screens = Regex.Split(run.Output, "Screen: ");
			Assert.Contains("Text LevelText: 1", screens[1]);
			Assert.Contains("Button Resume", screens[1]);
			Assert.Contains("Object Jar(Clone)", screens[2]);
			Assert.DoesNotContain("Button Resume", screens[2]);
			Assert.Contains("Button Level1", screens[3]);
			Assert.DoesNotContain("Button Resume", screens[3]);
			Assert.Contains("Button Play", screens[4]);
			Assert.DoesNotContain("tag=trg", screens[4]);
			Assert.Contains("Current state: MenuState", run.Log);
		}

		[Fact]
		public void SoundSettingOutlivesRestartFullscreenSwitchesQuitEnds() {
			// "click Quit" ends the process before the second show, so only one screen is printed
			// and the exit code must still be 0.
			var run = new GameRun().Play("click Sound", "click Fullscreen", "show", "click Quit", "show");
			Assert.Contains("Screen: 1920x1080 fullscreen", run.Output);
			Assert.Contains("Image SoundOff: SoundOff", run.Output);
			Assert.Single(Regex.Matches(run.Output, "Screen: "));
			Assert.Equal(0, run.ExitCode);
			Assert.Contains("<Sfx>false</Sfx>", run.Profile);
			Assert.DoesNotContain("Screenmanager Resolution", File.ReadAllText(Path.Combine(run.DataDir, "prefs")));

			// Playing again on the same GameRun reuses its home, so the saved Sfx false is loaded
			// and no "Sound:" line may appear. Output and ExitCode now hold only this second run.
			run.Play("click Play", "show", "press Escape", "press Escape", "show");
			Assert.DoesNotContain("Sound:", run.Output);
			Assert.Contains("Image SoundOff: SoundOff", run.Output);
			Assert.Single(Regex.Matches(run.Output, "Screen: "));
			Assert.Equal(0, run.ExitCode);
		}

		[Fact]
		public void AchievementUnlocksInPlayAndIsLogged() {
			// The plain two-shot win of level 1 must unlock the achievement. It is checked both on
			// standard output and in the log file.
			var run = new GameRun().Play(WinLevel1);
			Assert.Contains("Achievement unlocked: ACH_HIGH_SPEED_SMASH", run.Output);
			Assert.Contains("Achievement unlocked: ACH_HIGH_SPEED_SMASH", run.Log);
		}

		[Fact]
		public void ReplayedLevelKeepsProgressAndGlassSoundsAlternate() {
			// Starting at level 3 and replaying level 1 twice must not lower the saved level. The
			// first jar break sounds Jar1 and the one after the win sounds Jar2.
			var run = new GameRun().WithProfile(3, false).Play(Then(WinLevel1, "click Level1", "drag ShootBar 1 0.32", "wait 2"));
			Assert.Matches("Sound: Jar1 1(.*\\n)*Sound: Win 1(.*\\n)*Sound: Jar2 1", run.Output);
			Assert.Contains("<Level>3</Level>", run.Profile);
			Assert.Contains("<LevelMap>\n    <int>1</int>", run.Profile.Replace("\r", ""));
		}
	}
}
