/// <summary>
/// Control tuning constants for keyboard speed, hinge motor force, angular speed cap and shot
/// torque.
/// </summary>
public static class CTRL {
	public const float KBD_SPEED = 4.0f;
	public const float MOTOR_FORCE = 250.0f;
	public const float MAX_ANGLE_SPEED = 1200.0f;
	public const float SHOOT_TORQUE = -0.1f;
}
