namespace DorteTor
{
	// Contents ids handed to TutorialManager.CheckContentsTutorial.
	public enum eContentsType
	{
		INVENTORY = 1,
		ItemTrade = 3
	}
}
