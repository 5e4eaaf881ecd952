/*
 * Plays one-shot sounds through the first AudioSource on its GameObject, using a serialized clip
 * list. The list starts with one clip per Sfx value in enum order. After those come SFX_PER_TARGET
 * clips for each TargetKind. Glass sounds rotate through each kind's clips with a per-kind
 * counter. Mute comes from the player profile at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class SfxManager : Singleton<SfxManager> {
	private AudioSource audioSource;
	[SerializeField]
	private List<AudioClip> gameSfx = new List<AudioClip>();
	int[] targSfxCounter = new int[(int)TargetKind.Jug + 1];

	void Start() {
		audioSource = GetComponents<AudioSource>()[0];
		audioSource.enabled = true;

		// Mute still lets PlayOneShot run silently. Disabling the source makes PlaySfx skip
		// playback entirely.
		if (Singleton<DataManager>.I.PlayerProfile.Sfx == false) {
			SetMute(true);			
		}
	}

	public void SetEnabled(bool enabled) {
		audioSource.enabled = enabled;
	}

	public bool IsEnabled() {
		return audioSource.enabled;
	}

	public float GetVolume() {
		return audioSource.volume;
	}

	public void SetVolume(float vol) {
		audioSource.volume = vol;
	}

	public void SetMute(bool mute) {
		audioSource.mute = mute;
	}

	public bool IsMute() {
		return audioSource.mute;
	}

	public AudioClip GetSfx(string clip) {
		// Looks a clip up by asset name, returning null when no clip matches.
		return gameSfx.Find(ac => ac.name == clip);
	}

	public AudioClip GetSfx(Sfx clip) {
		return GetSfx(clip.ToString());
	}

	public void PlaySfx(Sfx clip, float vol=1f) {
		if (audioSource.enabled) {
			audioSource.PlayOneShot(gameSfx[(int)clip], vol);
		}
	}

	public void PlayGlassSfx(int glassKind, float vol=1f) {
		if (audioSource.enabled) {
			// The index skips the Sfx clips, then picks the kind's block: Vase (1) with counter 1
			// gives 8 + 2 + 1 = 11.
			audioSource.PlayOneShot(gameSfx[(int)Sfx.SwitchRotator + 1 + glassKind * MAIN.SFX_PER_TARGET + targSfxCounter[glassKind]], vol);
			// The counter cycles 0, 1, 0, … so consecutive hits of one kind alternate clips.
			targSfxCounter[glassKind] = targSfxCounter[glassKind] < MAIN.SFX_PER_TARGET - 1 ?
				targSfxCounter[glassKind] + 1 : 0;
		}
	}
}
