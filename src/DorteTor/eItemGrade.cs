/*
 * Item grades; Normal starts at 1, so 0 has no name.
 */
namespace DorteTor
{
	public enum eItemGrade
	{
		Normal = 1
	}
}
