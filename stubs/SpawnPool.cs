// Stand-in for PathologicalGames' pooling package: the type only, as GameManager declares a field of it.
namespace PathologicalGames
{
	public class SpawnPool { }
}
