namespace BaseFrame
{
	/// <summary>
	/// Ids of the local pushes that AllUnregisterLocalPush cancels.
	/// </summary>
	public enum TYPE_LOCAL_PUSH
	{
		AP_MAIN = 100,
		FORTUNE = 101,
		LOCAL_PUSH = 102
	}
}
