namespace BaseFrame
{
	// The story table's ActivePosition is this value + 1.
	public enum eMissionStoryActivePos
	{
		Left,
		Right,
		All,
		Ready
	}
}
