namespace DorteTor
{
	// tb_FishEvent.EventType; the event icon is fishEvent_<value>.
	public enum eFishEventType
	{
		None,
		Runaway,
		Jumping,
		Angry,
		Hold,
		Reverse,
		HpRecovery,
		Resurrection,
		ResetCombo
	}
}
