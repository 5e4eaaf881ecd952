using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;
	private static object lck = new object(); // thread lock object
	/// <summary>
	/// Static fields are per closed generic type, so each T has its own instance and shutdown flag.
	/// </summary>
	private static bool shuttingDown = false;

	public static T I {
		get {
			if (shuttingDown) {
				Debug.LogWarning("Singleton instance '" + typeof(T)
				                 + "' already destroyed. Returning null.");
				return null;
			}

			lock (lck) {
				if (instance == null) {
					instance = (T) FindObjectOfType(typeof(T));

					if (instance == null) {

						var singletonObject = new GameObject();
						instance = singletonObject.AddComponent<T>();
						singletonObject.name =
                            typeof(T).ToString() + "_Singleton";

						// The created object survives scene loads, like one found in the scene
						// that runs Awake.
						DontDestroyOnLoad(singletonObject);
					}
				}

				return instance;
			}
		}
	}

	protected virtual void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	protected virtual void OnDestroy() {
		shuttingDown = true;
	}

	protected virtual void OnApplicationQuit() {
		shuttingDown = true;
	}
}
