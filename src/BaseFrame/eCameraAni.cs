/*
 * Declares eCameraAni with no named members, so values come from int casts.
 */
namespace BaseFrame
{
	public enum eCameraAni
	{
	}
}
