namespace DorteTor
{
	// tb_Item indexes of the special rewards.
	public enum eSpecialReward
	{
		CoinToEquipTender = 6801,
		CoinToBuileOre,
		CoinToGearBolt,
		CoinToFishingPole
	}
}
