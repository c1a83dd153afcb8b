namespace DorteTor.Service
{
	/// <summary>
	/// Result codes of the server replies that the client names.
	/// </summary>
	public enum ProtocolResultCode
	{
		ErrNetConnect = 0,
		Success = 1000,
		ErrNetFishSendedToAquarium = 1601,
	}
}
