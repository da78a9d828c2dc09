/// <summary>
/// Star earned on a level. The order matters: progress stores the value plus one (1 to 3, 0 for
/// none), the next star is the value plus one, and sprite frames are numbered by it.
/// </summary>
public enum StarValue
{
	Bronze,
	Silver,
	Gold
}
