/*
 * Tab types numbered from 4: BOX 4, STACK 5, MAX 6.
 */
namespace DorteTor
{
	public enum eUiTabType
	{
		BOX = 4,
		STACK,
		MAX
	}
}
