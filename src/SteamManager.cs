using UnityEngine;
using Steamworks;

/// <summary>
/// The game's link to Steam, created on first use; Initialized tells whether SteamAPI.Init
/// succeeded.
/// </summary>
public class SteamManager : Singleton<SteamManager> {
	private bool initialized;

	public static SteamManager Instance {
		get { return Singleton<SteamManager>.I; }
	}

	public static bool Initialized {
		get { return Instance != null && Instance.initialized; }
	}

	protected override void Awake() {
		base.Awake();
		initialized = SteamAPI.Init();
	}

	public void UnlockAchievement(string name) {
		SteamUserStats.SetAchievement(name);
		SteamUserStats.StoreStats();
	}
}
