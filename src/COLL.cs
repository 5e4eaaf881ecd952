/// <summary>
/// Collision tuning constants: break thresholds for hammer, wall and target hits, debris push
/// coefficients and a splash half-angle.
/// </summary>
public static class COLL {
	public const float HAMMER_BREAK = 0.45f;
	public const float WALL_BREAK = 0.5f;
	public const float TARGET_BREAK = 0.55f;
	public const float PUSH_DEBRIS_FORCE = 0.25f;
	public const float HAMMER_DEBRIS_PUSH_COEF = 0.1f;
	public const float TARG_DEBRIS_PUSH_COEF = 0.12f;
	public const float SPLASH_HALF_ANG = 45.0f;
}
