/*
 * Top info modes: Lobby 0, InGame 1, Contents 2.
 */
namespace BaseFrame
{
	public enum eTopInfoMode
	{
		Lobby,
		InGame,
		Contents
	}
}
