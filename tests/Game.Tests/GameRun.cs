using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests {
	/// <summary>
	/// Starts the built game as a process with its own XDG_CONFIG_HOME, types commands into it and
	/// keeps what it prints and the files it writes.
	/// </summary>
	public class GameRun {
		public readonly string Home = Path.Combine(Path.GetTempPath(), "gs2-" + Guid.NewGuid().ToString("N"));
		public string Output { get; private set; }
		public int ExitCode { get; private set; }

		public string DataDir {
			get { return Path.Combine(Home, "Game"); }
		}

		public string Profile {
			get { return File.ReadAllText(Path.Combine(DataDir, "Profile.xml")); }
		}

		public string Log {
			get { return File.ReadAllText(Directory.GetFiles(DataDir, "*.log")[0]); }
		}

		/// <summary>
		/// Writes the profile that the next start loads.
		/// </summary>
		public GameRun WithProfile(int level, bool tutor, params int[] perfectLevels) {
			var profile = new DataManager.Profile(level, true) { Tutor = tutor };
			foreach (int n in perfectLevels) {
				profile.LevelMap[n - 1] = 1;
			}
			Directory.CreateDirectory(DataDir);
			profile.Save(Path.Combine(DataDir, "Profile.xml"));
			return this;
		}

		public GameRun Play(params string[] commands) {
			var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll")) {
				RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
			};
			info.Environment["XDG_CONFIG_HOME"] = Home;
			using (var p = Process.Start(info)) {
				p.StandardInput.Write(string.Join("\n", commands) + "\n");
				p.StandardInput.Close();
				Output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				ExitCode = p.ExitCode;
			}
			return this;
		}

		/// <summary>
		/// The lines printed by the last "show" command.
		/// </summary>
		public string LastScreen {
			get { return Output.Substring(Output.LastIndexOf("Screen: ")); }
		}

		/// <summary>
		/// What was printed before the last "show" command's screen.
		/// </summary>
		public string BeforeLastScreen {
			get { return Output.Substring(0, Output.LastIndexOf("Screen: ")); }
		}
	}
}
