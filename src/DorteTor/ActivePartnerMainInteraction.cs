namespace DorteTor
{
	/// <summary>
	/// Message from the partner popups, when they close, telling the main partner screen which of
	/// its interactions are allowed again.
	/// </summary>
	public class ActivePartnerMainInteraction
	{
		public bool isPartnerClick;
		public bool isMainmenu;
		public bool isPartnerbowl;
		public bool isPartnerOtion;
		public bool isPullView;
		public bool isInfo;
	}
}
