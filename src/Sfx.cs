/// <summary>
/// Sound effect ids whose values index the leading clips of SfxManager's list.
/// </summary>
public enum Sfx {
	Click,
	Win,
	Rotator,
	BrickStone,
	BrickWood,
	BrickMetal,
	Contact,
	SwitchRotator
}
