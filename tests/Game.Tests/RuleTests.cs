/*
 * The static constructor gives the whole class one fresh config home and sends console output into
 * a StringWriter. It then loads the game in the test process and enters level 1 past the tutorial.
 * Every test works on that single shared scene through the singletons and drives it with the same
 * commands that UnityPlayer reads from input. Tests therefore reset what they need with
 * RestartScene, and a test that leaves play ends by returning to level 1.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The rules the jobs rest on, checked in-process on the scene that Boot builds, with level 1
	/// loaded; the player's commands drive it as in play.
	/// </summary>
	public class RuleTests {
		static readonly StringWriter output = new StringWriter();

		static RuleTests() {
			// The variable must be set before Load, so that the profile and log go to this home
			// and not to the real one.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", new GameRun().Home);
			Console.SetOut(output);
			UnityPlayer.Load();
			// A fresh profile shows the tutorial on level 1, and Close dismisses it.
			Play("click Play", "click Level1", "click Close");
		}

		static GameManager Game {
			get { return Singleton<GameManager>.I; }
		}

		static GUIManager Gui {
			get { return Singleton<GUIManager>.I; }
		}

		static void Play(params string[] commands) {
			foreach (string c in commands) {
				UnityPlayer.Command(c);
			}
		}

		// On a fresh scene, the first target is hit by what the selector picks.
		static bool Hit(Func<GameObject> by, Vector3 targetVelocity, Vector3 relativeVelocity, float normalX = 1f) {
			// The restart gives each call fresh targets, so one call's breaks can't carry over
			// into the next. The collision is built by hand, with its normal along x, and given
			// straight to ProcessTargetCollision, so no physics step runs. The result is true only
			// when that call returns true and the target then reports itself broken.
			Game.RestartScene();
			var target = Game.Targets[0];
			var other = by();
			target.GO.GetComponent<Rigidbody>().velocity = targetVelocity;
			var col = new Collision { gameObject = other, rigidbody = other.GetComponent<Rigidbody>(), relativeVelocity = relativeVelocity,
			                          contacts = new[] { new ContactPoint { normal = new Vector3(normalX, 0f, 0f) } } };
			return Game.ProcessTargetCollision(target.GO, col) && target.IsBroken;
		}

		[Fact]
		public void BreakThresholdsByWhatHitsAndSeparatingContactsAddNothing() {
			// The thresholds depend on what hits. A brick breaks the target when the target itself
			// moves between 0.49 and 0.51. Another target breaks it at a relative speed between
			// 1.09 and 1.11, and the hammer between 0.89 and 0.91. A ball also breaks it at 0.91.
			Func<GameObject> brick = () => Game.Bricks[0], target = () => Game.Targets[1].GO, hammer = () => Game.HammerUnit.GO;
			Assert.False(Hit(brick, new Vector3(0.49f, 0f, 0f), Vector3.zero));
			Assert.True(Hit(brick, new Vector3(0.51f, 0f, 0f), Vector3.zero));
			Assert.False(Hit(target, Vector3.zero, new Vector3(1.09f, 0f, 0f)));
			Assert.True(Hit(target, Vector3.zero, new Vector3(1.11f, 0f, 0f)));
			Assert.False(Hit(hammer, Vector3.zero, new Vector3(0.89f, 0f, 0f)));
			Assert.True(Hit(hammer, Vector3.zero, new Vector3(0.91f, 0f, 0f)));
			Assert.True(Hit(() => Game.Balls[0], Vector3.zero, new Vector3(0.91f, 0f, 0f)));

			// With the normal flipped to -1, the bodies move apart, so even a speed of 9 must
			// break nothing and make no contact sound.
			output.GetStringBuilder().Clear();
			Assert.False(Hit(hammer, Vector3.zero, new Vector3(9f, 0f, 0f), -1f));
			Assert.False(Hit(brick, new Vector3(9f, 0f, 0f), Vector3.zero, -1f));
			Assert.DoesNotContain("Sound: Contact", output.ToString());
			Assert.Equal(0, Game.TargetsQty);
		}

		[Fact]
		public void TargetsFlungOffTheBoardCountAsBroken() {
			Game.RestartScene();
			var flung = Game.Targets[0];
			// A target at x = 13 moving at 5 counts as broken. A target moving at 1 on the board
			// makes CheckTargets false, and the count stays 1.
			flung.SetPosition(new Vector3(13f, 0f, 0f));
			flung.GO.GetComponent<Rigidbody>().velocity = new Vector3(5f, 0f, 0f);
			Assert.True(Game.CheckTargets());
			Assert.True(flung.IsBroken);
			Assert.Equal(1, Game.TargetsQty);

			Game.Targets[1].GO.GetComponent<Rigidbody>().velocity = new Vector3(1f, 0f, 0f);
			Assert.False(Game.CheckTargets());
			Assert.Equal(1, Game.TargetsQty);
		}

		[Fact]
		public void HammerResetOnItsHingeKeepsOneHinge() {
			Game.RestartScene();
			// Reset runs on a hammer that already has its hinge and must not add a second one.
			Game.HammerUnit.Reset();
			Assert.Single(Game.HammerUnit.GO.GetComponents<HingeJoint>());
		}

		[Fact]
		public void ObservedValueSetFromNullChangesAndNotifies() {
			var observed = new ObservedValue<string>(null);
			int changes = 0;
			observed.OnValueChange += () => changes++;
			observed.Value = "set";
			Assert.Equal("set", observed.Value);
			Assert.Equal(1, changes);
		}

		[Fact]
		public void LosePanelRestartsOrExits() {
			// Restart first, so the lose panel appears over a running level. Escape and then
			// Return must dismiss it and leave play running.
			Play("click Restart");
			Game.SetLevelLost(true);
			Assert.True(Gui.GetPanel(GUIPanel.LosePanel).activeSelf);
			Play("press Escape", "press Return");
			Assert.False(Gui.GetPanel(GUIPanel.LosePanel).activeSelf);
			Assert.False(Game.IsLevelLost());
			Assert.Equal(GameState.PlayState, Game.GetState());

			Game.SetLevelLost(true);
			Play("click Exit");
			Assert.False(Gui.GetPanel(GUIPanel.LosePanel).activeSelf);
			Assert.True(Gui.GetPanel(GUIPanel.MenuPanel).activeSelf);
			Assert.Equal(GameState.MenuState, Game.GetState());
			// This returns to level 1, so later tests still find a level scene.
			Play("click Play", "click Level1");
		}

		[Fact]
		public void EditorHandlersWorkAndSavedLevelLoadsBack() {
			Game.RestartScene();
			// Editor mode stops time (timeScale 0) while the editor panel is open.
			Gui.Editor_SwitchEditorMode();
			Assert.True(Game.IsEditorMode);
			Assert.True(Gui.GetPanel(GUIPanel.EditorPanel).activeSelf);
			Assert.Equal(0f, Time.timeScale);
			Play("click AddBrick", "click ShooterPlus");
			Gui.Editor_SwitchEditorMode();
			Assert.False(Game.IsEditorMode);

			Singleton<DataManager>.I.SaveLevelData(90);
			string file = Path.Combine(Application.dataPath, "Resources", "Level90.xml");
			try {
				var level = Singleton<DataManager>.I.LoadLevel(90);
				// Level 1 has 3 shooters, and ShooterPlus adds one, giving 4. Its one brick plus
				// the added brick give 2 bricks.
				Assert.Equal(4, level.Hammers);
				Assert.Equal(2, level.BrickList.Count);
				Assert.Equal(2, level.ShootPosList.Count);
				Assert.Equal(3, level.ShootPosList[1].x);
				Assert.Equal(4, level.TargetList.Count);
				Assert.True(level.TargetList[3].Foul);
			}
			finally {
				// The saved file is deleted even when an assert fails, so level 90 can't leak into
				// later runs.
				File.Delete(file);
			}
			// Loading a level with no file gives null.
			Assert.Null(Singleton<DataManager>.I.LoadLevel(91));
		}
	}
}
