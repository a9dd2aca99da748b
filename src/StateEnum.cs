/// <summary>
/// Kind of scene state a StateBase drives.
/// </summary>
public enum StateEnum
{
	Menu,
	Game
}
