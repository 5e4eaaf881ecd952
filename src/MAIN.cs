public static class MAIN {
	public const bool DEVMODE = false; // developer mode
	public const bool LOG2DBG = false; // write debug messages to Debug.Log() by default
	
	public const int LEVELS_COUNT = 48; // levels count in game
	
	public const float CHECKTIME = 0.32f; // interval to check units sleeping state
	/// <summary>
	/// Hinge anchor offset above the hammer origin; Hammer also spawns this far below its pivot.
	/// </summary>
	public const float HAMM_ANCHOR_Y = 0.66f; // top anchor
	public const float HAMM_NOCHKTIME = 1f; // no hammer collider checking
	public const float HAMM_SLEEP_THOLD = 0.02f;
	public const float TARG_SLEEP_THOLD = 0.01f;
	/// <summary>
	/// Compared in mass*velocity units, as reported by BallCollChecker.
	/// </summary>
	public const float BALL_SLEEP_THOLD = 0.025f; // mass*velocity
	public const float BALL_SLEEP_THOLD_IGNR = 0.001f; // ignored mass*velocity
	public const float OUT_ZONE = 12.0f; // out of zone to lose
	public const float HAMM_FADE_TIME = 0.6f;
	public const float DEBR_FADE_TIME = 3.0f; // debris smash time
	public const float RWRD_FADE_TIME = 1.0f; // reward fade time
	public const float MIN_VLC = 0.1f; // treat velocities & omegas < MIN_VLC as zero
	public const float MIN_ANGVLC = 0.1f;
	public const float SHOOTBAR_RESET_TIME = 0.25f;
	/// <summary>
	/// In degrees of rotator turn per click sound.
	/// </summary>
	public const float ROTR_SND_STEP = 50f; // rotator sound angle step
	public const float ROTR_RETURN_SPEED = 3f;
	/// <summary>
	/// SfxManager expects exactly this many glass clips per TargetKind after SwitchRotator in
	/// gameSfx.
	/// </summary>
	public const int   SFX_PER_TARGET = 2;
	public const int   ACHV_COUNT = 15; // number of achievements
}
