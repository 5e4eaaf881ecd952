/// <summary>
/// Editor step sizes for rotating, scaling and offsetting duplicated objects.
/// </summary>
public static class EDITOR {
    public const float ROT_STEP = 2.0f;
    public const float SCL_STEP = 0.033f;
    public const float DUBLICATE_STEP = 0.25f;
}
