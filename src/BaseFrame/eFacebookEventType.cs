/*
 * Event categories: Title 0, Player 1, Tutorial 2, Level 3, Item 4.
 */
namespace BaseFrame
{
	public enum eFacebookEventType
	{
		Title,
		Player,
		Tutorial,
		Level,
		Item
	}
}
