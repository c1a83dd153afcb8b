using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// Receives the named events of a character's animations and calls what is registered for each
	/// name.
	/// </summary>
	public class AnimationEventObserver : MonoBehaviour
	{
		private readonly Dictionary<string, Action> callbacks = new Dictionary<string, Action>();

		public void Register(string _eventName, Action _callback)
		{
			callbacks[_eventName] = _callback;
		}

		public void Unregister(string _eventName)
		{
			callbacks.Remove(_eventName);
		}

		public void OnAnimationEvent(string _eventName)
		{
			Action callback;
			if (callbacks.TryGetValue(_eventName, out callback))
			{
				callback();
			}
		}
	}
}
