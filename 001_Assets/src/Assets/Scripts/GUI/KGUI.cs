/*
 * Base for GUI components. It tracks whether Load has run, disables shadows and probes on any
 * MeshRenderer, and positions objects in reference-screen coordinates. It also runs an optional
 * callback when destroyed. Start calls Load only if nothing has loaded the component yet.
 */
using System;
using UnityEngine;

public class KGUI : ActionObject
{
	private int _sortingOrder;
	public bool IsLocked = false;
	protected bool _isLoaded = false;
	protected System.Action _onDestroy;

	public virtual int SortingOrder {
		get {
			return _sortingOrder;
		}

		set {
			_sortingOrder = value;
		}
	}

    public virtual int Layer
    {
        get
        {
            return gameObject.layer;
        }
        
        set
        {
            gameObject.layer = value;
        }
    }

	/// <summary>
	/// Subclasses call base.Load, often last, to mark the component as loaded; without a
	/// MeshRenderer it only sets the flag.
	/// </summary>
	public virtual void Load() 
	{
		_isLoaded = true;
		var mesh = gameObject.GetComponent<MeshRenderer>();
		if (mesh == null) {
			return;
		}
		mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		mesh.receiveShadows = false;
		mesh.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
		mesh.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
    }

	/// <summary>
	/// Covers components that were never loaded by hand, so the setup is not repeated.
	/// </summary>
	protected virtual void Start()
	{
		if (!_isLoaded) {
			Load();
		}
	}
	
	/// <summary>
	/// Each axis has three modes: a value above 1 is absolute, a negative one counts back from the
	/// far edge, and 0..1 is a fraction. With RefSize.x 1080: 0.5 gives 540, -100 gives 980, and 1
	/// gives 1080.
	/// </summary>
	public void NativePosition(float x, float y, float z = 0)
	{
		float mx;
		if (x > 1) {
			mx = x;
		} else if (x < 0) {
			mx = DScreen.RefSize.x + x;
		} else {
			mx = DScreen.RefSize.x * x;
		}
		
		float my;
		if (y > 1) {
			my = y;
		} else if (y < 0) {
			my = DScreen.RefSize.y + y;
		} else {
			my = DScreen.RefSize.y * y;
		}
		gameObject.transform.position = new UnityEngine.Vector3(mx, my, z);
	}
	
	public void NativePosition(UnityEngine.Vector3 v)
	{
		NativePosition(v.x, v.y, v.z);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (_onDestroy != null) {
			_onDestroy();
		}
	}

    /// <summary>
    /// Empty here, so callBack is never invoked unless a subclass overrides this.
    /// </summary>
    public virtual void Close(Action callBack)
    {
        
    }
}
