/*
 * Keeps the running actions in one list. Run starts an action on its target and adds it, Stop
 * removes the actions that match, and Update steps each one per call, dropping those that have
 * finished and those whose Unity object has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Runs every action; SceneController steps it each frame. Actions of a destroyed object are dropped.
	/// </summary>
	public class ActionManager
	{
		private readonly List<Action> _actions = new List<Action>();

		public void Run(Action action, IActionTarget target)
		{
			action.Start(target);
			_actions.Add(action);
		}

		public void Stop(System.Predicate<Action> match)
		{
			_actions.RemoveAll(match);
		}

		public void Update(float dt)
		{
			foreach (var action in _actions.ToArray())
			{
				// An action stepped earlier in this pass can remove others through Stop, and the
				// snapshot still holds them, so this check skips the removed ones.
				if (!_actions.Contains(action))
				{
					continue;
				}
				var obj = action.Target is ActionTransformTarget ? ((ActionTransformTarget)action.Target).Transform : action.Target as Object;
				// Unity's overloaded == reports a destroyed object as null while the reference is
				// still set, so only destroyed objects are dropped; a target that is not a Unity
				// object passes and is stepped.
				if (!ReferenceEquals(obj, null) && obj == null)
				{
					_actions.Remove(action);
					continue;
				}
				action.Step(dt);
				if (action.IsDone)
				{
					_actions.Remove(action);
				}
			}
		}
	}
}
