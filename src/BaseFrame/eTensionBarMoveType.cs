namespace BaseFrame
{
	public enum eTensionBarMoveType
	{
		Up,
		Down
	}
}
