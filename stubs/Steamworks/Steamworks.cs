// Stand-in for the Steam client's API (Steamworks.NET), which can't be had here: Init succeeds,
// and the run's achievements are kept in memory.
using System.Collections.Generic;

namespace Steamworks {
	public static class SteamAPI {
		public static bool Init() {
			return true;
		}
	}

	public static class SteamUserStats {
		static readonly HashSet<string> achieved = new HashSet<string>();

		public static bool GetAchievement(string name, out bool pbAchieved) {
			pbAchieved = achieved.Contains(name);
			return true;
		}

		public static bool SetAchievement(string name) {
			achieved.Add(name);
			return true;
		}

		public static bool StoreStats() {
			return true;
		}
	}
}
