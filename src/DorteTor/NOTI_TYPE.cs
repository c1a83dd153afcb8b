/*
 * Kinds of notification, numbered from 1; HOOK is the single kind.
 */
namespace DorteTor
{
	public enum NOTI_TYPE
	{
		HOOK = 1
	}
}
