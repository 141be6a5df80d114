/*
 * What actions read and write on a target, plus running and stopping actions, including by tag.
 */
using UnityEngine;

namespace Alpha
{
	public interface IActionTarget
	{
		Color Color { get; set; }
		Vector3 Position { get; set; }
		Vector3 Rotation { get; set; }
		Vector3 Scale { get; set; }
		bool Visible { get; set; }

		void RunAction(Action action);
		void StopAction(int tag);
		void StopAllActions();
	}
}
