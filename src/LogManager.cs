/*
 * Writes timestamped messages to a log file under persistentDataPath. The file is opened in Awake
 * and closed in OnDestroy.
 */
using UnityEngine;
using System;
using System.IO;

public class LogManager : Singleton<LogManager> {
	private string logLocation;
	private StreamWriter outputStream;
	private bool isAppend;

	public LogManager() {}

	protected override void Awake() {
		base.Awake();
		logLocation = Application.persistentDataPath + "/GlassSmash2.log";
		// isAppend keeps its default false, so each Awake starts the file empty.
		outputStream = new StreamWriter(logLocation, isAppend);
	}

	protected override void OnDestroy() {
		if (outputStream != null) {
			outputStream.Close();
			outputStream = null;
		}
	}

	public void Write(string msg) {
		var dt = DateTime.Now;
		// The prefix uses H:mm:ss, so a message at 9:05:03 becomes "[9:05:03] msg".
		msg = String.Format("[{0:H:mm:ss}] {1}", dt, msg);

		if (outputStream != null) {
			outputStream.WriteLine(msg);
			// Flushing after every line keeps the file complete even if the process ends abruptly.
			outputStream.Flush();
		}

		if (Singleton<GameManager>.I.IsLogToDbg()) {
			Debug.Log(msg);
		}
	}

	/// <summary>
	/// Same as Write, but the message is always echoed to Debug.Log regardless of the GameManager
	/// setting.
	/// </summary>
	public void WriteAndLog(string msg) {
		var dt = DateTime.Now;
		msg = String.Format("[{0:H:mm:ss}] {1}", dt, msg);

		if (outputStream != null) {
			outputStream.WriteLine(msg);
			outputStream.Flush();
		}

		Debug.Log(msg);
	}
}
