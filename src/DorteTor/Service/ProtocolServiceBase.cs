namespace DorteTor.Service
{
	/// <summary>
	/// Base of the pooled service classes. Each service declares its own Url property.
	/// </summary>
	public abstract class ProtocolServiceBase
	{
		public string GetUrl()
		{
			return (string)GetType().GetProperty("Url").GetValue(this, null);
		}
	}
}
