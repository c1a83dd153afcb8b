/*
 * Fish status types; Stun is 1, so 0 has no name.
 */
namespace DorteTor
{
	public enum eFishStatusType
	{
		Stun = 1
	}
}
