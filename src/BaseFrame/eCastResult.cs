/*
 * One member, None (0), which is also the default of the type.
 */
namespace BaseFrame
{
	public enum eCastResult
	{
		None
	}
}
