using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds in code the scene that the scripts expect, as Unity's scene loading would: camera,
/// board, managers, prefabs and GUI, with blank placeholder art.
/// </summary>
public static class Boot {
	/// <summary>
	/// With no load type given, Unity runs this once after the first scene has loaded.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void LoadScene() {
		var cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(0f, 0f, -5f);
		// Layer 11 is the only layer the editor drag raycast hits. At z = 2 it is 7 units from the
		// camera, inside the 10-unit ray, and lies between objects at z = 0 and the background at
		// z = 3.
		var dragPlane = Make("DragPlane", null, 11, "Untagged", new Vector3(40f, 40f, 1f));
		dragPlane.transform.position = new Vector3(0f, 0f, 2f);
		// As a trigger it does not block bodies, while raycasts still hit it under Unity's default
		// query setting.
		dragPlane.AddComponent<Collider>().isTrigger = true;
		var bkg = new GameObject("Bkg");
		bkg.transform.position = new Vector3(0f, 0f, 3f);
		bkg.AddComponent<SpriteRenderer>();

		var gm = new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("LogManager").AddComponent<LogManager>();
		new GameObject("DataManager").AddComponent<DataManager>();
		var sfxGO = new GameObject("SfxManager");
		// The AudioSource already exists when SfxManager's Awake runs inside AddComponent.
		sfxGO.AddComponent<AudioSource>();
		var sfx = sfxGO.AddComponent<SfxManager>();
		var gui = new GameObject("GUIManager").AddComponent<GUIManager>();
		var fps = new GameObject("ShowFps").AddComponent<ShowFps>();

		var clips = new List<AudioClip>();
		foreach (string n in Enum.GetNames(typeof(Sfx))) {
			clips.Add(new AudioClip { name = n });
		}
		foreach (string n in Enum.GetNames(typeof(TargetKind))) {
			for (int i = 1; i <= MAIN.SFX_PER_TARGET; i++) {
				clips.Add(new AudioClip { name = n + i });
			}
		}
		Set(sfx, "gameSfx", clips);

