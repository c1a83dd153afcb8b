/*
 * Fish tank buff types; only NONE, value 0, is declared.
 */
namespace DorteTor
{
	public enum eFishtankBuffType
	{
		NONE
	}
}
