/*
 * Adapts a Unity Transform to IActionTarget so actions can move, rotate, scale, show and hide it.
 * localMode picks local or world coordinates for position and rotation, while scale always uses
 * localScale. RunAction and the stop methods go through the scene's shared ActionManager and match
 * actions by this wrapper object.
 */
using UnityEngine;

namespace Alpha
{
	/// <summary>
	/// Lets actions move, turn and scale a transform (local or world coordinates).
	/// </summary>
	public class ActionTransformTarget : IActionTarget
	{
		private readonly Transform _transform;
		private readonly bool _localMode;

		public ActionTransformTarget(Transform transform, bool localMode)
		{
			_transform = transform;
			_localMode = localMode;
		}

		public Transform Transform
		{
			get { return _transform; }
		}

		/// <summary>
		/// Only stores the value and touches no renderer; subclasses such as the 2D Toolkit sprite
		/// target override it to tint a real sprite.
		/// </summary>
		public virtual Color Color { get; set; }

		public Vector3 Position
		{
			get { return _localMode ? _transform.localPosition : _transform.position; }
			set
			{
				if (_localMode)
				{
					_transform.localPosition = value;
				}
				else
				{
					_transform.position = value;
				}
			}
		}

		public Vector3 Rotation
		{
			get { return _localMode ? _transform.localEulerAngles : _transform.eulerAngles; }
			set
			{
				if (_localMode)
				{
					_transform.localEulerAngles = value;
				}
				else
				{
					_transform.eulerAngles = value;
				}
			}
		}

		public virtual Vector3 Scale
		{
			get { return _transform.localScale; }
			set { _transform.localScale = value; }
		}

		public bool Visible
		{
			get { return _transform.gameObject.activeSelf; }
			set { _transform.gameObject.SetActive(value); }
		}

		public void RunAction(Action action)
		{
			SceneController.Instance.ActionManager.Run(action, this);
		}

		public void StopAction(int tag)
		{
			// Matches by reference to this wrapper, so actions run through another
			// ActionTransformTarget on the same transform are not stopped.
			SceneController.Instance.ActionManager.Stop(a => a.Target == this && a.Tag == tag);
		}

		public void StopAllActions()
		{
			SceneController.Instance.ActionManager.Stop(a => a.Target == this);
		}
	}
}