		gm.LevelParent = new GameObject("LevelParent");
		gm.TargetParent = new GameObject("TargetParent");
		gm.Bkg = bkg;
		MakePrefabs(gm);
		MakeGUI(gui, cam);
		Set(fps, "fpsText", AddText(null, "FpsText", ""));
	}

	/// <summary>
	/// Writes a field by name, private or public. A misspelt or renamed field makes GetField return
	/// null, and SetValue then throws.
	/// </summary>
	static void Set(object obj, string field, object value) {
		obj.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(obj, value);
	}

	static GameObject Make(string name, GameObject parent, int layer, string tag, Vector3 scale) {
		var go = new GameObject(name) { layer = layer, tag = tag };
		go.transform.localScale = scale;
		if (parent) {
			// Assigning parent keeps the world transform. The scale set above survives only
			// because every parent used here has scale 1.
			go.transform.parent = parent.transform;
		}
		return go;
	}

	static void SetMaterials(GameObject go, int count) {
		var mats = new Material[count];
		for (int i = 0; i < count; i++) {
			mats[i] = new Material();
		}
		go.AddComponent<Renderer>().materials = mats;
	}

	static void MakePrefabs(GameManager gm) {
		var root = new GameObject("Prefabs");
		// The root is inactive, so these templates never run scripts or physics. Their own active
		// flag stays on, so clones made at the scene root start active.
		root.SetActive(false);
		// Rotators must be on layer 14 and carry RotatorLabel.
		gm.RotatorPrefab = Make("Rotator", root, 14, "Untagged", new Vector3(0.5f, 0.5f, 1f));
		gm.RotatorPrefab.AddComponent<RotatorLabel>();
		gm.RotatorPrefab.AddComponent<SpriteRenderer>();
		gm.RotatorPrefab.AddComponent<Collider>().isTrigger = true;

		gm.HammerPrefab = Make("Hammer", root, 0, "ham", new Vector3(0.5f, 1f, 1f));
		gm.HammerPrefab.AddComponent<Rigidbody>();
		SetMaterials(gm.HammerPrefab, 1);
		gm.HammerPrefab.AddComponent<Collider>();
		gm.HammerPrefab.AddComponent<HammerCollChecker>();

		// brk, bll and trg are the tags the editor compares when deleting or duplicating.
		gm.BrickPrefab = Make("Brick", root, 8, "brk", new Vector3(1f, 1f, 1f));
		SetMaterials(gm.BrickPrefab, 1);
		gm.BrickPrefab.AddComponent<Collider>();

		gm.BallPrefab = Make("Ball", root, 9, "bll", new Vector3(0.5f, 0.5f, 1f));
		gm.BallPrefab.AddComponent<Rigidbody>();
		SetMaterials(gm.BallPrefab, 1);
		gm.BallPrefab.AddComponent<Collider>();
		gm.BallPrefab.AddComponent<BallCollChecker>();

		gm.TargetPrefabs = new List<GameObject>();
		gm.DebrisPrefabs = new List<GameObject>();
		// Both lists follow TargetKind name order, so a kind's position in that order indexes its
		// prefab and its debris.
		foreach (string kind in Enum.GetNames(typeof(TargetKind))) {
			var targ = Make(kind, root, 13, "trg", new Vector3(0.4f, 0.6f, 1f));
			targ.AddComponent<Rigidbody>();
			SetMaterials(targ, 2);
			targ.AddComponent<Collider>();
			targ.AddComponent<TargetCollChecker>();
			gm.TargetPrefabs.Add(targ);

			var debris = Make(kind + "Debris", root, 0, "Untagged", new Vector3(1f, 1f, 1f));
			debris.AddComponent<Rigidbody>();
			for (int i = 0; i < 3; i++) {
				var shard = Make("Shard" + i, debris, 0, "Untagged", new Vector3(0.2f, 0.2f, 1f));
				shard.transform.localPosition = new Vector3(0f, 0.2f * (i - 1), 0f);
				shard.AddComponent<Rigidbody>();
				SetMaterials(shard, 2);
			}
			gm.DebrisPrefabs.Add(debris);
		}

		gm.BrickTextures = new List<Texture>();
		gm.BkgSpriteList = new List<Sprite>();
		for (int i = 0; i < 4; i++) {
			gm.BrickTextures.Add(new Texture { name = "Brick" + i });
			gm.BkgSpriteList.Add(new Sprite { name = "Background" + i });
		}
	}

	static GameObject Widget(string name, GameObject parent) {
		return Make(name, parent, 5, "Untagged", new Vector3(1f, 1f, 1f));
	}

	static GameObject AddPanel(Dictionary<GUIPanel, GameObject> panels, GUIPanel panel, GameObject canvas) {
		var go = Widget(panel.ToString(), canvas);
		panels[panel] = go;
		return go;
	}

	static Button AddButton(GameObject parent, string name, UnityAction onClick) {
		var button = Widget(name, parent).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	static Text AddText(GameObject parent, string name, string text) {
		var t = Widget(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static GameObject AddImage(GameObject parent, string name, Sprite sprite) {
		var go = Widget(name, parent);
		go.AddComponent<Image>().sprite = sprite;
		return go;
	}

	// Panels are made in drawing order, the last on top, and handed to GUIManager in GUIPanel order.
	static void MakeGUI(GUIManager gui, Camera cam) {
		var canvas = new GameObject("Canvas");
		var panels = new Dictionary<GUIPanel, GameObject>();
		var levelImg = new Sprite { name = "LevelButton" };
		var rewardImg = new Sprite { name = "LevelButtonReward" };
		Set(gui, "cam", cam);
		Set(gui, "buttonLevelImg", levelImg);
		Set(gui, "buttonLevelRwrdImg", rewardImg);

		var play = AddPanel(panels, GUIPanel.PlayPanel, canvas);
		AddButton(play, "Menu", gui.MenuButtonClick);
		AddButton(play, "Restart", gui.RestartLevel);
		AddButton(play, "Help", () => gui.ShowTutor(true));
		var bar = Widget("ShootBar", play).AddComponent<Scrollbar>();
		var entry = new EventTrigger.Entry { eventID = EventTriggerType.EndDrag };
		entry.callback.AddListener(data => gui.EndOfDragShootbar());
		bar.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
		gui.ShootBar = bar;
		gui.ShootersText = AddText(play, "ShootersText", "");
		Set(gui, "shootbarHandleReward", AddImage(play, "RewardHandle", new Sprite { name = "RewardHandle" }));
		Set(gui, "rewardImage", AddImage(play, "RewardImage", new Sprite { name = "Reward" }).GetComponent<Image>());

		var menu = AddPanel(panels, GUIPanel.MenuPanel, canvas);
		AddButton(menu, "Play", () => gui.ShowMap(true));
		AddButton(menu, "Sound", gui.SwitchSfxButtonClick);
		AddButton(menu, "Fullscreen", gui.SwitchFullscreenButtonClick);
		AddButton(menu, "Quit", gui.MMenuCloseAppButtonClick);
		Set(gui, "appVersionText", AddText(menu, "VersionText", ""));
		Set(gui, "sfxOffSprite1", AddImage(menu, "SoundOff", new Sprite { name = "SoundOff" }));

		var mapPanel = AddPanel(panels, GUIPanel.MapPanel, canvas);
		var map = Widget("map", mapPanel);
		for (int i = 1; i <= MAIN.LEVELS_COUNT; i++) {
			// A copy per pass keeps each handler on its own number. Capturing i itself would give
			// every button LEVELS_COUNT + 1 once the loop ends.
			int level = i;
			// CheckMapButtons skips the five letters of "Level" before parsing.
			var button = AddButton(map, "Level" + i, () => gui.MMenuMapLevelButtonClick(level));
			button.gameObject.AddComponent<Image>().sprite = levelImg;
			// Number must be added before Current, because CheckMapButtons reads the first Text as
			// the number and the second as the marker.
			AddText(button.gameObject, "Number", i.ToString());
			AddText(button.gameObject, "Current", "<- current level");
		}
		Set(gui, "map", map);
		AddButton(mapPanel, "Close", gui.CloseMap);

		var pause = AddPanel(panels, GUIPanel.PausePanel, canvas);
		AddButton(pause, "Resume", gui.MenuButtonClick);
		AddButton(pause, "Map", gui.Pause_ShowMap);
		AddButton(pause, "Exit", gui.Pause_ExitButtonClick);
		AddButton(pause, "Sound", gui.SwitchSfxButtonClick);
		Set(gui, "sfxOffSprite2", AddImage(pause, "SoundOff", new Sprite { name = "SoundOff" }));
		gui.levelText = AddText(pause, "LevelText", "");

		var lose = AddPanel(panels, GUIPanel.LosePanel, canvas);
		AddButton(lose, "Restart", gui.Pause_RestartLevel);
		AddButton(lose, "Exit", gui.Pause_ExitButtonClick);

		var tutor = AddPanel(panels, GUIPanel.TutorPanel, canvas);
		AddText(tutor, "TutorText", "Spin the hammer with the bar or Left/Right, shoot with Space/Up, switch rotators with Ctrl.");
		AddButton(tutor, "Close", gui.CloseTutor);

		var editor = AddPanel(panels, GUIPanel.EditorPanel, canvas);
		foreach (var m in typeof(GUIManager).GetMethods()) {
			// Each public parameterless method named Editor_ gets a button. Substring(7) drops
			// that prefix, so Editor_AddBrick becomes AddBrick.
			if (m.Name.StartsWith("Editor_") && m.GetParameters().Length == 0) {
				var handler = m;
				AddButton(editor, m.Name.Substring(7), () => handler.Invoke(gui, null));
			}
		}
		Set(gui, "targKind", Widget("TargKind", editor).AddComponent<Dropdown>());
		Set(gui, "targFoul", Widget("TargFoul", editor).AddComponent<Toggle>());
		gui.IgnoreTarg = Widget("IgnoreTarg", editor).AddComponent<Toggle>();
		gui.IgnoreBall = Widget("IgnoreBall", editor).AddComponent<Toggle>();
		Set(gui, "brickValText", AddText(editor, "BrickVal", ""));
		Set(gui, "bkgValText", AddText(editor, "BkgVal", ""));
		Set(gui, "dbgText", AddText(canvas, "DbgText", ""));

		var list = new List<GameObject>();
		// GetValues returns values in ascending order, so the list index equals (int)panel only
		// while the enum runs 0, 1, 2 without gaps. A value with no panel made above throws
		// KeyNotFoundException.
		foreach (GUIPanel p in Enum.GetValues(typeof(GUIPanel))) {
			list.Add(panels[p]);
			panels[p].SetActive(p == GUIPanel.MenuPanel);
		}
		Set(gui, "gamePanels", list);
	}
}
