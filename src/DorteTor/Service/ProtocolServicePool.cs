using System;
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Keeps finished services per type for reuse. A reused service keeps the Context values of its
	/// last request.
	/// </summary>
	public static class ProtocolServicePool
	{
		private static readonly Dictionary<Type, Stack<ProtocolServiceBase>> _pools = new Dictionary<Type, Stack<ProtocolServiceBase>>();

		public static T Spawn<T>() where T : ProtocolServiceBase, new()
		{
			Stack<ProtocolServiceBase> pool;
			if (_pools.TryGetValue(typeof(T), out pool) && pool.Count > 0)
				return (T)pool.Pop();
			return new T();
		}

		public static void Despawn(ProtocolServiceBase service)
		{
			Stack<ProtocolServiceBase> pool;
			if (!_pools.TryGetValue(service.GetType(), out pool))
			{
				pool = new Stack<ProtocolServiceBase>();
				_pools[service.GetType()] = pool;
			}
			if (!pool.Contains(service))
				pool.Push(service);
		}
	}
}
