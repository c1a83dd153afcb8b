/*
 * Player guide contents ids; Ranking is pinned to the value 6.
 */
namespace DorteTor
{
	public enum ePlayerGuideContents
	{
		Ranking = 6
	}
}
