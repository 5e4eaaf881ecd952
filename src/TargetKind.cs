/// <summary>
/// Target kinds whose values index per-kind sound counters and clip blocks.
/// </summary>
public enum TargetKind {
	Jar,
	Vase,
	Bottle,
	Wineglass,
	Cup,
	Glass,
	Plate,
	Jug
};
