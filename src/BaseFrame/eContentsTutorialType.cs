/*
 * TutorialManager casts the server's contents tutorial ids to this type for its popup.
 */
namespace BaseFrame
{
	public enum eContentsTutorialType
	{
	}
}
