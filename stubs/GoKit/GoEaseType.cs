// Stands in for GoKit's GoEaseType: how a tween's progress is shaped over its duration.
public enum GoEaseType
{
	Linear,
	QuadOut,
	BounceOut
}
