/*
 * Runs one hammer-smashing physics level and the game state around it. CreateScene loads level
 * data and spawns rotators, the hammer, bricks, balls and glass targets. Update then steers the
 * hammer from the shoot bar and keys, and CheckLevel polls every MAIN.CHECKTIME seconds whether
 * everything has settled, to either reset the hammer or finish the level. Collision handlers
 * called from outside score smashes and fouls, play impact sounds and push debris, while
 * coroutines fade objects and return the rotator and bar to center. DestroyScene must run before
 * another CreateScene, because creation appends to the object lists without clearing them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Steamworks;

public class GameManager : Singleton<GameManager>
{
	/// <summary>
	/// Parent transform for the rotators, hammer, bricks and balls created here.
	/// </summary>
	public GameObject LevelParent;
	/// <summary>
	/// Parent passed to every Target created here.
	/// </summary>
	public GameObject TargetParent;

	public GameObject RotatorPrefab;
	public GameObject HammerPrefab;
	public GameObject BrickPrefab;
	public GameObject BallPrefab;
	/// <summary>
	/// TargetPrefabs is indexed by TargetData.Kind and DebrisPrefabs by (int)Target.Kind, so both
	/// need an entry for every kind used.
	/// </summary>
	public List<GameObject> TargetPrefabs;
	public List<GameObject> DebrisPrefabs;
	/// <summary>
	/// Indexed by BrickVal, which also picks the collision sound: 0 stone, 1 and 2 wood, 3 metal.
	/// </summary>
	public List<Texture> BrickTextures;

	/// <summary>
	/// Indexed by BkgVal.
	/// </summary>
	public List<Sprite> BkgSpriteList;
	public GameObject Bkg;

	[HideInInspector]
	public List<Vector3> ShootPos		= new List<Vector3>();
	[HideInInspector]
	public List<Rotator> Rotators		= new List<Rotator>();
	[HideInInspector]
	public List<GameObject> Bricks 		= new List<GameObject>();
	[HideInInspector]
	public List<GameObject> Balls 		= new List<GameObject>();
	[HideInInspector]
	public List<Target> Targets 		= new List<Target>();

	/// <summary>
	/// One-based: the profile's LevelMap is indexed with level - 1.
	/// </summary>
	private int level			= 0;
	/// <summary>
	/// Zero means the profile's current level is being played and progress advances; otherwise it
	/// holds the replayed level number.
	/// </summary>
	private int singleLevel		= 0;
	/// <summary>
	/// Zero while the level runs; CheckLevel sets 1 on a win.
	/// </summary>
	private int levelDonePhase	= 0;

	private GameState state;
	private GameState prevState;
	/// <summary>
	/// Only SetLevelLost and CreateScene change this.
	/// </summary>
	private bool isLevelLost		= false;

	/// <summary>
	/// Starts true per level and turns false for good once CheckRewardMark sees a foul or no
	/// hammers left.
	/// </summary>
	private bool rewardState		= true;
	/// <summary>
	/// Set when a shot has ended (faded out or left the zone); CheckLevel consumes it and calls
	/// ResetHammer once targets and balls have settled.
	/// </summary>
	private bool needHammerReset	= false;
	/// <summary>
	/// Sign of the last shoot-bar direction: 1 when forceCoeff &gt; 0, otherwise -1; ResetRotator
	/// reads it to pick which way to swing back.
	/// </summary>
	private int rotDir				= 1;

	/// <summary>
	/// levelTimer throttles CheckLevel; shootbarTimer times the bar's return in ResetShootbarValue.
	/// </summary>
	private Timer levelTimer;
	private Timer shootbarTimer;

    /// <summary>
    /// Last bar value applied to the hinge motor, so ProcessHammer updates the motor only when the
    /// bar moves.
    /// </summary>
    private float shootbarCurrValue = 0.5f;
    /// <summary>
    /// Bar value v maps to (v - 0.5) / 0.5, so 0.5 gives 0 and 0.75 gives 0.5.
    /// </summary>
    private float forceCoeff        = 0f;

	/// <summary>
	/// Loaded in CreateScene; the Editor_ methods write the edited scene back into it.
	/// </summary>
	private DataManager.LevelData levData;

	/// <summary>
	/// Per-shot counters, cleared in ResetHammer; ach_FlyingGlass is cleared only per level in
	/// CreateScene.
	/// </summary>
	private int ach_TargetsPerHammer	= 0;
	private int ach_FlyingGlass			= 0;
	private int ach_3WineGlass			= 0,
				ach_SuperBall			= 0,
				ach_PartySetGlasses		= 0,
				ach_WineSetGlasses		= 0;
	private bool ach_SetBottle			= false,
				 ach_HighSpeedSmash		= false;
	/// <summary>
	/// Measures time since the last shot or the last entry to PlayState, for achievement 10.
	/// </summary>
	private Timer ach_LongPlayingHammer;
	/// <summary>
	/// Indexed by achievement id 0 to 14; filled only when Steamworks initialized.
	/// </summary>
	Achv[] ach_Data						= new Achv[MAIN.ACHV_COUNT];


	/// <summary>
	/// While true, Update runs no gameplay and SwitchRotator moves the hammer directly.
	/// </summary>
	public bool IsEditorMode { get; private set; }
	public bool IsLevelLoaded { get; private set; }

	/// <summary>
	/// Decremented once per finished shot, in CheckHammer or FadeHammer.
	/// </summary>
	public int HammersQty { get; private set; }
	public int TargetsQty { get; private set; }
	public int FoulsQty { get; private set; }
	/// <summary>
	/// Number of non-foul targets; the level is won once TargetsQty reaches it.
	/// </summary>
	public int Goal { get; private set; }

	/// <summary>
	/// Index of the active rotator into both Rotators and ShootPos.
	/// </summary>
	public int RotatorIdx { get; private set; }
	public int BrickVal { get; private set; }
	public int BkgVal { get; private set; }

	public Rotator RotatorUnit { get; private set; }
	public Hammer HammerUnit { get; private set; }


	float GetAppVersion(){ return APP.VERSION; }
	float GetAppBuild(){ return APP.BUILD; }


	/// <summary>
	/// Starts in the menu with time frozen; SetState restores Time.timeScale when play begins.
	/// </summary>
	void Start()
	{
		Time.timeScale = 0f;
		IsLevelLoaded = false;
		IsEditorMode = false;
		rewardState = true;

		RotatorUnit = null;

		level = 1;
		HammersQty = 0;
		Goal = 0;
		RotatorIdx = 0;
		TargetsQty = 0;
		FoulsQty = 0;
		singleLevel = 0;

		forceCoeff = 0f;
		shootbarCurrValue = 0.5f;
		state = GameState.MenuState;

		shootbarTimer = new Timer();
		levelTimer = new Timer();
		ach_LongPlayingHammer = new Timer();

		// Logs the name, the version with one decimal place, and the build.
		Singleton<LogManager>.I.Write(APP.NAME + " v" + GetAppVersion().ToString("F1") + "." + GetAppBuild().ToString() + " started.");

		// Achievement data is set up only with Steamworks running; otherwise GetAchievement
		// returns -1 and nothing unlocks.
		if(SteamManager.Initialized)
		{
			Singleton<LogManager>.I.Write("Steamworks initialized.");
			FillAchvData();
		}
		else {
			Singleton<LogManager>.I.Write("Steamworks isn't initialized!");
		}
	}


	/// <summary>
	/// Per-frame play step: apply bar changes to the hammer, poll the level, then read keys.
	/// Holding an arrow moves the bar by deltaTime / CTRL.KBD_SPEED each frame, i.e. 1.0 over
	/// KBD_SPEED seconds.
	/// </summary>
	void Update()
	{
		if(GetState() == GameState.PlayState && !IsEditorMode)
		{	
			ProcessHammer();

			if(!IsLevelDone() && !IsLevelLost()) {
				CheckLevel();
			}

			if(HammerUnit.State == HammerState.Ready || HammerUnit.State == HammerState.Rotating)
			{	
				if(Input.GetKey(KeyCode.LeftArrow)) {
					Singleton<GUIManager>.I.ShootBar.value -= Time.deltaTime/CTRL.KBD_SPEED;
				}
				else if(Input.GetKey(KeyCode.RightArrow)) {
					Singleton<GUIManager>.I.ShootBar.value += Time.deltaTime/CTRL.KBD_SPEED;
				}

				// Called every frame the key is held, as long as the hammer is still Ready or
				// Rotating.
				if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.Space)) {
					ShootTheHammer();
				}
			}
		}
	}


	/// <summary>
	/// Time.timeScale goes to 0 on leaving PlayState, and to 1 on entering it only if the level is
	/// neither won nor lost, so resuming a finished level keeps physics frozen. Setting the current
	/// state again only logs.
	/// </summary>
	public void SetState(GameState newState)
	{
		Singleton<LogManager>.I.Write("Changing state: " + state.ToString() + " -> " + newState.ToString());

		if(newState != state)
		{	
			if(state == GameState.PlayState) {
				Time.timeScale = 0f;
			}
			else if(newState == GameState.PlayState &&
					!IsLevelDone() && !IsLevelLost())
			{
				Time.timeScale = 1f;
				ach_LongPlayingHammer.Reset();
			}

			prevState = state;
			state = newState;
		}
		Singleton<LogManager>.I.Write("Current state: " + state.ToString());
	}

	public GameState GetState() {return state;}

	/// <summary>
	/// Goes through SetState, so the timeScale rules apply on the way back.
	/// </summary>
	public void SetPrevState() {SetState(prevState);}
	public GameState GetPrevState() {return prevState;}


	public void SetLevel(int lvl) {level = lvl;}
	public int GetLevel() {return level;}

	public bool IsSingleMode() {return (singleLevel > 0);}


	public int GetSingleLevel() {return singleLevel;}

	public void SetSingleLevel(int lvl) {singleLevel = lvl;}

	/// <summary>
	/// Plays the win sound for any value passed, including 0.
	/// </summary>
	public void SetLevelDonePhase(int phs) {
		Singleton<SfxManager>.I.PlaySfx(Sfx.Win);
		levelDonePhase = phs;
	}

	public int GetLevelDonePhase() {return levelDonePhase;}

	public bool IsLevelDone() {return (levelDonePhase > 0);}


	public void SetLevelLost(bool lost)
	{
		isLevelLost = lost;
		if(lost) 
		{	
			Singleton<SfxManager>.I.PlaySfx(Sfx.Click);
			Singleton<GUIManager>.I.ShowLosePanel();
		}
	}

	public bool IsLevelLost() {return isLevelLost;}


	/// <summary>
	/// Returns true when the hammer does not hold up the level check: Ready or Rotating, or Stopped
	/// with a reset pending. A shot is never ready in the same pass it ends; a sleeping hammer
	/// starts FadeHammer (which decrements later), while one past OUT_ZONE from the origin is
	/// counted and flagged at once. A Stopped hammer still fading returns false.
	/// </summary>
	public bool CheckHammer()
	{
		bool ready = true;

		if(HammerUnit.State == HammerState.Shooting)
		{
			ready = false;

			// Gives a fresh shot HAMM_NOCHKTIME seconds before sleep or distance is tested.
			if(HammerUnit.GetTimerValue() > MAIN.HAMM_NOCHKTIME)
			{
				if(HammerUnit.IsSleeping())
				{
					HammerUnit.State = HammerState.Stopped;
					StartCoroutine(FadeHammer());
				}
				else if(HammerUnit.GetPosition().magnitude > MAIN.OUT_ZONE)
				{
					HammersQty--;

					HammerUnit.State = HammerState.Stopped;
					needHammerReset = true;
				}
			}
		}
		else if(HammerUnit.State == HammerState.Stopped && !needHammerReset) {
			ready = false;
		}

		return ready;
	}

	/// <summary>
	/// Returns false while any unbroken, awake target is still within OUT_ZONE. Awake targets
	/// beyond it are smashed and counted as hits or fouls, as if broken by impact. Sleeping or
	/// broken targets never block.
	/// </summary>
	public bool CheckTargets()
	{
		bool onBoard = true;

		foreach(Target targ in Targets) 
		{
			if(!targ.IsBroken && !targ.IsSleeping())
			{
				if(targ.GetPosition().magnitude > MAIN.OUT_ZONE)
				{
					// The fifth out-of-zone smash in one level unlocks achievement 8.
					if(GetAchievement(8) == 0) {
						ach_FlyingGlass++;
						if(ach_FlyingGlass > 4) {
							SetAchievement(8);
						}
					}

					targ.Smash(DebrisPrefabs[(int)targ.Kind]);
					StartCoroutine(ProcessSmashedTarget(targ));
					Singleton<SfxManager>.I.PlayGlassSfx((int)targ.Kind, 0.25f);

					if(targ.IsFoul) {
						FoulsQty++;
						CheckRewardMark();
					}
					else {
						TargetsQty++;
					}
				}
				else {
					onBoard = false;
				}
			}
		}

		return onBoard;
	}

	/// <summary>
	/// Returns false as soon as one ball inside OUT_ZONE is awake; balls outside the zone are
	/// ignored, and an empty list gives true.
	/// </summary>
	public bool CheckBalls()
	{
		bool onBoard = true;

		foreach(GameObject ball in Balls) 
		{
			if(ball.transform.position.magnitude < MAIN.OUT_ZONE && 
			   !ball.GetComponent<Rigidbody>().IsSleeping()) 
			{	
				onBoard = false;
				break;
			}
		}

		return onBoard;
	}
	
	/// <summary>
	/// One-way switch. For example, with 2 hammers the mark goes when the second shot's reset runs
	/// with HammersQty at 0.
	/// </summary>
	public void CheckRewardMark()
	{
		if(rewardState) {
			if(HammersQty < 1 || FoulsQty > 0) {
				Singleton<GUIManager>.I.SetRewardMark(false);
				rewardState = false;
			}
		}
	}

	/// <summary>
	/// Runs at most once per MAIN.CHECKTIME seconds. All three checks run on each pass even when
	/// one fails, so out-of-zone targets are smashed while the hammer still moves. Returns true
	/// only on the pass that wins the level; losing is not decided here.
	/// </summary>
	public bool CheckLevel()
	{
		if(levelTimer.GetSeconds() > MAIN.CHECKTIME)
		{
			bool hammerOnBoard = CheckHammer();
			bool targOnBoard = CheckTargets();
			bool ballOnBoard = CheckBalls();

			if(hammerOnBoard && targOnBoard && ballOnBoard && !IsLevelDone() && TargetsQty >= Goal) 
			{
				// Only a clean win (no fouls, hammer count not negative) marks the level in
				// LevelMap.
				if(HammersQty >= 0 && FoulsQty <= 0) {
					Singleton<DataManager>.I.PlayerProfile.LevelMap[GetLevel() - 1] = 1;
				}

				// Replays save LevelMap but never move the profile's current level.
				if(!IsSingleMode())
				{
					if(GetLevel() < MAIN.LEVELS_COUNT) {
						Singleton<DataManager>.I.PlayerProfile.Level = GetLevel() + 1;
					}
					else if(!Singleton<DataManager>.I.PlayerProfile.Done) {
						Singleton<DataManager>.I.PlayerProfile.Done = true;
					}
				}

				Singleton<DataManager>.I.SaveProfile();

				SetLevelDonePhase(1);
				Singleton<LogManager>.I.Write("Level " + GetLevel().ToString() + " successfully completed");
				Debug.Log("YOU WON!");

				// The win pass runs after the shot's decrement, so winning with the first of 3
				// hammers leaves 2 = 3 - 1 for achievement 3, and 0 left means the last hammer
				// won.
				if(GetAchievement(3) == 0 && 
				   HammersQty == levData.Hammers - 1) 
				{
					SetAchievement(3);
				}
				if(GetAchievement(4) == 0 && 
				   HammersQty == 0) 
				{
					SetAchievement(4);
				}
				if(GetAchievement(10) == 0 && 
				   ach_LongPlayingHammer.GetSeconds() > 10) 
				{
					SetAchievement(10);
				}

				// Entering PauseState freezes time. The last level instead tears the scene down
				// and returns to the menu.
				if(GetLevel() < MAIN.LEVELS_COUNT) 
				{
					SetState(GameState.PauseState);
					Singleton<GUIManager>.I.ShowMap(false);
				}
				else 
				{
					if(GetAchievement(13) == 0) {
						SetAchievement(13);
					}
					
					DestroyScene();
					Singleton<GUIManager>.I.HidePanel(GUIPanel.PlayPanel);
					Singleton<GUIManager>.I.ShowPanel(GUIPanel.MenuPanel);
					SetState(GameState.MenuState);
				}

				// Achievement 14 needs achievement 13 (possibly set just above) and no zero entry
				// in LevelMap.
				if(GetAchievement(13) == 1 && GetAchievement(14) == 0) 
				{
					bool b14 = true;
					for(int i = 0; i < MAIN.LEVELS_COUNT; i++) {
						if(Singleton<DataManager>.I.PlayerProfile.LevelMap[i] == 0) {
							b14 = false;
							break;
						}
					}
					if(b14) {
						SetAchievement(14);
					}
				}

				return true;
			}
			else if(hammerOnBoard)
			{
				// Not won yet: level data can tell the check to ignore still-moving targets or
				// balls before the next hammer is prepared.
				if(levData.IgnoreTargMove || targOnBoard)
				{
					if(levData.IgnoreBallMove || ballOnBoard)
					{
						if(needHammerReset && HammerUnit.State == HammerState.Stopped) 
						{
							needHammerReset = false;
							ResetHammer();
						}
					}
				}
			}

			// Reached only when the level was not won, so the next check waits another CHECKTIME.
			levelTimer.Reset();
		}
		
		return false;
	}

	/// <summary>
	/// Builds a level from DataManager data. Must follow DestroyScene, or objects accumulate.
	/// Playing any level other than the profile's current one is a replay.
	/// </summary>
	public void CreateScene(int lvl)
	{
		Singleton<LogManager>.I.Write("Creating scene of level " + lvl + "...");
		Debug.Log("Level " + lvl);

		level = lvl;
		if(level == Singleton<DataManager>.I.PlayerProfile.Level) {
			SetSingleLevel(0);
		}
		else {
			SetSingleLevel(level);
		}

		levData = Singleton<DataManager>.I.LoadLevel(level);

		//Hammers
		Goal = 0;
		foreach(DataManager.TargetData targetData in levData.TargetList) {
			if(!targetData.Foul) {
				Goal++;
			}
		}
		RotatorIdx = 0;
		HammersQty = levData.Hammers;
		TargetsQty = 0;
		FoulsQty = 0;

		//Game logic
		needHammerReset = false;
		// Cleared before the SetState call below, which sets timeScale to 1 only when the level is
		// neither done nor lost.
		isLevelLost = false;
		rewardState = true;
		levelDonePhase = 0;
		forceCoeff = 0f;
		shootbarCurrValue = 0.5f;
		Singleton<GUIManager>.I.ShootBar.value = 0.5f;

		//Level
		BrickVal = levData.BrickVal;

		//Achv
		ach_TargetsPerHammer = 0;
		ach_FlyingGlass = 0;
		ach_3WineGlass = 0;
		ach_SuperBall = 0;
		ach_WineSetGlasses = 0;
		ach_PartySetGlasses = 0;
		ach_SetBottle = false;
		ach_HighSpeedSmash = false;


		//Level Elements:
		SetBkgSprite(levData.BkgVal);
		// CreateBricks runs after BrickVal is set from level data, since it picks the texture from
		// it.
		CreateHammer();
		CreateBricks();
		CreateBalls();
		CreateTargets();

		//GUI
		Singleton<GUIManager>.I.UpdateShootCounter();
		Singleton<GUIManager>.I.SetRewardMark(true);
		Singleton<GUIManager>.I.EnableShootBar(true, rewardState);

		IsLevelLoaded = true;

		// Switches to PlayState and unfreezes time.
		SetState(GameState.PlayState);


		// The tutorial on level 1 shows once; the flag is saved immediately.
		if(level == 1 && Singleton<DataManager>.I.PlayerProfile.Tutor) {
			Singleton<DataManager>.I.PlayerProfile.Tutor = false;
			Singleton<DataManager>.I.SaveProfile();
			Singleton<GUIManager>.I.ShowTutor(false);
		}
	}

	/// <summary>
	/// StopAllCoroutines ends every coroutine on this component, including the fades, returns and
	/// any unfinished achievement load, before the objects they touch are destroyed.
	/// </summary>
	public void DestroyScene()
	{
		Singleton<LogManager>.I.Write("Destroying scene...");

		Singleton<GUIManager>.I.StopRewardFade();
		StopAllCoroutines();
		DestroyHammer();
		DestroyTargets();
		DestroyBalls();
		DestroyBricks();

		IsLevelLoaded = false;
	}

	public void RestartScene() 
	{	
		DestroyScene();
		CreateScene(level);
	}


	/// <summary>
	/// idx must be a valid index into BkgSpriteList.
	/// </summary>
	public void SetBkgSprite(int idx)
	{
		Bkg.GetComponent<SpriteRenderer>().sprite = BkgSpriteList[idx];
		BkgVal = idx;
	}

	public void SetNextBkg()
	{
		// Clamped stepping; nothing happens at either end of the list.
		if(BkgVal < BkgSpriteList.Count - 1) 
		{	
			BkgVal++;
			SetBkgSprite(BkgVal);
		}
	}

	public void SetPrevBkg()
	{
		if(BkgVal > 0) 
		{	
			BkgVal--;
			SetBkgSprite(BkgVal);
		}
	}


	/// <summary>
	/// One rotator per shoot position; the first becomes active and opaque, and the hammer starts
	/// at ShootPos[0]. The level needs at least one shoot position.
	/// </summary>
	public void CreateHammer()
	{
		foreach(Vector3 pos in levData.ShootPosList) 
		{
			AddRotator(pos);
			ShootPos.Add(pos);
		}

		RotatorUnit = Rotators[0];
		RotatorUnit.SetAlpha(1f);

        HammerUnit = new Hammer(HammerPrefab, ShootPos[0], LevelParent);
	}


	public Rotator AddRotator(Vector3 rotPos) 
	{
		Rotator newRot = new Rotator(RotatorPrefab, rotPos, LevelParent);
		// Label set to the count before adding, so it equals the rotator's list index.
		newRot.GO.GetComponent<RotatorLabel>().Idx = Rotators.Count;
		
		Rotators.Add(newRot);

		return newRot;
	}

	/// <summary>
	/// Removes the active rotator but always keeps at least one. Later labels shift down to match
	/// the list: removing index 1 of 0..2 relabels 2 as 1. Rotator 0 becomes active, and the hammer
	/// keeps its offset from the shoot position.
	/// </summary>
	public void RemoveRotator()
	{
		if(ShootPos.Count > 1) {
			Vector3 hamRotDiff = ShootPos[RotatorIdx] - HammerUnit.GetPosition();

			ShootPos.Remove(ShootPos[RotatorIdx]);

			for(int i = 0; i < Rotators.Count; i++) {
				if(i > RotatorIdx) {
					int idx = Rotators[i].GO.GetComponent<RotatorLabel>().Idx;
					Rotators[i].GO.GetComponent<RotatorLabel>().Idx = idx - 1;
				}
			}
			RotatorUnit.Destroy();
			Rotators.Remove(RotatorUnit);

			RotatorIdx = 0;
			RotatorUnit = Rotators[RotatorIdx];

			RotatorUnit.SetRotation(Quaternion.identity);
			RotatorUnit.SetAlpha(1f);

			HammerUnit.SetNewShootPos(ShootPos[RotatorIdx], hamRotDiff, 0f);
		}
	}


	/// <summary>
	/// Works only while the hammer is Ready or Rotating and there are several positions. Without
	/// idx it cycles, so with 3 positions index 2 goes to 0. The new rotator takes the old one's
	/// rotation; the old one resets and goes half transparent. In play the hammer keeps its motor
	/// speed and offset; in the editor it is moved directly.
	/// </summary>
	public void SwitchRotator(int idx = -1)
	{
		if(HammerUnit.State == HammerState.Ready || HammerUnit.State == HammerState.Rotating) 
		{
			if(ShootPos.Count > 1) 
			{
                Vector3 hamRotDiff = ShootPos[RotatorIdx] - HammerUnit.GetPosition();

				if(idx < 0) 
				{
					if(RotatorIdx >= ShootPos.Count - 1) {
						RotatorIdx = 0;
					}
					else RotatorIdx++;
				}
				else {
					RotatorIdx = idx;
				}

                Quaternion prevRot = RotatorUnit.GetRotation();

                RotatorUnit.SetRotation(Quaternion.identity);
				RotatorUnit.SetAlpha(0.5f);

				RotatorUnit = Rotators[RotatorIdx];
                RotatorUnit.SetRotation(prevRot);

				RotatorUnit.SetAlpha(1f);

				if(!IsEditorMode) {
					HammerUnit.SetNewShootPos(ShootPos[RotatorIdx], hamRotDiff, HammerUnit.GO.GetComponent<HingeJoint>().motor.targetVelocity);
				}
				else {
					HammerUnit.SetPosition(ShootPos[RotatorIdx] - hamRotDiff);
					HammerUnit.SetInitPos(ShootPos[RotatorIdx]);
				}
				
				Singleton<SfxManager>.I.PlaySfx(Sfx.SwitchRotator);
			}
		}
	}


	/// <summary>
	/// A bar within 0.01 of either end at firing sets the flag that lets the next smash in this
	/// shot unlock achievement 7. The rotator and bar then start returning to center.
	/// </summary>
	public void ShootTheHammer()
	{
		if(GetAchievement(7) == 0) 
		{
			if(Singleton<GUIManager>.I.ShootBar.value < 0.01f ||
			   Singleton<GUIManager>.I.ShootBar.value > 0.99f) 
			{
				ach_HighSpeedSmash = true;
			}
		}

		if(GetAchievement(10) == 0) {
			ach_LongPlayingHammer.Reset();
		}

		HammerUnit.Shoot();

		Singleton<GUIManager>.I.EnableShootBar(false, rewardState);

		StartCoroutine(ResetRotator());
		StartCoroutine(ResetShootbarValue());
	}

	/// <summary>
	/// Momentum |v·m| must exceed 1 for any sound. Volume rises in tiers: 4 gives 0.251, and 10 or
	/// more gives 1. Balls always sound stone; bricks follow BrickVal, and values above 3 are
	/// silent.
	/// </summary>
	public void ProcessHammerCollision(Collision col) 
	{
		if(col.gameObject.CompareTag("brk") || 
		   col.gameObject.CompareTag("bll")) 
		{
			Rigidbody hamRB = HammerUnit.GO.GetComponent<Rigidbody>();
			float magn = (hamRB.velocity * hamRB.mass).magnitude;

			if(magn > 1)
			{
				float vol = 1;

				if(magn < 1) {
					vol = 0.052f;
				}
				else if(magn < 3) {
					vol = 0.11f;
				}
				else if(magn < 6) {
					vol = 0.251f;
				}
				else if(magn < 10) {
					vol = 0.51f;
				}

				if(col.gameObject.CompareTag("bll") || BrickVal == 0) {
					Singleton<SfxManager>.I.PlaySfx(Sfx.BrickStone, vol);
				}
				else if(BrickVal == 1 || BrickVal == 2) {
					Singleton<SfxManager>.I.PlaySfx(Sfx.BrickWood, vol);
				}
				else if(BrickVal == 3) {
					Singleton<SfxManager>.I.PlaySfx(Sfx.BrickMetal, vol);
				}
			}
		}
	}

	/// <summary>
	/// Prepares the next shot once CheckLevel finds the old one settled: counter UI, reward mark,
	/// hammer, bar and rotator are reset. Then the per-shot achievements are judged and their
	/// counters cleared.
	/// </summary>
	public void ResetHammer()
	{
		StopCoroutine("FadeHammer");
		StopCoroutine("ResetRotator");
		StopCoroutine("ResetShootbarValue");

		if(HammersQty > 0) {
			Singleton<GUIManager>.I.UpdateShootCounter();
		}

		CheckRewardMark();

		HammerUnit.Reset();

		forceCoeff = 0f;
		shootbarCurrValue = 0.5f;

		RotatorUnit.SetRotation(Quaternion.identity);

		Singleton<GUIManager>.I.EnableShootBar(true, rewardState);


		// Targets hit by this shot: 5–9 unlocks id 0, 10–14 id 1, 15 or more id 2; for example, 12
		// unlocks id 1.
		if(GetAchievement(0) == 0 &&
		   ach_TargetsPerHammer > 4 &&
		   ach_TargetsPerHammer < 10) 
		{
			SetAchievement(0);
		}
		if(GetAchievement(1) == 0 &&
		   ach_TargetsPerHammer > 9 &&
		   ach_TargetsPerHammer < 15) 
		{
			SetAchievement(1);
		}
		if(GetAchievement(2) == 0 &&
		   ach_TargetsPerHammer > 14) 
		{
			SetAchievement(2);
		}

		if(GetAchievement(10) == 0 &&
		   ach_LongPlayingHammer.GetSeconds() > 10) 
		{
			SetAchievement(10);
		}

		ach_TargetsPerHammer	= 0;
		ach_3WineGlass 			= 0;
		ach_SuperBall			= 0;
		ach_PartySetGlasses		= 0;
		ach_WineSetGlasses		= 0;
		ach_SetBottle			= false;
		ach_HighSpeedSmash		= false;
	}

	/// <summary>
	/// The rotator mirrors the hammer's swing. A bar change sets the hinge motor speed to
	/// CTRL.MAX_ANGLE_SPEED * forceCoeff; JointMotor is a struct, so it is copied, changed and
	/// assigned back. A nonzero coefficient switches Ready to Rotating; nothing here switches it
	/// back.
	/// </summary>
	public void ProcessHammer()
	{
		if(HammerUnit.State == HammerState.Ready || HammerUnit.State == HammerState.Rotating)
		{	
			if(HammerUnit.GetRotation() != Quaternion.identity) {
				RotatorUnit.UpdateRotation(HammerUnit.GetRotation()); 
			}

			if(Singleton<GUIManager>.I.ShootBar.value != shootbarCurrValue) 
			{
				forceCoeff = (Singleton<GUIManager>.I.ShootBar.value - 0.5f)/0.5f;

				JointMotor motor = HammerUnit.GO.GetComponent<HingeJoint>().motor;
				motor.targetVelocity = CTRL.MAX_ANGLE_SPEED * forceCoeff;
				HammerUnit.GO.GetComponent<HingeJoint>().motor = motor;

				shootbarCurrValue = Singleton<GUIManager>.I.ShootBar.value;
				rotDir = (forceCoeff > 0) ? 1 : -1;
			}

			if(HammerUnit.State != HammerState.Rotating && forceCoeff != 0f) {
				HammerUnit.State = HammerState.Rotating;
			}
		}
	}


	/// <summary>
	/// Lowers alpha by deltaTime / HAMM_FADE_TIME each frame, so a full alpha of 1 reaches 0 over
	/// HAMM_FADE_TIME. Only then is the hammer moved off the board, counted as used and flagged for
	/// reset.
	/// </summary>
	IEnumerator FadeHammer()
	{
		HammerUnit.ResetTimer();

		while(HammerUnit.GetTimerValue() < MAIN.HAMM_FADE_TIME)
		{
			Color col = HammerUnit.GO.GetComponent<Renderer>().material.color;
			HammerUnit.GO.GetComponent<Renderer>().material.color =
				new Color(col.r, col.g, col.b, col.a - Time.deltaTime/MAIN.HAMM_FADE_TIME);

			yield return null;
		}

		RemoveHammerFromGameBoard();
		HammersQty--;
		needHammerReset = true;
	}

	/// <summary>
	/// Parks the hammer at a fixed point below the board instead of destroying it, so ResetHammer
	/// can reuse it.
	/// </summary>
	public void RemoveHammerFromGameBoard()
	{
		HammerUnit.SetRotation(Quaternion.identity);
		HammerUnit.SetPosition(new Vector3(0f, -43.223f, 0f));
	}

	/// <summary>
	/// Destroys the hammer and every rotator and empties both parallel lists.
	/// </summary>
	public void DestroyHammer()
	{
		HammerUnit.Destroy();
		RotatorUnit = null;
		foreach(Rotator rot in Rotators) {
			rot.Destroy();
		}
		Rotators.Clear();
		ShootPos.Clear();
	}


	/// <summary>
	/// Bricks get the current BrickVal texture, tiled to their scale so it is not stretched.
	/// </summary>
	public void CreateBricks()
	{	
		foreach(DataManager.BrickData bl in levData.BrickList) 
		{
			GameObject newBrick = Instantiate(BrickPrefab, bl.Pos, bl.Rot) as GameObject;
			
			newBrick.GetComponent<Renderer>().material.SetTexture("_MainTex", BrickTextures[BrickVal]);
			FixBrickTxtrSize(newBrick, bl.Scl);
			
			// The parent is assigned first, so the level's scale becomes relative to LevelParent.
			newBrick.transform.parent = LevelParent.transform;
			newBrick.transform.localScale = bl.Scl;
			
			Bricks.Add(newBrick);
		}
	}
	
	public void SetBrickSprite(int idx)
	{
		foreach(GameObject brk in Bricks) {
			brk.GetComponent<Renderer>().material.SetTexture("_MainTex", BrickTextures[idx]);
			BrickVal = idx;
		}
	}

	/// <summary>
	/// Texture 0 tiles at 0.85 of the scale, so a brick of scale (4, 1) gets (3.4, 0.85); the
	/// others use the scale as is.
	/// </summary>
	public void FixBrickTxtrSize(GameObject go, Vector3 Scl)
	{
		if(BrickVal == 0) {
			go.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(Scl.x * 0.85f, Scl.y * 0.85f));
		}
		else {
			go.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(Scl.x, Scl.y));
		}
	}

	public void SetNextBrick()
	{
		if(BrickVal < BrickTextures.Count - 1) 
		{	
			BrickVal++;
			SetBrickSprite(BrickVal);
		}
	}
	
	public void SetPrevBrick()
	{
		if(BrickVal > 0) 
		{	
			BrickVal--;
			SetBrickSprite(BrickVal);
		}
	}

	public void DestroyBricks()
	{
		foreach(GameObject brk in Bricks) {
			Destroy(brk);
		}
		Bricks.Clear();
	}


	/// <summary>
	/// The sleep threshold depends on IgnoreBallMove, which also decides whether CheckLevel waits
	/// for balls.
	/// </summary>
	public void CreateBalls()
	{
		foreach(DataManager.BallData bll in levData.BallList) 
		{
			GameObject newBall = Instantiate(BallPrefab, bll.Pos, Quaternion.identity) as GameObject;

			newBall.transform.parent = LevelParent.transform;
			newBall.transform.localScale = bll.Scl;

			if(levData.IgnoreBallMove) {
				newBall.GetComponent<Rigidbody>().sleepThreshold = MAIN.BALL_SLEEP_THOLD_IGNR;
			}
			else {
				newBall.GetComponent<Rigidbody>().sleepThreshold = MAIN.BALL_SLEEP_THOLD;
			}
			newBall.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(bll.Scl.x, bll.Scl.y));

			Balls.Add(newBall);
		}
	}


	public void DestroyBalls()
	{
		foreach(GameObject bll in Balls) {
			Destroy(bll);
		}
		Balls.Clear();
	}

	/// <summary>
	/// Same volume tiers as the hammer's, with magn supplied by the caller; hammer or ball contacts
	/// sound stone, and brick contacts follow BrickVal.
	/// </summary>
	public void ProcessBallCollision(Collision col, float magn)
	{
		if(col.gameObject.CompareTag("ham") || 
		   col.gameObject.CompareTag("bll") || 
		   col.gameObject.CompareTag("brk"))  
		{
			if(magn > 1)
			{
				float vol = 1;

				if(magn < 1) {
					vol = 0.05f;
				}
				else if(magn < 3) {
					vol = 0.1f;
				}
				else if(magn < 6) {
					vol = 0.25f;
				}
				else if(magn < 10) {
					vol = 0.5f;
				}

				if(col.gameObject.CompareTag("ham") || 
				   col.gameObject.CompareTag("bll") || 
				   BrickVal == 0) 
				{
					Singleton<SfxManager>.I.PlaySfx(Sfx.BrickStone, vol);
				}
				else if(BrickVal == 1 || BrickVal == 2) {
					Singleton<SfxManager>.I.PlaySfx(Sfx.BrickWood, vol);
				}
				else if(BrickVal == 3) {
					Singleton<SfxManager>.I.PlaySfx(Sfx.BrickMetal, vol);
				}
			}
		}
	}


	public void CreateTargets()
	{
		foreach(DataManager.TargetData targetData in levData.TargetList) 
		{
			Targets.Add(new Target(TargetPrefabs[targetData.Kind], targetData.Pos, targetData.Rot, targetData.Kind, targetData.Foul, TargetParent));
		}
	}


	/// <summary>
	/// Takes the first child's two material alphas as the full amount and lowers every child's two
	/// materials by that amount times deltaTime / DEBR_FADE_TIME each frame. They reach zero when
	/// the target's destruction time passes DEBR_FADE_TIME, after which the target is destroyed and
	/// removed from Targets. Each child needs a Renderer with at least two materials.
	/// </summary>
	IEnumerator ProcessSmashedTarget(Target targ)
	{
		float alfa0 = targ.GO.transform.GetChild(0).GetComponent<Renderer>().materials[0].color.a;
		float alfa1 = targ.GO.transform.GetChild(0).GetComponent<Renderer>().materials[1].color.a;
		
		while(targ.GetDestrTime() < MAIN.DEBR_FADE_TIME)
		{
			for(int i = 0; i < targ.GO.transform.childCount; i++)
			{
				Color col = targ.GO.transform.GetChild(i).GetComponent<Renderer>().materials[0].color;
				col.a = col.a - alfa0 * Time.deltaTime/MAIN.DEBR_FADE_TIME;
				targ.GO.transform.GetChild(i).GetComponent<Renderer>().materials[0].color = col;
				
				col = targ.GO.transform.GetChild(i).GetComponent<Renderer>().materials[1].color;
				col.a = col.a - alfa1 * Time.deltaTime/MAIN.DEBR_FADE_TIME;
				targ.GO.transform.GetChild(i).GetComponent<Renderer>().materials[1].color = col;
			}
			yield return null;
		}

		targ.Destroy();
		Targets.Remove(targ);
	}

	/// <summary>
	/// Matches by instance ID; returns null when go is not a tracked target.
	/// </summary>
	public Target FindTarget(GameObject go) 
	{
		foreach(Target targ in Targets) {
			if(go.GetInstanceID() == targ.GO.GetInstanceID()) {
				return targ;
			}
		}
		
		return null;
	}


	/// <summary>
	/// Decides whether a contact breaks a glass target and returns true only if it does. A brick
	/// hit uses the target's own momentum. Hits by targets, hammers or balls use relative velocity
	/// times the reduced mass m1·m2/(m1+m2): masses 1 and 1 at speed 4 give 2. The impulse is
	/// scaled by its alignment with the contact normal, floored at 0. Other tags leave type 0 and
	/// zero impulse, so nothing happens.
	/// </summary>
	public bool ProcessTargetCollision(GameObject go, Collision col)
	{
		Target targ = FindTarget(go);

		if(targ == null) {
			return false;
		}

		int collisionType = 0;
		Vector3 impulse = Vector3.zero;
		float normalFactor = 0f;
		Rigidbody targRB = targ.GO.GetComponent<Rigidbody>();

		if(col.gameObject.CompareTag("brk")) 
		{	
			collisionType = 1;

			impulse = targRB.velocity * targRB.mass;
			normalFactor = Vector3.Dot(targRB.velocity.normalized, col.contacts[0].normal.normalized);
		}
		else if(col.gameObject.CompareTag("trg")) 
		{
			collisionType = 2;
			
			impulse = col.relativeVelocity * col.rigidbody.mass * targRB.mass / (col.rigidbody.mass + targRB.mass);
			normalFactor = Vector3.Dot(col.relativeVelocity.normalized, col.contacts[0].normal.normalized);
		}
		else if(col.gameObject.CompareTag("ham") || 
				col.gameObject.CompareTag("bll")) 
		{
			collisionType = 3;
			
			impulse = col.relativeVelocity * col.rigidbody.mass * targRB.mass / (col.rigidbody.mass + targRB.mass);
			normalFactor = Vector3.Dot(col.relativeVelocity.normalized, col.contacts[0].normal.normalized);
		}

		if(normalFactor < 0) {
			normalFactor = 0;
		}
		impulse *= normalFactor;

		if((collisionType == 1 && (impulse.magnitude > COLL.WALL_BREAK)) || 
		   (collisionType == 2 && (impulse.magnitude > COLL.TARGET_BREAK)) || 
		   (collisionType == 3 && (impulse.magnitude > COLL.HAMMER_BREAK))) 
		{	
			//Смерть стекляшке 
			targ.Smash(DebrisPrefabs[(int)targ.Kind]);
			StartCoroutine(ProcessSmashedTarget(targ));
			Singleton<SfxManager>.I.PlayGlassSfx((int)targ.Kind);

			// Debris push: the impulse is scaled by a coefficient, clamped per axis to
			// ±PUSH_DEBRIS_FORCE, and each shard's copy is rotated randomly within
			// ±SPLASH_HALF_ANG about Z.
			float xImpulse = 0f;
			float yImpulse = 0f;
			if(collisionType == 1 || collisionType == 2) {
				xImpulse = Mathf.Clamp(impulse.x * COLL.TARG_DEBRIS_PUSH_COEF, -COLL.PUSH_DEBRIS_FORCE, COLL.PUSH_DEBRIS_FORCE);
				yImpulse = Mathf.Clamp(impulse.y * COLL.TARG_DEBRIS_PUSH_COEF, -COLL.PUSH_DEBRIS_FORCE, COLL.PUSH_DEBRIS_FORCE);
			}
			else {
				xImpulse = Mathf.Clamp(impulse.x * COLL.HAMMER_DEBRIS_PUSH_COEF, -COLL.PUSH_DEBRIS_FORCE, COLL.PUSH_DEBRIS_FORCE);
				yImpulse = Mathf.Clamp(impulse.y * COLL.HAMMER_DEBRIS_PUSH_COEF, -COLL.PUSH_DEBRIS_FORCE, COLL.PUSH_DEBRIS_FORCE);
			}
			for(int i = 0; i < targ.GO.transform.childCount; i++) {
				Vector3 vImpulse = Quaternion.AngleAxis(UnityEngine.Random.Range(-COLL.SPLASH_HALF_ANG, COLL.SPLASH_HALF_ANG), Vector3.forward) * new Vector3(xImpulse, yImpulse, 0f);
				targ.GO.transform.GetChild(i).GetComponent<Rigidbody>().AddForce(vImpulse, ForceMode.Impulse);
			}

			if(targ.IsFoul) {
				FoulsQty++;
				CheckRewardMark();
			}
			else
			{
				TargetsQty++;

				///ACHIEVEMENTS
				ach_TargetsPerHammer++;

				// These counters are cleared per shot in ResetHammer, so each count must happen
				// within one shot. Three wineglasses unlock id 6, and seven ball-caused smashes id
				// 9.
				if(GetAchievement(6) == 0 && 
				   targ.Kind == TargetKind.Wineglass) 
				{
					ach_3WineGlass++;
					if(ach_3WineGlass > 2) {
						SetAchievement(6);
					}
				}

				if(GetAchievement(7) == 0 &&
				   ach_HighSpeedSmash) 
				{
					SetAchievement(7);
				}

				if(GetAchievement(9) == 0 &&
				   col.gameObject.CompareTag("bll")) 
				{
					ach_SuperBall++;
					if(ach_SuperBall > 6) {
						SetAchievement(9);
					}
				}

				// A bottle plus two wineglasses in the same shot unlocks id 11; a bottle plus four
				// glasses unlocks id 12.
				if(GetAchievement(11) == 0 ||
				   GetAchievement(12) == 0)
				{
					if(targ.Kind == TargetKind.Bottle) {
						ach_SetBottle = true;
					}
				}
				if(GetAchievement(11) == 0) 
				{
					if(targ.Kind == TargetKind.Wineglass) {
						ach_WineSetGlasses++;
					}
					
					if(ach_SetBottle && ach_WineSetGlasses > 1) {
						SetAchievement(11);
					}
				}

				if(GetAchievement(12) == 0) 
				{
					if(targ.Kind == TargetKind.Glass) {
						ach_PartySetGlasses++;
					}

					if(ach_SetBottle && ach_PartySetGlasses > 3) {
						SetAchievement(12);
					}
				}
			}

			return true;
		}
		else if(impulse.magnitude > 0.01f)
		{	
			if(GetAchievement(5) == 0 && 
			   col.gameObject.CompareTag("ham") && 
			   targ.Kind == TargetKind.Wineglass) 
			{
				SetAchievement(5);
			}

			Singleton<SfxManager>.I.PlaySfx(Sfx.Contact, impulse.magnitude/COLL.HAMMER_BREAK);
		}

		return false;
	}


	public void DestroyTargets()
	{
		foreach(Target targ in Targets) {
			targ.Destroy();
		}
		Targets.Clear();
	}


	/// <summary>
	/// Swings the rotator back to zero. With rotDir &gt; 0 it turns forward through 360 - z,
	/// otherwise back through z; z = 90 forward turns 270. Each frame's step is the total angle
	/// times deltaTime * ROTR_RETURN_SPEED, so the swing lasts about 1 / ROTR_RETURN_SPEED seconds
	/// at any angle. The last step is clipped to land exactly.
	/// </summary>
	IEnumerator ResetRotator()
	{
		float sumAngle = 0f;
		float angle = RotatorUnit.GetRotation().eulerAngles.z;

		// A zero angle becomes a full 359-degree backward turn, and rotDir is overwritten.
		if(angle == 0) {
			angle = 359;
			rotDir = -1;
		}
		if(rotDir > 0) {
			angle = 360 - angle;
		}

		while(sumAngle < angle) {

			float A = angle * Time.deltaTime * MAIN.ROTR_RETURN_SPEED;

			if(A + sumAngle > angle) {
				A = angle - sumAngle;
			}

			RotatorUnit.Rotate(Vector3.forward, A * rotDir);
			
			sumAngle += A;
			yield return null;
		}

		RotatorUnit.SetRotation(Quaternion.identity);
	}


	/// <summary>
	/// Moves the bar linearly toward 0.5 over SHOOTBAR_RESET_TIME, clipping any overshoot, then
	/// sets 0.5 exactly. From 0.9 with a reset time of 1 it falls 0.4 per second.
	/// </summary>
	IEnumerator ResetShootbarValue()
	{
		float newVal	= 0f;
		float initVal 	= Singleton<GUIManager>.I.ShootBar.value;

		shootbarTimer.Reset();
		
		while(shootbarTimer.GetSeconds() < MAIN.SHOOTBAR_RESET_TIME) {
			
			newVal = Singleton<GUIManager>.I.ShootBar.value + (0.5f - initVal) * Time.deltaTime / MAIN.SHOOTBAR_RESET_TIME;
			
			if((initVal < 0.5f && newVal > 0.5f) ||
			   (initVal > 0.5f && newVal < 0.5f)) {
				newVal = 0.5f;
			}
			
			Singleton<GUIManager>.I.ShootBar.value = newVal;
			yield return null;
		}
		
		Singleton<GUIManager>.I.ShootBar.value = 0.5f;
	}


	/// <summary>
	/// In fullscreen, the two stored resolution keys are deleted before the Singleton base cleanup.
	/// </summary>
	protected override void OnDestroy()
	{
		if(Screen.fullScreen) 
		{
			PlayerPrefs.DeleteKey("Screenmanager Resolution Width");
			PlayerPrefs.DeleteKey("Screenmanager Resolution Height");
		}
	
		base.OnDestroy();
	}


	/// <summary>
	/// The array index is the achievement id used throughout this class, and each name is the
	/// Steamworks API name. Values start false and are read one per frame by the coroutine, so
	/// until then GetAchievement reports 0.
	/// </summary>
	void FillAchvData()
	{
		ach_Data[0]		= new Achv("ACH_5X", 						false);
		ach_Data[1]		= new Achv("ACH_10X", 						false);
		ach_Data[2]		= new Achv("ACH_15X", 						false);		
		ach_Data[3]		= new Achv("ACH_ONE_SHOT", 					false);
		ach_Data[4]		= new Achv("ACH_LAST_CHANCE", 				false);
		ach_Data[5]		= new Achv("ACH_HAMMER_TOUCH", 				false);
		ach_Data[6]		= new Achv("ACH_3_WINE_GLASSES", 			false);
		ach_Data[7]		= new Achv("ACH_HIGH_SPEED_SMASH", 			false);
		ach_Data[8]		= new Achv("ACH_FLYING_GLASS", 				false);
		ach_Data[9]		= new Achv("ACH_SUPER_BALL", 				false);
		ach_Data[10]	= new Achv("ACH_LONG_PLAYING_HAMMER", 		false);
		ach_Data[11]	= new Achv("ACH_WINE_SET", 					false);
		ach_Data[12]	= new Achv("ACH_PARTY_SET", 				false);
		ach_Data[13]	= new Achv("ACH_MASTER_OF_HAMMER", 			false);
		ach_Data[14]	= new Achv("ACH_GRANDMASTER", 				false);

		StartCoroutine(LoadSteamAchievementsData());
	}

	IEnumerator LoadSteamAchievementsData()
	{
		for(int i = 0; i < MAIN.ACHV_COUNT; i++) {
			SteamUserStats.GetAchievement(ach_Data[i].Name, out ach_Data[i].Value);
			yield return null;
		}
	}


	/// <summary>
	/// Returns 1 unlocked, 0 locked, or -1 without Steamworks; callers test for 0, so without
	/// Steamworks no achievement logic runs.
	/// </summary>
	int GetAchievement(int achId)
	{	
		if(SteamManager.Initialized) {
			if(ach_Data[achId].Value) {
				return 1;
			}
			else {
				return 0;
			}
		}
		else {
			return -1;
		}
	}

	void SetAchievement(int achId)
	{
		if(SteamManager.Initialized && achId >= 0 && achId < MAIN.ACHV_COUNT)
		{	
			// Set locally as well, so the == 0 checks stop asking to unlock it again.
			ach_Data[achId].Value = true;
			SteamManager.Instance.UnlockAchievement(ach_Data[achId].Name);

			Singleton<LogManager>.I.WriteAndLog("Achievement unlocked: " + ach_Data[achId].Name);
		}
	}


	public bool IsDevMode() {return MAIN.DEVMODE;}

	public bool IsLogToDbg() {return MAIN.LOG2DBG;}

	public void Editor_SwitchMode() {
		IsEditorMode = !IsEditorMode;
	}
	
	/// <summary>
	/// Copies a moved rotator's position into ShootPos, the active one when idx is negative.
	/// </summary>
	public void Editor_UpdateShootPos(int idx = -1)
	{
		if(idx < 0) {
			ShootPos[RotatorIdx] = RotatorUnit.GetPosition();
		}
		else {
			ShootPos[idx] = Rotators[idx].GetPosition();
		}
	}

	/// <summary>
	/// Rebuilds levData's lists from the live scene and recomputes Goal the same way CreateScene
	/// does; the hammer's start moves to the first shoot position. Nothing is saved here.
	/// </summary>
	public void Editor_UpdateLevelData()
	{
		levData.Hammers = HammersQty;
		
		levData.ShootPosList.Clear();
		foreach(Vector3 shootPos in ShootPos) {
			levData.ShootPosList.Add(shootPos);
		}
		HammerUnit.SetInitPos(levData.ShootPosList[0]);
		
		levData.BrickList.Clear();
		foreach(GameObject brickGO in Bricks) {
			DataManager.BrickData brickData = new DataManager.BrickData(brickGO);
			levData.BrickList.Add(brickData);
		}
		
		levData.TargetList.Clear();
		foreach(Target target in Targets) {
			DataManager.TargetData targetData = new DataManager.TargetData(target);
			levData.TargetList.Add(targetData);
		}
		Goal = 0;
		foreach(DataManager.TargetData targetData in levData.TargetList) {
			if(!targetData.Foul) {
				Goal++;
			}
		}
	}

	/// <summary>
	/// Editor hammer-count adjustment; Editor_UpdateLevelData copies the value into
	/// levData.Hammers.
	/// </summary>
	public void Editor_HammerPlus() {
		HammersQty++;
	}

	public void Editor_HammerMinus() {
		HammersQty--;
	}
}
