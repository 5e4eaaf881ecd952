/// <summary>
/// A Steam achievement's API name and whether it is unlocked; Value is a field so that
/// GameManager can pass it as an out argument.
/// </summary>
public class Achv {
	public string Name;
	public bool Value;

	public Achv(string name, bool value) {
		Name = name;
		Value = value;
	}
}
