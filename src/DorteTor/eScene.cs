/*
 * Scene ids in order: Title 0, Lobby 1, InGame 2, FishTank 3.
 */
namespace DorteTor
{
	public enum eScene
	{
		Title,
		Lobby,
		InGame,
		FishTank
	}
}
