/// <summary>
/// Application identity and default window size constants.
/// </summary>
public static class APP {
	public const string NAME = "GLASSSMASH 2";
	public const float  VERSION = 1.0f;
	public const int    BUILD = 77;

	public const int    DEFAULT_WIN_WIDTH = 1024;
	public const int    DEFAULT_WIN_HEIGHT = 768;
}
