/*
 * Empty serializable base shared by every service's request Context.
 */
namespace DorteTor.Service
{
	[System.Serializable]
	public class RequestContextBase
	{
	}
}
