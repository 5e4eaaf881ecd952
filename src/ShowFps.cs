/*
 * Shows frames per second on a UI text, updated about once per second of real time.
 */
using UnityEngine;

public class ShowFps : MonoBehaviour {
	[SerializeField]
	private UnityEngine.UI.Text fpsText;
	private float updateInterval = 1f;
	private float lastInterval;
	private int frames;

	void Start() {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	void Update() {
		++frames;
		float timeNow = Time.realtimeSinceStartup;

		if (timeNow > lastInterval + updateInterval)  {
			// Averages over the whole elapsed span: 61 frames in 1.02 s gives 59.8, shown as "60".
			float fps = frames / (timeNow - lastInterval);
			fpsText.text = "FPS: " + fps.ToString("f0");
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
