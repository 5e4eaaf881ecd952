/*
 * Drives the game's panels and its keyboard and mouse input, and in dev mode a built-in level
 * editor. Update reads input each frame and branches on the GameManager state. In menu, play and
 * pause, Return, Escape and clicks go to the button handlers, which play a click sound, show or
 * hide panels through gamePanels, and pass game actions to GameManager. In dev mode during play it
 * also steps levels, saves level data and lets the editor pick, drag, rotate, scale, nudge,
 * duplicate and delete level objects. The picked object lives in editor_MovedGO, set by raycasts
 * and used by the keyboard edits. Entering editor mode freezes time and detaches the hammer's
 * hinge, and leaving it restores both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Xml.Serialization;
using System;

/// <summary>
/// Derives from Singleton&lt;GUIManager&gt;. The serialized fields are wired in the scene, and
/// gamePanels must follow the GUIPanel enum's order because GetPanel indexes it by the enum's
/// integer value.
/// </summary>
public class GUIManager : Singleton<GUIManager> {
	[SerializeField] private Camera cam;
	[SerializeField] private List<GameObject> gamePanels = new List<GameObject>();
	[SerializeField] private GameObject map;
	[SerializeField] private Sprite buttonLevelImg;
	[SerializeField] private Sprite buttonLevelRwrdImg;
	[SerializeField] private GameObject shootbarHandleReward;
	[SerializeField] private GameObject sfxOffSprite1;
	[SerializeField] private GameObject sfxOffSprite2;
	[SerializeField] private Text appVersionText;
	[SerializeField] private Text brickValText;
	[SerializeField] private Text bkgValText;
    [SerializeField] public Text levelText;
    [SerializeField] private Text dbgText;
	[SerializeField] private Dropdown targKind;
	[SerializeField] private Toggle targFoul;
	[SerializeField] private Image rewardImage;
	/// <summary>
	/// Colour of ShootersText taken in Start, before any fade, so SetRewardMark(true) can restore
	/// it after FadeReward has lowered its alpha.
	/// </summary>
	private Color shooterTextColor;
	private Timer rwrdFadeTimer;
	/// <summary>
	/// Handle of the FadeReward coroutine, kept so StopRewardFade can stop it. It is null when no
	/// fade was started and after a stop.
	/// </summary>
	private Coroutine rwrdFadeCoroutine;
	/// <summary>
	/// Object hit by the editor's last pick. Every editor transform action works on it, and it is
	/// cleared on left-button release or when the object is removed.
	/// </summary>
	private GameObject editor_MovedGO;
	/// <summary>
	/// Offset from the picked object's pivot to the point the ray hit, with z zeroed. It is
	/// subtracted while dragging so the grabbed point stays under the cursor.
	/// </summary>
	private Vector3 editor_MovedGOShift = Vector3.zero;
	public Scrollbar ShootBar;
	public Text ShootersText;
	public Toggle IgnoreTarg;
	public Toggle IgnoreBall;
	/// <summary>
	/// Number for the next screenshot file. F12 uses it and then increments it, giving
	/// Screenshot1.png, then Screenshot2.png, and so on.
	/// </summary>
	private int scrNo = 1;
	
	void Start() {
		// VERSION is formatted with one decimal. For example, VERSION 1.2 and BUILD 7 give the
		// label v1.2.7.
		appVersionText.text = "v" + APP.VERSION.ToString("F1") + "." + APP.BUILD.ToString();
		// The mute marks show when the saved profile has sound off, which is the same rule
		// SwitchSfxButtonClick writes.
		sfxOffSprite1.SetActive(!Singleton<DataManager>.I.PlayerProfile.Sfx);
		sfxOffSprite2.SetActive(!Singleton<DataManager>.I.PlayerProfile.Sfx);
		shooterTextColor = ShootersText.color;
		rwrdFadeTimer = new Timer();
	}
	
	/// <summary>
	/// The dev-mode block runs first, and the state block below runs in the same frame. So in play
	/// a left click reaches the editor pick when editor mode is on, and the rotator click when it
	/// is off.
	/// </summary>
	void Update() {
		if (Singleton<GameManager>.I.IsDevMode()) {
			if (Singleton<GameManager>.I.GetState() == GameState.PlayState) {
				if (Input.GetKeyDown(KeyCode.PageDown)) {
					// LEVELS_COUNT is the upper level bound for stepping forward, so PageDown does nothing
					// on the last level.
					if (Singleton<GameManager>.I.GetLevel() < MAIN.LEVELS_COUNT) {
						//---SERVICE_BEGIN---
						bool isEditorMode = Singleton<GameManager>.I.IsEditorMode;
						// Editor mode is switched off before teardown so Editor_UpdateLevelData
						// runs, the hinge comes back and time scale returns to 1. It is switched
						// on again on the new level so editing carries on there.
						if (isEditorMode) {
							Editor_SwitchEditorMode();
						}
						//---SERVICE_END---							
						Singleton<GameManager>.I.DestroyScene();
						Singleton<GameManager>.I.CreateScene(Singleton<GameManager>.I.GetLevel() + 1);
						//---SERVICE_BEGIN---
						if (isEditorMode) {
							Editor_SwitchEditorMode();
						}
						//---SERVICE_END---							
						ToDbg("Switched to level " + Singleton<GameManager>.I.GetLevel(), true);
					}
				}
				else if (Input.GetKeyDown(KeyCode.PageUp)) {
					// Level 1 is the lower bound, so PageUp does nothing on the first level.
					if (Singleton<GameManager>.I.GetLevel() > 1) {
						//---SERVICE_BEGIN---						
						bool isEditorMode = Singleton<GameManager>.I.IsEditorMode;
						if (isEditorMode) {
							Editor_SwitchEditorMode();
						}
						//---SERVICE_END---							
						Singleton<GameManager>.I.DestroyScene();
						Singleton<GameManager>.I.CreateScene(Singleton<GameManager>.I.GetLevel() - 1);
						//---SERVICE_BEGIN---							
						if (isEditorMode) {
							Editor_SwitchEditorMode();
						}
						//---SERVICE_END---							
						ToDbg("Switched to level " + Singleton<GameManager>.I.GetLevel(), true);
					}
				}
				//---SERVICE_BEGIN---
				else if (Input.GetKeyDown(KeyCode.F2)) {
					// F2 saves only while a level is loaded and editor mode is on. The level
					// number saved is the current one.
					if (Singleton<GameManager>.I.IsLevelLoaded && Singleton<GameManager>.I.IsEditorMode) {
						Singleton<DataManager>.I.SaveLevelData(Singleton<GameManager>.I.GetLevel());
						Debug.Log("Level" + Singleton<GameManager>.I.GetLevel().ToString() + " saved");
						ToDbg("Level" + Singleton<GameManager>.I.GetLevel().ToString() + " saved");
					}
				}
				else if (Input.GetKeyDown(KeyCode.F8)) {
					Editor_SwitchEditorMode();
				}
				// A left press picks whatever editor object lies under the cursor. A miss keeps
				// the previous selection.
				if (Input.GetMouseButtonDown(0)) {
					if (Singleton<GameManager>.I.IsLevelLoaded && Singleton<GameManager>.I.IsEditorMode) {
						Editor_GetObjectAt(Input.mousePosition);
					}
				}
				else if (Input.GetMouseButtonUp(0)) {
					// On release, a moved hammer writes its position through Editor_UpdateShootPos
					// with -1, and a moved layer-14 object passes its RotatorLabel index instead.
					// The selection is then dropped.
					if (Singleton<GameManager>.I.IsLevelLoaded && Singleton<GameManager>.I.IsEditorMode && editor_MovedGO) {
						if (editor_MovedGO == Singleton<GameManager>.I.HammerUnit.GO) {
							Singleton<GameManager>.I.Editor_UpdateShootPos(-1);
						}
						else if (editor_MovedGO.layer == 14) {
							int idx = editor_MovedGO.GetComponent<RotatorLabel>().Idx;
							Singleton<GameManager>.I.Editor_UpdateShootPos(idx);									
						}
						editor_MovedGO = null;
					}
				}
				// A right click picks the object under the cursor and deletes it when its tag is
				// brk, bll or trg. Any other pick simply stays selected.
				if (Input.GetMouseButtonDown(1)) {
					if (Singleton<GameManager>.I.IsLevelLoaded && Singleton<GameManager>.I.IsEditorMode) {
						Editor_GetObjectAt(Input.mousePosition);
						if (editor_MovedGO) {
							if (editor_MovedGO.tag == "brk") {
								Editor_RemoveBrick();
							}
							else if (editor_MovedGO.tag == "bll") {
								Editor_RemoveBall();
							}
							else if (editor_MovedGO.tag == "trg") {
								Editor_RemoveTarget();
							}
						}
					}
				}
				if (Singleton<GameManager>.I.IsEditorMode) {
					if (editor_MovedGO) {
						//Drag
						if (Input.GetAxis("Mouse X") < 0 || Input.GetAxis("Mouse X") > 0 || Input.GetAxis("Mouse Y") < 0 || Input.GetAxis("Mouse Y") > 0) {
							Editor_DragObjectTo(Input.mousePosition);
						}
						//Rotation
						if (Input.GetKey(KeyCode.LeftShift)) {
							if (Input.GetKey(KeyCode.E)) {
								Editor_RotateGO(-EDITOR.ROT_STEP);
							}
							else if (Input.GetKey(KeyCode.Q)) {
								Editor_RotateGO(EDITOR.ROT_STEP);
							}
						}
						else if (Input.GetKeyDown(KeyCode.E)) {
							Editor_RotateGO(-EDITOR.ROT_STEP);
						}
						else if (Input.GetKeyDown(KeyCode.Q)) {
							Editor_RotateGO(EDITOR.ROT_STEP);
						}
						//Scale X
						if (Input.GetKey(KeyCode.LeftShift)) {
							if (Input.GetKey(KeyCode.A)) {
								Editor_SetGOScale(editor_MovedGO.transform.localScale.x - EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.y, editor_MovedGO.transform.localScale.z);
							}
							else if (Input.GetKey(KeyCode.D)) {
								Editor_SetGOScale(editor_MovedGO.transform.localScale.x + EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.y, editor_MovedGO.transform.localScale.z);
							}
						}
						else if (Input.GetKeyDown(KeyCode.A)) {
							Editor_SetGOScale(editor_MovedGO.transform.localScale.x - EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.y, editor_MovedGO.transform.localScale.z);
						}
						else if (Input.GetKeyDown(KeyCode.D)) {
							Editor_SetGOScale(editor_MovedGO.transform.localScale.x + EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.y, editor_MovedGO.transform.localScale.z);
						}
						//Scale Y
						if (Input.GetKey(KeyCode.LeftShift)) {
							if (Input.GetKey(KeyCode.W)) {
								Editor_SetGOScale(editor_MovedGO.transform.localScale.x, editor_MovedGO.transform.localScale.y + EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.z);
							}
							else if (Input.GetKey(KeyCode.S)) {
								Editor_SetGOScale(editor_MovedGO.transform.localScale.x, editor_MovedGO.transform.localScale.y - EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.z);
							}
						}
						else if (Input.GetKeyDown(KeyCode.W)) {
							Editor_SetGOScale(editor_MovedGO.transform.localScale.x, editor_MovedGO.transform.localScale.y + EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.z);
						}
						else if (Input.GetKeyDown(KeyCode.S)) {
							Editor_SetGOScale(editor_MovedGO.transform.localScale.x, editor_MovedGO.transform.localScale.y - EDITOR.SCL_STEP, editor_MovedGO.transform.localScale.z);
						}
						//Position
						if (Input.GetKeyDown(KeyCode.LeftArrow)) {
							Editor_MoveObjectTo(editor_MovedGO.transform.position.x - 0.01f, editor_MovedGO.transform.position.y);								
						}
						else if (Input.GetKeyDown(KeyCode.RightArrow)) {
							Editor_MoveObjectTo(editor_MovedGO.transform.position.x + 0.01f, editor_MovedGO.transform.position.y);								
						}
						else if (Input.GetKeyDown(KeyCode.UpArrow)) {
							Editor_MoveObjectTo(editor_MovedGO.transform.position.x, editor_MovedGO.transform.position.y + 0.01f);								
						}
						else if (Input.GetKeyDown(KeyCode.DownArrow)) {
							Editor_MoveObjectTo(editor_MovedGO.transform.position.x, editor_MovedGO.transform.position.y - 0.01f);								
						}
						//Duplicate object
						if (Input.GetKeyDown(KeyCode.Space)) {
							if (editor_MovedGO.CompareTag("trg")) {
								Editor_DuplicateTarget();
							}
							else if (editor_MovedGO.CompareTag("brk")) {
								Editor_DuplicateBrick();
							}
						}
					}
					//Move level
					else if (Input.GetKey(KeyCode.LeftShift)) {
						if (Input.GetKey(KeyCode.LeftArrow)) {
							foreach (GameObject brk in Singleton<GameManager>.I.Bricks) {
								Editor_MoveObjectTo(brk, -0.01f, 0f);
							}
							foreach (GameObject bll in Singleton<GameManager>.I.Balls) {
								Editor_MoveObjectTo(bll, -0.01f, 0f);
							}
							foreach (Target trg in Singleton<GameManager>.I.Targets) {
								Editor_MoveObjectTo(trg.GO, -0.01f, 0f);
							}
						}
						else if (Input.GetKey(KeyCode.RightArrow)) {
							foreach (GameObject brk in Singleton<GameManager>.I.Bricks) {
								Editor_MoveObjectTo(brk, 0.01f, 0f);
							}
							foreach (GameObject bll in Singleton<GameManager>.I.Balls) {
								Editor_MoveObjectTo(bll, 0.01f, 0f);
							}
							foreach (Target trg in Singleton<GameManager>.I.Targets) {
								Editor_MoveObjectTo(trg.GO, 0.01f, 0f);
							}
						}
						else if (Input.GetKey(KeyCode.UpArrow)) {
							foreach (GameObject brk in Singleton<GameManager>.I.Bricks) {
								Editor_MoveObjectTo(brk, 0f, 0.01f);
							}
							foreach (GameObject bll in Singleton<GameManager>.I.Balls) {
								Editor_MoveObjectTo(bll, 0f, 0.01f);
							}
							foreach (Target trg in Singleton<GameManager>.I.Targets) {
								Editor_MoveObjectTo(trg.GO, 0f, 0.01f);
							}
						}
						else if (Input.GetKey(KeyCode.DownArrow)) {
							foreach (GameObject brk in Singleton<GameManager>.I.Bricks) {
								Editor_MoveObjectTo(brk, 0f, -0.01f);
							}
							foreach (GameObject bll in Singleton<GameManager>.I.Balls) {
								Editor_MoveObjectTo(bll, 0f, -0.01f);
							}
							foreach (Target trg in Singleton<GameManager>.I.Targets) {
								Editor_MoveObjectTo(trg.GO, 0f, -0.01f);
							}
						}
					}
				}
				else if (Input.GetKeyDown(KeyCode.KeypadPlus)) {
					cam.orthographicSize -= 0.25f;
				}
				else if (Input.GetKeyDown(KeyCode.KeypadMinus)) {
					cam.orthographicSize += 0.25f;
				}
				else if (Input.GetKey(KeyCode.Keypad8)) {
					Vector3 pos = cam.transform.position;
					pos.y += 0.05f;
					cam.transform.position = pos;
				}
				else if (Input.GetKey(KeyCode.Keypad2)) {
					Vector3 pos = cam.transform.position;
					pos.y -= 0.05f;
					cam.transform.position = pos;
				}
				else if (Input.GetKey(KeyCode.Keypad4)) {
					Vector3 pos = cam.transform.position;
					pos.x -= 0.05f;
					cam.transform.position = pos;
				}
				else if (Input.GetKey(KeyCode.Keypad6)) {
					Vector3 pos = cam.transform.position;
					pos.x += 0.05f;
					cam.transform.position = pos;
				}
				else if (Input.GetKey(KeyCode.Keypad5)) {
					// Keypad 5 puts the camera back at (0, 0, -5) with size 5.
					cam.transform.position = new Vector3(0,0,-5);
					cam.orthographicSize = 5f;
				}
				//---SERVICE_END---
			}
			//---BUILD_DEBUG---
			if (Input.GetKeyDown(KeyCode.F1)) {
				Singleton<LogManager>.I.Write("*******************{");
				Singleton<LogManager>.I.Write("Game State: " + Singleton<GameManager>.I.GetState());
				Singleton<LogManager>.I.Write("Ignore targets: " + Singleton<DataManager>.I.Level.IgnoreTargMove);
				Singleton<LogManager>.I.Write("Ignore balls: " + Singleton<DataManager>.I.Level.IgnoreBallMove);
				Singleton<LogManager>.I.Write("HAMMER.State: " + Singleton<GameManager>.I.HammerUnit.State);
				Singleton<LogManager>.I.Write("HAMMER.GetVel(): " + Singleton<GameManager>.I.HammerUnit.GetVel());
				Singleton<LogManager>.I.Write("HAMMER.GetVel().magnitude: " + Singleton<GameManager>.I.HammerUnit.GetVel().magnitude);
				Singleton<LogManager>.I.Write("HAMMER.GetAngVel(): " + Singleton<GameManager>.I.HammerUnit.GetAngVel());
				Singleton<LogManager>.I.Write("HAMMER.GetAngVel().magnitude: " + Singleton<GameManager>.I.HammerUnit.GetAngVel().magnitude);
				Singleton<LogManager>.I.Write("HAMMER.GetRotation(): " + Singleton<GameManager>.I.HammerUnit.GetRotation());
				Singleton<LogManager>.I.Write("HAMMER.IsSleeping(): " + Singleton<GameManager>.I.HammerUnit.IsSleeping());
				// Motor target velocity is logged only while the hammer still has a HingeJoint,
				// which editor mode removes.
				if (Singleton<GameManager>.I.HammerUnit.GO.GetComponent<HingeJoint>() != null) {
					Singleton<LogManager>.I.Write("Motor.targetVelocity: " + Singleton<GameManager>.I.HammerUnit.GO.GetComponent<HingeJoint>().motor.targetVelocity);
				}
				Singleton<LogManager>.I.Write("SHOOTBAR.value: " + ShootBar.value);
				Singleton<LogManager>.I.Write("HAMMERS: " + Singleton<GameManager>.I.HammersQty);
				Singleton<LogManager>.I.Write("TARGETS: " + Singleton<GameManager>.I.TargetsQty);
				Singleton<LogManager>.I.Write("GOAL: " + Singleton<GameManager>.I.Goal);
				Singleton<LogManager>.I.Write("TARGET_LIST Count: " + Singleton<GameManager>.I.Targets.Count);
				Singleton<LogManager>.I.Write("FOULS: " + Singleton<GameManager>.I.FoulsQty);
				Singleton<LogManager>.I.Write("EDITOR_MODE: " + Singleton<GameManager>.I.IsEditorMode);
				Singleton<LogManager>.I.Write("*******************}");
				ToDbg("Game data logged");
			}
			//---BUILD_DEBUG_END---

			if (Input.GetKeyDown(KeyCode.F12)) {
				// scrNo++ yields the current number before incrementing, so the first file is
				// Screenshot1.png.
				string strFileName = "Screenshot" + scrNo++ + ".png";
				Application.CaptureScreenshot(strFileName);
				Debug.Log(strFileName + " saved to the root directory");
			}
			
		}
		// In the menu, Return opens the map, or loads the profile's current level if the map is
		// already open. Escape closes the map, or quits when it is closed.
		if (Singleton<GameManager>.I.GetState() == GameState.MenuState) {
			if (Input.GetKeyDown(KeyCode.Return)) {
				if (!GetPanel(GUIPanel.MapPanel).activeInHierarchy) {
					ShowMap(true);
				}
				else {
					MMenuMapLevelButtonClick(Singleton<DataManager>.I.PlayerProfile.Level);
				}
			}
			else if (Input.GetKeyDown(KeyCode.Escape)) {
				if (GetPanel(GUIPanel.MapPanel).activeInHierarchy) {
					CloseMap();
				}
				else {
					MMenuCloseAppButtonClick();
				}
			}
		}
		else if (Singleton<GameManager>.I.GetState() == GameState.PlayState) {
			// In play, clicks on rotators switch the active one unless the editor has the mouse.
			if (Input.GetMouseButtonDown(0)) {
				if (!Singleton<GameManager>.I.IsEditorMode) {
					RotatorClick(Input.mousePosition);
				}
			}
			// Return restarts the level only when one is loaded.
			if (Input.GetKeyDown(KeyCode.Return)) {
				if (Singleton<GameManager>.I.IsLevelLoaded) {
					Debug.Log("Restarting level...");
					Singleton<LogManager>.I.Write("Restarting level...");
					RestartLevel();
				}
			}
			//---SERVICE_BEGIN---
			else if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl)) {
				// Control calls SwitchRotator with -1 instead of a clicked rotator's index.
				Singleton<GameManager>.I.SwitchRotator(-1);
			//---SERVICE_END---
			}
			else if (Input.GetKeyDown(KeyCode.Escape)) {
				MenuButtonClick();
			}
		}
		else if (Singleton<GameManager>.I.GetState() == GameState.PauseState) {
			// While paused, the open panel decides what a key does, and the first match in each
			// chain wins. For Return that is map, then lose, then tutor. For Escape it is pause,
			// then map, then lose, then tutor.
			if (Input.GetKeyDown(KeyCode.Return)) {
				if (GetPanel(GUIPanel.MapPanel).activeInHierarchy) {
					MMenuMapLevelButtonClick(Singleton<DataManager>.I.PlayerProfile.Level);
				}
				else if (GetPanel(GUIPanel.LosePanel).activeInHierarchy) {
					Pause_RestartLevel();
				}
				else if (GetPanel(GUIPanel.TutorPanel).activeInHierarchy) {
					CloseTutor();
				}
			}
			else if (Input.GetKeyDown(KeyCode.Escape)) {
				if (GetPanel(GUIPanel.PausePanel).activeInHierarchy) {
					MenuButtonClick();
				}
				else if (GetPanel(GUIPanel.MapPanel).activeInHierarchy) {
					CloseMap();
				}
				else if (GetPanel(GUIPanel.LosePanel).activeInHierarchy) {
					Pause_ExitButtonClick();
				}
				else if (GetPanel(GUIPanel.TutorPanel).activeInHierarchy) {
					CloseTutor();
				}
			}
		}
	}
	
	//Panel Methods--------------------
	public GameObject GetPanel(GUIPanel panel) {
		// Indexes gamePanels by the enum's integer value, so the scene's list order must follow
		// GUIPanel. A value past the list's end throws.
		return gamePanels[(int)panel];
	}
	
	public void ShowPanel(GUIPanel panel) {
		// Checks activeInHierarchy first, so showing an already visible panel, or hiding an
		// already hidden one, changes nothing.
		if (!gamePanels[(int)panel].activeInHierarchy) {
			gamePanels[(int)panel].SetActive(true);
		}
	}
		
	public void HidePanel(GUIPanel panel) {
		if (gamePanels[(int)panel].activeInHierarchy) {
			gamePanels[(int)panel].SetActive(false);
		}
	}
	
	//GUI_Panel_Page---MAP---
	public void ShowMap(bool playClick = true) {
		if (playClick) {
			Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		}
		// The level buttons are refreshed before the panel appears, so it opens already up to
		// date.
		CheckMapButtons();
		ShowPanel(GUIPanel.MapPanel);
	}
	
	public void CheckMapButtons() {
		// Each child of map must carry a Button. The level number is parsed from the button's name
		// after its first five characters.
		for (int i = 0; i < map.transform.childCount; i++) {			
			int levelNum = 0;
			Button goBtn = map.transform.GetChild(i).GetComponent<Button>();
			int.TryParse(goBtn.name.Substring(5), out levelNum);
			// Example: with profile Level 3 and Done false, buttons 1 to 3 are enabled and button
			// 3 gets font size 52 and its second Text. Buttons 4 and up stay disabled at size 38.
			goBtn.interactable = (levelNum <= Singleton<DataManager>.I.PlayerProfile.Level);
			if (goBtn.interactable) {
				goBtn.GetComponentsInChildren<Text>()[0].color = new Color(0.862f, 0.862f, 0.862f, 1f);
				// LevelMap is indexed from zero, so level n reads entry n-1. A positive value
				// swaps in the reward sprite.
				if (Singleton<DataManager>.I.PlayerProfile.LevelMap[levelNum - 1] > 0) {
					goBtn.GetComponentInChildren<Image>().sprite = buttonLevelRwrdImg;
				}
			}
			if (levelNum == Singleton<DataManager>.I.PlayerProfile.Level && !Singleton<DataManager>.I.PlayerProfile.Done) {
				goBtn.GetComponentsInChildren<Text>()[0].fontSize = 52;
			}
			else {
				goBtn.GetComponentsInChildren<Text>()[0].fontSize = 38;
			}
			// The button's second Text shows only on the profile's current level, whether or not
			// that level is done.
			goBtn.GetComponentsInChildren<Text>()[1].enabled = (levelNum == Singleton<DataManager>.I.PlayerProfile.Level);	
		}
	}
	
	public void CloseMap() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		HidePanel(GUIPanel.MapPanel);
		// Closing from pause either leaves a finished level for the menu, with the same teardown
		// as Pause_ExitButtonClick, or resumes play. From the menu it only hides the panel.
		if (Singleton<GameManager>.I.GetState() == GameState.PauseState) {
			if (Singleton<GameManager>.I.IsLevelDone()) { 
				Singleton<GameManager>.I.DestroyScene();
				HidePanel(GUIPanel.PausePanel);
				HidePanel(GUIPanel.LosePanel);
				HidePanel(GUIPanel.PlayPanel);
				ShowPanel(GUIPanel.MenuPanel);
				Singleton<GameManager>.I.SetState(GameState.MenuState);
			}					
			else {
				Singleton<GameManager>.I.SetState(GameState.PlayState);
			}
		}	
	}
	
	//GUI_Panel_Group---MENU---
	public void MMenuCloseAppButtonClick() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		//---SERVICE_BEGIN_#01---
		Application.Quit();
		//---SERVICE_END_#01---
	}
	
	public void SwitchFullscreenButtonClick() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		// Leaving fullscreen returns to the APP default window size. Entering it uses the last
		// entry of Screen.resolutions.
		if (Screen.fullScreen) {
			//---SERVICE_BEGIN_#02---
			Screen.SetResolution(APP.DEFAULT_WIN_WIDTH, APP.DEFAULT_WIN_HEIGHT, false);
			//---SERVICE_END_#02---
		}
		else {
			int width = Screen.resolutions[Screen.resolutions.Length - 1].width;
			int height = Screen.resolutions[Screen.resolutions.Length - 1].height;
			//---SERVICE_BEGIN_#03---
			Screen.SetResolution(width, height, true);
			//---SERVICE_END_#03---
		}							
	}
	
	public void SwitchSfxButtonClick() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		// The profile stores the inverse of mute and is saved at once, so the choice persists.
		// Both off marks follow the new mute state.
		Singleton<SfxManager>.I.SetMute(!Singleton<SfxManager>.I.IsMute());
		Singleton<DataManager>.I.PlayerProfile.Sfx = !Singleton<SfxManager>.I.IsMute();
		Singleton<DataManager>.I.SaveProfile();
		sfxOffSprite1.SetActive(Singleton<SfxManager>.I.IsMute());
		sfxOffSprite2.SetActive(Singleton<SfxManager>.I.IsMute());
	}
	
	//GUI_Panel_Page---MENU_MAP---	
	public void MMenuMapCloseButtonClick() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		// Hides the map directly, without the state changes CloseMap makes.
		if (GetPanel(GUIPanel.MapPanel).activeInHierarchy) {
			GetPanel(GUIPanel.MapPanel).SetActive(false);	
		}			
	}
	
	public void MMenuMapLevelButtonClick(int Lvl) {
		Singleton<LogManager>.I.Write("Loading level " + Lvl + "...");
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		// Any loaded scene is destroyed first, so picking a level from the map during pause
		// replaces the running one.
		if (Singleton<GameManager>.I.IsLevelLoaded) {
			Singleton<GameManager>.I.DestroyScene();
		}
		Singleton<GameManager>.I.CreateScene(Lvl);
		HidePanel(GUIPanel.MenuPanel);
		HidePanel(GUIPanel.MapPanel);
		ShowPanel(GUIPanel.PlayPanel);
	}
	
	//GUI_Panel_Group---PLAY---
	public void MenuButtonClick() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		// Toggles pause. From play it shows the pause panel and writes the level number into
		// levelText. From any other state it hides the pause panel and sets play.
		if (Singleton<GameManager>.I.GetState() == GameState.PlayState) { 
			ShowPanel(GUIPanel.PausePanel);
			Singleton<GameManager>.I.SetState(GameState.PauseState);
			levelText.text = Singleton<GameManager>.I.GetLevel().ToString();
		}
		else {
			HidePanel(GUIPanel.PausePanel);
			Singleton<GameManager>.I.SetState(GameState.PlayState);
		}
	}
	
	public void RestartLevel() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		Singleton<GameManager>.I.RestartScene();
	}
	
	//GUI_Panel_Page---TUTORIAL---
	public void ShowTutor(bool ClickSfx) {
		Singleton<LogManager>.I.Write("Show tutorial...");
		if (ClickSfx) {
			Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		}
		// The tutorial replaces the pause panel when the game is already paused, and otherwise
		// pauses the game itself. CloseTutor then always returns to play.
		if (Singleton<GameManager>.I.GetState() == GameState.PauseState) { 
			HidePanel(GUIPanel.PausePanel);
		}
		else {
			Singleton<GameManager>.I.SetState(GameState.PauseState);
		}
		ShowPanel(GUIPanel.TutorPanel);
	}
	
	public void CloseTutor() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		HidePanel(GUIPanel.TutorPanel);
		Singleton<GameManager>.I.SetState(GameState.PlayState);		
	}
	
	public void ShowLosePanel() {		
		// The counter is refreshed before the panel appears.
		UpdateShootCounter();
		ShowPanel(GUIPanel.LosePanel);
	}
	
	public void EndOfDragShootbar() {
		// Releasing the handle shoots only while the bar is interactable, so drags after
		// EnableShootBar(false) do nothing.
		if (ShootBar.interactable) {
			Singleton<GameManager>.I.ShootTheHammer();
		}
	}
	
	public void EnableShootBar(bool isOn, bool isRwrd) {
		ShootBar.interactable = isOn;
		if (isOn) {
			// Each enable puts the handle back at 0.5, the middle of a scrollbar's 0 to 1 range.
			// When isRwrd is set, rewardImage is tinted to the bar's normal or disabled colour to
			// match its state.
			ShootBar.value = 0.5f;
	        if (isRwrd) {
	            rewardImage.color = ShootBar.colors.normalColor;
	        }
		}
        else if (isRwrd) {
            rewardImage.color = ShootBar.colors.disabledColor;
        }
	}
	
    public void StopRewardFade() {
        // Stopping leaves the handle and counter at whatever alpha the fade had reached.
        // SetRewardMark(true) is what restores them.
        if (rwrdFadeCoroutine != null) {
            StopCoroutine(rwrdFadeCoroutine);
            rwrdFadeCoroutine = null;
        }
    }
	
    private IEnumerator FadeReward() {
        rwrdFadeTimer.Reset();
        // Each frame subtracts deltaTime / RWRD_FADE_TIME from both alphas, so about 1 is removed
        // over the whole fade. For example, a 2 second fade at 60 frames per second takes about
        // 0.0083 per frame for 120 frames.
        while (rwrdFadeTimer.GetSeconds() < MAIN.RWRD_FADE_TIME) {
            Color col = shootbarHandleReward.GetComponentInChildren<Image>().color;
            shootbarHandleReward.GetComponentInChildren<Image>().color = new Color(col.r, col.g, col.b, col.a - (Time.deltaTime / MAIN.RWRD_FADE_TIME));
            col = ShootersText.color;
            ShootersText.color = new Color(col.r, col.g, col.b, col.a - (Time.deltaTime / MAIN.RWRD_FADE_TIME));
            yield return null;
        }        
    }
	
    public void SetRewardMark(bool isOn) {
        if (isOn) {
            // Marking on sets the handle image to opaque white and the counter to the colour
            // cached in Start. Marking off starts the fade and keeps its handle for
            // StopRewardFade.
            shootbarHandleReward.GetComponentInChildren<Image>().color = Color.white;
            ShootersText.color = shooterTextColor;
        }
        else {
            rwrdFadeCoroutine = StartCoroutine(FadeReward());
        }
    }
		
	public void UpdateShootCounter() {
		Vector3 pos = ShootersText.transform.position;
		//---SERVICE----
		if (Singleton<GameManager>.I.HammersQty > 9) {
			pos.x = -0.01f;
		}
		else {
			pos.x = 0f;
		}
		ShootersText.transform.position = pos;
		ShootersText.text = Singleton<GameManager>.I.HammersQty.ToString();
	}
	
	//Play-page GUI
	public void RotatorClick(Vector3 MousePos) {
		// 16384 is 1 << 14, and each bit of a layer mask selects one layer.
		int lMask = 16384; //layer 14 - rotator
		RaycastHit hitInfo;
		// The ray reaches at most 10 units from the camera. The hit object must carry a
		// RotatorLabel, whose Idx goes to SwitchRotator.
		if (Physics.Raycast(cam.ScreenPointToRay(MousePos), out hitInfo, 10f, lMask)) {
			GameObject clickedGo = hitInfo.collider.gameObject;
			Singleton<GameManager>.I.SwitchRotator(clickedGo.GetComponent<RotatorLabel>().Idx);
		}
	}
	
	//LOSE_TARGET_GUI
	public void Pause_RestartLevel() {
		// RestartLevel plays the click sound itself, so none is played here.
		HidePanel(GUIPanel.LosePanel);
		RestartLevel();
	}
	
	public void Pause_ShowMap() {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		HidePanel(GUIPanel.PausePanel);
		// The map takes the pause panel's place. CloseMap later decides whether to resume or leave
		// for the menu.
		ShowPanel(GUIPanel.MapPanel);
		CheckMapButtons();
	}
	
	public void Pause_ExitButtonClick() {			
		Singleton<SfxManager>.I.PlaySfx(Sfx.Click, 1f);
		// Tears the level down and returns to the menu with every in-game panel hidden, then sets
		// MenuState.
		Singleton<GameManager>.I.DestroyScene();
		HidePanel(GUIPanel.PausePanel);
		HidePanel(GUIPanel.LosePanel);
		HidePanel(GUIPanel.PlayPanel);
		ShowPanel(GUIPanel.MenuPanel);
		Singleton<GameManager>.I.SetState(GameState.MenuState);
	}
	
	//Editor GUI
	public void Editor_SwitchEditorMode() {
        //---SERVICE-BEGIN---
		if (Singleton<GameManager>.I.IsLevelLoaded) {
			// Does nothing without a loaded level. Editor_SwitchMode flips IsEditorMode, and the
			// editor panel follows the new value.
			Singleton<GameManager>.I.Editor_SwitchMode();
			GetPanel(GUIPanel.EditorPanel).SetActive(Singleton<GameManager>.I.IsEditorMode);
			if (Singleton<GameManager>.I.IsEditorMode) {
				// Time scale 0 stops physics and time-based motion while editing. Removing the
				// hinge lets the hammer be placed freely.
				Time.timeScale = 0f;
				Singleton<GameManager>.I.HammerUnit.DestroyHingeJoint();
				// Dropdown options are the TargetKind names in declaration order, so a dropdown
				// index equals the enum value Editor_AddTarget uses for both the prefab and the
				// kind.
				String[] names = System.Enum.GetNames(typeof(TargetKind));
				targKind.AddOptions(new List<String>(names));
				brickValText.text = Singleton<GameManager>.I.BrickVal.ToString();
				bkgValText.text = Singleton<GameManager>.I.BkgVal.ToString();
				IgnoreTarg.isOn = Singleton<DataManager>.I.Level.IgnoreTargMove;
				IgnoreBall.isOn = Singleton<DataManager>.I.Level.IgnoreBallMove;
				ToDbg("EDITOR MODE is ON");
			}
			else {
				// Leaving calls Editor_UpdateLevelData, reattaches the hinge with 0 and marks the
				// hammer Ready. Clearing the options stops the next entry from adding the names
				// twice.
				Singleton<GameManager>.I.Editor_UpdateLevelData();
				Singleton<GameManager>.I.HammerUnit.AddHingeJoint(0f);
				Singleton<GameManager>.I.HammerUnit.State = HammerState.Ready;
				targKind.ClearOptions();
				Time.timeScale = 1f;
				ToDbg("EDITOR MODE is OFF");
			}
		}			
        //---SERVICE-END---
	}
	
	public void Editor_SetGOScale(float X, float Y, float Z) {
		editor_MovedGO.transform.localScale = new Vector3(X, Y, Z);
		// Scale is set to absolute values, and FixBrickTxtrSize gets the new scale after every
		// change.
		Singleton<GameManager>.I.FixBrickTxtrSize(editor_MovedGO, editor_MovedGO.transform.localScale);
		ToDbgEditorMovedGO();
	}
	
	public void Editor_RotateGO(float Angle) {
		// Turns the object by Angle degrees about its local z axis.
		editor_MovedGO.transform.Rotate(Vector3.forward, Angle);
		ToDbgEditorMovedGO();
	}
	
	public void Editor_ShooterPlus() {
		Singleton<GameManager>.I.Editor_HammerPlus();
		UpdateShootCounter();
	}
	
	public void Editor_ShooterMinus() {
		// At least one hammer always stays: at a count of 1 the button does nothing.
		if (Singleton<GameManager>.I.HammersQty > 1) {
			Singleton<GameManager>.I.Editor_HammerMinus();
			UpdateShootCounter();
		}
	}
	
	public void Editor_RotatorPlus() {
		// The new rotator and its matching ShootPos entry both start at the origin.
		Vector3 defPos = new Vector3(0f, 0f, 0f);
		Singleton<GameManager>.I.AddRotator(defPos);
		Singleton<GameManager>.I.ShootPos.Add(defPos);
	}
	
	public void Editor_RotatorMinus() {
		Singleton<GameManager>.I.RemoveRotator();
	}		
	
	public void Editor_NextBrick() {
		Singleton<GameManager>.I.SetNextBrick();
		// The label is reread from BrickVal after GameManager steps it. The background buttons
		// below do the same with BkgVal.
		brickValText.text = Singleton<GameManager>.I.BrickVal.ToString();						
	}
	
	public void Editor_PrevBrick() {
		Singleton<GameManager>.I.SetPrevBrick();
		brickValText.text = Singleton<GameManager>.I.BrickVal.ToString();						
	}
	
	public void Editor_NextBkg() {
		Singleton<GameManager>.I.SetNextBkg();
		bkgValText.text = Singleton<GameManager>.I.BkgVal.ToString();						
	}
	
	public void Editor_PrevBkg() {
		Singleton<GameManager>.I.SetPrevBkg();
		bkgValText.text = Singleton<GameManager>.I.BkgVal.ToString();						
	}
			
	public void Editor_GetObjectAt(Vector3 MousePos) {
		// 25344 is 256 + 512 + 8192 + 16384, one bit for each listed layer. A miss leaves
		// editor_MovedGO as it was.
		int lMask = 25344; //layers 8, 9, 13, 14
		RaycastHit hitInfo;
		if (Physics.Raycast(cam.ScreenPointToRay(MousePos), out hitInfo, 10f, lMask)) {
			editor_MovedGO = hitInfo.collider.gameObject;
			editor_MovedGOShift = hitInfo.point - editor_MovedGO.transform.position;
			editor_MovedGOShift.z = 0;
		}
	}
	
	public void Editor_DragObjectTo(Vector3 MousePos) {
		int lMask = 2048; //layer 11
		RaycastHit hitInfo;
		// The ray hits only layer 11, so the cursor is projected onto that surface rather than
		// onto the object being moved.
		if (Physics.Raycast(cam.ScreenPointToRay(MousePos), out hitInfo, 10f, lMask)) {
			// Hit coordinates are rounded to two decimals, which snaps them to a 0.01 grid before
			// the grab offset is removed. For example, a hit at (1.236, -0.504) with offset (0.1,
			// 0) places the object at (1.14, -0.50, 0).
			editor_MovedGO.transform.position = new Vector3((float)Math.Round(hitInfo.point.x, 2), (float)Math.Round(hitInfo.point.y, 2), 0f) - editor_MovedGOShift;
			if (editor_MovedGO == Singleton<GameManager>.I.HammerUnit.GO) {
				// The hammer and the current rotator move as a pair: the rotator sits at hammer +
				// Anchor, and the hammer at rotator - Anchor. Rotators other than RotatorIdx move
				// alone.
				Singleton<GameManager>.I.RotatorUnit.SetPosition(editor_MovedGO.transform.position + Singleton<GameManager>.I.HammerUnit.Anchor);
			}
			else if (editor_MovedGO == Singleton<GameManager>.I.Rotators[Singleton<GameManager>.I.RotatorIdx].GO) {
				Singleton<GameManager>.I.HammerUnit.SetPosition(editor_MovedGO.transform.position - Singleton<GameManager>.I.HammerUnit.Anchor);
			}
			ToDbgEditorMovedGO();
		}
	}
	
	public void Editor_MoveObjectTo(float X, float Y) {
		// Places the object at an absolute position with z forced to 0, and keeps the same hammer
		// and rotator pairing as dragging.
		editor_MovedGO.transform.position = new Vector3(X, Y, 0f);
		if (editor_MovedGO == Singleton<GameManager>.I.HammerUnit.GO) {
			Singleton<GameManager>.I.RotatorUnit.SetPosition(editor_MovedGO.transform.position + Singleton<GameManager>.I.HammerUnit.Anchor);
		}
		else if (editor_MovedGO == Singleton<GameManager>.I.Rotators[Singleton<GameManager>.I.RotatorIdx].GO) {
			Singleton<GameManager>.I.HammerUnit.SetPosition(editor_MovedGO.transform.position - Singleton<GameManager>.I.HammerUnit.Anchor);
		}
		ToDbgEditorMovedGO();
	}
	
	public void Editor_MoveObjectTo(GameObject go, float dX, float dY) {
		Vector3 pos = go.transform.position;
		// Shifts the object by a relative amount and resets z to 0. Unlike the absolute overload,
		// it moves no partner and updates no debug text.
		go.transform.position = new Vector3(pos.x + dX, pos.y + dY, 0f);		
	}
	
	public void Editor_RemoveBrick() {
		if (editor_MovedGO) {
			// The object leaves the list before Destroy, so the list never holds a destroyed
			// object. The selection is cleared so no later edit touches it.
			Singleton<GameManager>.I.Bricks.Remove(editor_MovedGO);
			Destroy(editor_MovedGO);
			editor_MovedGO = null;
		}
	}
	
	public void Editor_RemoveBall() {
		if (editor_MovedGO) {
			Singleton<GameManager>.I.Balls.Remove(editor_MovedGO);
			Destroy(editor_MovedGO);
			editor_MovedGO = null;
		}
	}
	
	public void Editor_RemoveTarget() {
		if (editor_MovedGO) {
			// Targets are wrapper objects. The wrapper is found from the picked GameObject,
			// removed from Targets and asked to destroy itself.
			Target trg = Singleton<GameManager>.I.FindTarget(editor_MovedGO);
			Singleton<GameManager>.I.Targets.Remove(trg);
			trg.Destroy();
			editor_MovedGO = null;
		}
	}	
	
	public void Editor_AddBrick() {
		// The new brick appears at the origin with the chosen brick texture. It is parented under
		// LevelParent and added to Bricks, so removal and level-wide moves reach it.
		GameObject brkGO = (GameObject)Instantiate(Singleton<GameManager>.I.BrickPrefab,  Vector3.zero, Quaternion.identity);
		brkGO.GetComponent<Renderer>().material.SetTexture("_MainTex", Singleton<GameManager>.I.BrickTextures[Singleton<GameManager>.I.BrickVal]);
		brkGO.transform.parent = Singleton<GameManager>.I.LevelParent.transform;
		Singleton<GameManager>.I.FixBrickTxtrSize(brkGO, brkGO.transform.localScale);
		Singleton<GameManager>.I.Bricks.Add(brkGO);						
	}
	
	public void Editor_DuplicateTarget() {
		Target targ = Singleton<GameManager>.I.FindTarget(editor_MovedGO);
		// The copy takes the source's kind, rotation and foul flag, and sits DUBLICATE_STEP
		// further along both x and y.
		Vector3 pos = targ.GetPosition();
		pos.x += EDITOR.DUBLICATE_STEP;
		pos.y += EDITOR.DUBLICATE_STEP;
		Singleton<GameManager>.I.Targets.Add(new Target(Singleton<GameManager>.I.TargetPrefabs[(int)targ.Kind], 
														pos, 
														targ.GetRotation(), 
														(int)targ.Kind,
														targ.IsFoul,
														Singleton<GameManager>.I.TargetParent
														)
											);						
	}
	
	public void Editor_DuplicateBrick() {
		Vector3 pos = editor_MovedGO.transform.position;
		pos.x += EDITOR.DUBLICATE_STEP;
		pos.y += EDITOR.DUBLICATE_STEP;
		// The copy keeps the source's rotation and scale, but takes the texture of the currently
		// chosen BrickVal rather than the source's.
		GameObject brkGO = (GameObject)Instantiate(Singleton<GameManager>.I.BrickPrefab,  pos, 
										  editor_MovedGO.transform.rotation);
		brkGO.GetComponent<Renderer>().material.SetTexture("_MainTex", Singleton<GameManager>.I.BrickTextures[Singleton<GameManager>.I.BrickVal]);
		brkGO.transform.parent = Singleton<GameManager>.I.LevelParent.transform;
		brkGO.transform.localScale = new Vector3(editor_MovedGO.transform.localScale.x, editor_MovedGO.transform.localScale.y, editor_MovedGO.transform.localScale.z);
		Singleton<GameManager>.I.FixBrickTxtrSize(brkGO, brkGO.transform.localScale);
		Singleton<GameManager>.I.Bricks.Add(brkGO);						
	}
	
	public void Editor_AddBall() {
		GameObject bllGO = (GameObject)Instantiate(Singleton<GameManager>.I.BallPrefab,  Vector3.zero, Quaternion.identity);
		bllGO.transform.parent = Singleton<GameManager>.I.LevelParent.transform;
		// The texture scale is set from the ball's x and y scale after parenting.
		bllGO.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(bllGO.transform.localScale.x, bllGO.transform.localScale.y));
		Singleton<GameManager>.I.Balls.Add(bllGO);
	}
	
	public void Editor_AddTarget() {
		// Both prefab and kind come from the dropdown index, and the foul flag comes from
		// targFoul. The target starts at the origin with no rotation.
		Singleton<GameManager>.I.Targets.Add(new Target(Singleton<GameManager>.I.TargetPrefabs[targKind.value], 
														Vector3.zero, 
														Quaternion.identity, 
														targKind.value,
														targFoul.isOn,
														Singleton<GameManager>.I.TargetParent
														)
											);		
	}
	
	//DEBUG CODE	
	public void ToDbg<T>(T val, bool toDebugLog = false) {
		// The on-screen text is written only while dbgText is active. toDebugLog also sends the
		// value to the Unity console.
		if (dbgText.IsActive()) {
			dbgText.text = val.ToString();
		}
		if (toDebugLog) {
			Debug.Log(val);
		}
	}
	
	public void ToDbgEditorMovedGO() {
		// Prints each component in fixed-point form. Rotation prints as quaternion components, not
		// angles.
		ToDbg("Pos=" + editor_MovedGO.transform.position.ToString("F") + "\nRot=" + editor_MovedGO.transform.rotation.ToString("F") + "\nScl=" + editor_MovedGO.transform.localScale.ToString("F"));
	}
}
