/*
 * Partner view states: Cast_Ready 0, Moving_View 1, Partner_View 2.
 */
namespace BaseFrame
{
	public enum eInGamePartnerViewStatus
	{
		Cast_Ready,
		Moving_View,
		Partner_View
	}
}
