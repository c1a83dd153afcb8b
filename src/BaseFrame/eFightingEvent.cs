/*
 * Nothing is an alias of None (both 0), so RunAway_warning is 1 and Fever_end 12.
 */
namespace BaseFrame
{
	public enum eFightingEvent
	{
		None,
		Nothing = None,
		RunAway_warning,
		RunAway_start,
		RunAway_pinMove,
		RunAway_pinStop,
		RunAway_brake,
		RunAway_brake_arrow,
		RunAway_brake_npcAni,
		RunAway_end,
		Fever_notice,
		Fever_start,
		Fever_result,
		Fever_end
	}
}
