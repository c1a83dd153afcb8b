// Stand-in for the game server: the result codes of its replies.
namespace GameServer
{
	public static class Codes
	{
		public const int Success = 1000;
		public const int NoFishing = 1006;
		public const int NoAccount = 1101;
		public const int Withdrawn = 1105;
		public const int WrongNickname = 1131;
		public const int PlatformLinked = 1133;
		public const int NotEnough = 1201;
		public const int BagFull = 1202;
		public const int AlreadyReceived = 1203;
		public const int NotFound = 1204;
		public const int NotPaid = 1205;
		public const int NotAllowed = 1206;
		public const int MasterCupClosed = 1402;
		public const int TankFull = 1601;
	}
}
