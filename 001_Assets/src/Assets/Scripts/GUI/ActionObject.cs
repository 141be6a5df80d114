/*
 * Lets a MonoBehaviour act as an IActionTarget. Actions read and write its transform, stored
 * colour and active flag, while running and stopping actions goes through the scene's shared
 * ActionManager, filtered by this target, a tag or the action itself.
 */
using Alpha;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that actions can run on: colour, size, visibility and its transform.
/// </summary>
public class ActionObject : MonoBehaviour, IActionTarget
{
	protected Color _color = Color.white;
	protected Vector2 _size;
	/// <summary>
	/// Chooses local or world coordinates for Position and Rotation; Scale is always local.
	/// </summary>
	public bool ActionsLocalMode;

	public virtual Color Color
	{
		get { return _color; }
		set { _color = value; }
	}

	public virtual Vector2 Size
	{
		get { return _size; }
		set { _size = value; }
	}

	/// <summary>
	/// Reads activeSelf, so a hidden parent does not change the value read here.
	/// </summary>
	public bool Visible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public Vector3 Position
	{
		get { return ActionsLocalMode ? transform.localPosition : transform.position; }
		set
		{
			if (ActionsLocalMode)
			{
				transform.localPosition = value;
			}
			else
			{
				transform.position = value;
			}
		}
	}

	public Vector3 Rotation
	{
		get { return ActionsLocalMode ? transform.localEulerAngles : transform.eulerAngles; }
		set
		{
			if (ActionsLocalMode)
			{
				transform.localEulerAngles = value;
			}
			else
			{
				transform.eulerAngles = value;
			}
		}
	}

	public Vector3 Scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	public void RunAction(Alpha.Action action)
	{
		SceneController.Instance.ActionManager.Run(action, this);
	}

	public void StopAction(int tag)
	{
		// Stops only this object's actions with the tag; other objects' actions with the same tag
		// keep running.
		SceneController.Instance.ActionManager.Stop(a => ReferenceEquals(a.Target, this) && a.Tag == tag);
	}

	public void StopAction(Alpha.Action action)
	{
		// Matches the action itself, whatever target it runs on.
		SceneController.Instance.ActionManager.Stop(a => a == action);
	}

	public void StopAllActions()
	{
		SceneController.Instance.ActionManager.Stop(a => ReferenceEquals(a.Target, this));
	}

	protected virtual void OnDestroy()
	{
	}
}
