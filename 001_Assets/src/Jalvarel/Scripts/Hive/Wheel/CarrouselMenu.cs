/*
 * Arranges KGUI children along one axis as a scrolling carousel that a pan gesture drags, momentum
 * carries on and snapping settles on the child nearest the centre. Each child has a local offset
 * in _positions. Every drag, momentum frame or snap step shifts all offsets by the same delta
 * through Scroll. Sort then wraps offsets that pass ±_limit to the opposite end, and UpdateChilds
 * turns each offset into position, scale, depth, alpha and visibility. Two half-area box colliders
 * take taps that snap to the next or previous child, wrapping at the ends, while _momentum and
 * _snapping hold the running coroutines that each new gesture stops first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alpha;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using Action = System.Action;

public class CarrouselMenu : KGUI
{
	public enum ScrollOrientation
	{
		Horizontal,
		Vertical
	}
	
	public enum ScrollStyle
	{
		Linear,
		Round
	}
	
	[SerializeField]
	private Vector2 _colliderSize = DScreen.Size;
	[SerializeField]
	private float _distanceStep = 100.0f;
    [SerializeField]
    private ScrollOrientation _scrollOrientation;

	public float MomentumForce = 4.0f;
	public float SnapPerSecond = 100.0f;
	public float TapSwitchSpeed = 500.0f;
	public float DeadZone = 1.0f;
	public float ScaleStep = 0.1f;
	public float ScaleToAlpha = 3.0f;
	public float MaxScale = 1.0f;
	public bool TapEnabled = true;
    public bool UserInteractive = true;

    public float ChildsZOffset;
    public float ChildsZMargin = 0.1f;

    protected int _selectedIndex;
	/// <summary>
	/// _childs, _positions and _indexes are parallel lists: entry i of each describes the same
	/// child, so AddChilds and Clear change all three together.
	/// </summary>
	protected List<KGUI> _childs = new List<KGUI>();
	/// <summary>
	/// Offset of each child from the carousel centre along the scroll axis, in local units; the
	/// child whose offset is nearest zero is the selected one.
	/// </summary>
	protected List<float> _positions = new List<float>();
	/// <summary>
	/// Slot of each child relative to the centre, rounded from its offset in steps; UpdateChilds
	/// uses it to push farther children back in depth.
	/// </summary>
	protected List<int> _indexes = new List<int>();
    public ScrollStyle Style;

	public Vector2 ColliderSize
	{
		get { return _colliderSize; }
		set
		{ 
			_colliderSize = value;
			UpdateCollider();
		}
	}
	
	public float ColliderZOffset
	{
		// Reads only the right collider, since the setter keeps both at the same depth.
		get { return RightCollider.transform.localPosition.z; }
		set
		{
			RightCollider.transform.localPosition = new Vector3(RightCollider.transform.localPosition.x, RightCollider.transform.localPosition.y, value);
			LeftCollider.transform.localPosition = new Vector3(LeftCollider.transform.localPosition.x, LeftCollider.transform.localPosition.y, value);
		}
	}
	
	public float DistanceStep
	{
		get { return _distanceStep; }
		set
		{ 
			_distanceStep = value;
			// Limit and offsets are recomputed so the children are spaced exactly one new step
			// apart.
			UpdateLimit();
			SetPositions();
		}
	}

	public ScrollOrientation Orientation
	{
		get { return _scrollOrientation; }
		set
		{
			_scrollOrientation = value;
			UpdateCollider();
		}
	}

	public KGUI Selected
	{
		get
		{
			if (_childs != null && _childs.Count > 0)
				return _childs[_selectedIndex];
			return null;
		}
	}

    public int SelectedId
    {
        get { return _selectedIndex; }
    }

	public void SetSelection(int value)
	{
		// SetPositions resets an out-of-range value to 0. The SelectedChanged call below fires
		// after the layout, and CheckSelectedIndex inside Sort can also fire it when the centred
		// child changes.
		_selectedIndex = value;
		UpdateLimit();
		SetPositions();
		Sort();
		UpdateChilds();

		if(SelectedChanged != null)
		{
			SelectedChanged(Selected, _selectedIndex);
		}
	}

    public int Count
    {
        get { return _childs.Count; }
    }

    public KGUI this[int i]
    {
        get { return _childs[i]; }
    }

    public event ListHandler SelectedChanged;

	private PanGesture _pan;
    public BoxCollider2D RightCollider,LeftCollider;

	/// <summary>
	/// Indexes of the children with the lowest and highest offsets, the two ends between which Sort
	/// wraps children.
	/// </summary>
	private int
		_max,
		_min;
	
	/// <summary>
	/// Offset magnitude beyond which Sort moves a child to the other end; set by UpdateLimit.
	/// </summary>
	private float _limit;

	private Coroutine
		_momentum,
		_snapping;
	
	/// <summary>
	/// Unity calls this when inspector values change, so the layout follows edits in the editor;
	/// the colliders exist only after Awake, hence the null check.
	/// </summary>
	void OnValidate()
	{
		UpdateLimit();
		SetPositions();
		Sort();
		UpdateChilds();
		if(RightCollider != null && LeftCollider != null)
			UpdateCollider();
	}

    public override int Layer
    {
        get { return gameObject.layer; }
        set
        { 
            gameObject.layer = value;
            RightCollider.gameObject.layer = value;
            LeftCollider.gameObject.layer = value;
        }
    }

    protected virtual void Awake()
    {
        // Both colliders are children at z −0.2 relative to the carousel; UpdateCollider later
        // sizes each to one half of the area.
        RightCollider = new GameObject("Right").AddComponent<BoxCollider2D>();
        RightCollider.transform.parent = transform;
        RightCollider.transform.Translate(0,0,-0.2f);

        LeftCollider = new GameObject("Left").AddComponent<BoxCollider2D>();
        LeftCollider.transform.parent = transform;
        LeftCollider.transform.Translate(0,0,-0.2f);

        _pan = gameObject.AddComponent<PanGesture>();
        // Began stops any momentum or snap so the finger takes over. Changed moves every child by
        // the frame's delta along the scroll axis. Ended turns the last delta into a velocity in
        // units per second for Momentum.
        _pan.StateChanged += (sender, args) =>
        {
            if(!UserInteractive)
                return;

            float delta = Orientation == ScrollOrientation.Horizontal ? _pan.LocalDeltaPosition.x : _pan.LocalDeltaPosition.y;
            switch(args.State)
            {
            case Gesture.GestureState.Began:
                if(_momentum != null)
                    StopCoroutine(_momentum);

                if(_snapping != null)
                    StopCoroutine(_snapping);
                // Cleared because the tap handlers only start a snap while _snapping is null.
                _snapping = null;
                break;
            case Gesture.GestureState.Changed:
                Scroll(CorrectDelta(delta));
                break;
            case Gesture.GestureState.Ended:
                if(_momentum != null)
                    StopCoroutine(_momentum);
                if(_snapping != null)
                    StopCoroutine(_snapping);

                // Example: a last-frame delta of 16 at deltaTime 0.016 gives an impulse of 1000
                // units per second.
                _momentum = StartCoroutine(Momentum(CorrectDelta(delta) / Time.deltaTime));
                break;
            }
        };

        var rTap = RightCollider.gameObject.AddComponent<TapGesture>();
        rTap.StateChanged += (sender, args) =>
        {
            // A right tap advances to the next child, wrapping from the last to the first; it is
            // ignored while a snap is running.
            if(UserInteractive && TapEnabled && rTap.State == Gesture.GestureState.Ended && _snapping == null && _childs.Count > 0)
            {
                _snapping = StartCoroutine(Snap(_selectedIndex == _childs.Count - 1 ? 0 : _selectedIndex + 1, TapSwitchSpeed));
            }
        };

        var lTap = LeftCollider.gameObject.AddComponent<TapGesture>();
        lTap.StateChanged += (sender, args) =>
        {
            // A left tap goes to the previous child, wrapping from the first to the last.
            if(UserInteractive && TapEnabled && lTap.State == Gesture.GestureState.Ended && _snapping == null && _childs.Count > 0)
            {
                _snapping = StartCoroutine(Snap(_selectedIndex == 0 ? _childs.Count - 1 : _selectedIndex - 1, TapSwitchSpeed));
            }
        };
    }
	
	public void Start()
	{
		// _isLoaded turns later calls into no-ops; JumpTo clears it to run this setup again.
		if(_isLoaded)
			return;

		if(Orientation == ScrollOrientation.Horizontal)
			_pan.ThresholdAxis = SimplePanGesture.Axis.OnlyX;
		else
			_pan.ThresholdAxis = SimplePanGesture.Axis.OnlyY;

		SetPositions();
		Sort();
		UpdateChilds();
		UpdateCollider();

		_isLoaded = true;
	}

	public void AddChilds(params KGUI[] childs)
	{
		for(int i = 0; i < childs.Length; i++)
		{
			_childs.Add(childs[i]);
			childs[i].transform.parent = transform;
			// New children are appended one step past the last offset, but SetPositions below
			// recomputes every offset from the selected index anyway.
			_positions.Add(_positions.Count == 0 ? 0.0f : _positions[_positions.Count - 1] + _distanceStep);
			_indexes.Add(_indexes.Count == 0 ? 0 : _indexes[_indexes.Count - 1] + 1);
		}
		
		UpdateLimit();
		SetPositions();
		Sort();
		UpdateChilds();
	}
	
	public void Clear(bool destroyChilds = false, Transform newParent = null)
	{
		// With destroyChilds false, children move under newParent (null puts them at the scene
		// root), and the scale and colour UpdateChilds applied are reset.
		for(int i = 0; i < _childs.Count; i++)
		{
			if(destroyChilds)
			{
				Destroy(_childs[i].gameObject);
			}
			else
			{
				_childs[i].transform.parent = newParent;
				_childs[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				_childs[i].Color = Color.white;
			}
		}
		
		_childs.Clear();
		_positions.Clear();
		_indexes.Clear();
	}

	public bool GetPositionOf(KGUI element, out float position)
	{
        for(int i = 0; i < _childs.Count; i++)
		{
			if(_childs[i] == element)
			{
				// The result is the carousel's world x or y plus the child's local offset.
				position = (Orientation == ScrollOrientation.Vertical ? transform.position.y : transform.position.x) + _positions[i];
				return true;
			}
		}

		position = 0;
		return false;
	}

	public bool GetPositionOf(int idx, out float position)
	{
		// An index outside the list gives false and a position of 0.
		if(idx >= 0 && idx < _positions.Count)
		{
			position = (Orientation == ScrollOrientation.Vertical ? transform.position.y : transform.position.x) + _positions[idx];
			return true;
		}
		
		position = 0;
		return false;
	}
	
	private void UpdateCollider()
	{
		if(Orientation == ScrollOrientation.Horizontal)
		{
			// Example: a 640×960 area in horizontal mode gives two 320×960 boxes centred at x =
			// 160 (right) and x = −160 (left).
			var halfWidth = _colliderSize.x * 0.5f;
			RightCollider.offset = new Vector2(halfWidth * 0.5f, 0);
			RightCollider.size = new Vector2(halfWidth, _colliderSize.y);

			LeftCollider.offset = new Vector2(halfWidth * -0.5f, 0);
			LeftCollider.size = new Vector2(halfWidth, _colliderSize.y);
		}
		else
		{
			var halfHeight = _colliderSize.y * 0.5f;
			RightCollider.offset = new Vector2(0, halfHeight * 0.5f);
			RightCollider.size = new Vector2(_colliderSize.x, halfHeight);
			
			LeftCollider.offset = new Vector2(0, halfHeight * -0.5f);
			LeftCollider.size = new Vector2(_colliderSize.x, halfHeight);
		}
	}

	private void UpdateLimit()
	{
		// Example: 6 children with step 100 give (3 + 1) × 100 = 400, so Sort wraps offsets beyond
		// ±400.
		_limit = (Mathf.RoundToInt(_childs.Count * 0.5f) + 1) * _distanceStep;
	}

	protected virtual void SetPositions()
	{
		// This also sets 0 when there are no children.
		if(_selectedIndex < 0 || _selectedIndex >= _childs.Count)
			_selectedIndex = 0;

		// Before any wrapping, the first child is the lowest end and the last child the highest.
		_min = 0;
		_max = _positions.Count - 1;

		// Child i gets slot i − selected, so the selected child sits at 0. With selected 2 and
		// step 100, child 0 is at −200 and child 4 at 200 horizontally. Vertical offsets are
		// negated, so later children go to lower y.
		for(int i = 0, index = -_selectedIndex; i < _positions.Count; ++i, index = i - _selectedIndex)
		{
			_indexes[i] = index;
			
			if(Orientation == ScrollOrientation.Horizontal)
				_positions[i] =  index * _distanceStep;
			else
				_positions[i] = -index * _distanceStep;
		}
	}

    protected virtual void Sort()
    {
        // i walks up from the lowest end and j down from the highest, each wrapping around the
        // list, for half the child count. This reaches the children nearest each end, which a
        // scroll pushes past ±_limit.
        int i = _min, j = _max;
        for(int k = 0; k < _positions.Count / 2; ++k, ++i, --j)
        {
            if(i >= _positions.Count)
                i = 0;
            
            if(j < 0)
                j = _positions.Count - 1;
            
            // A child below −_limit moves one step past the current highest and becomes the new
            // highest. If it was the lowest, the new lowest is searched for among all children.
            if(_positions[i] < -_limit)
            {
                _positions[i] = _positions[_max] + _distanceStep;
                if(_min == i)
                {
                    for(var n = 0; n < _positions.Count; ++n)
                    {
                        if(_positions[n] < _positions[_min])
                            _min = n;
                    }
                }
                _max = i;
            }
            
            // Mirror case: a child above _limit moves one step below the lowest and becomes the
            // new lowest.
            if(_positions[j] > _limit)
            {
                _positions[j] = _positions[_min] - _distanceStep;
                if(_max == j)
                {
                    for(var n = 0; n < _positions.Count; ++n)
                    {
                        if(_positions[n] > _positions[_max])
                            _max = n;
                    }
                }
                _min = j;
            }
        }
        
        // Slots are re-derived from the wrapped offsets; for example, offset −249 with step 100
        // rounds to slot −2.
        for(var index = 0; index < _indexes.Count; index++)
        {
            _indexes[index] = (int)Math.Round(_positions[index] / _distanceStep);
        }
        
        CheckSelectedIndex();
    }

	protected void CheckSelectedIndex()
	{
		int oldIndex = _selectedIndex;
		
		// Picks the child whose offset is nearest zero. On a tie the current selection stays,
		// because only a strictly smaller magnitude replaces it.
		for(var i = 0; i < _positions.Count; ++i)
		{
			if (Mathf.Abs(_positions[i]) < Mathf.Abs(_positions[_selectedIndex]))
				_selectedIndex = i;
		}

		if(oldIndex != _selectedIndex)
		{
			if(SelectedChanged != null)
				SelectedChanged(_childs[_selectedIndex], _selectedIndex);
		}
    }

	/// <summary>
	/// Hook for subclasses to reshape each delta from the pan and from momentum; the base returns
	/// it unchanged.
	/// </summary>
	protected virtual float CorrectDelta(float delta)
	{
		return delta;
	}

    protected virtual void UpdateChilds()
    {
        for(var i = 0; i < _childs.Count; ++i)
        {
            var child = _childs[i];
            
            // x grows with distance from the centre in steps, times ScaleStep. For example, offset
            // 200, step 100 and ScaleStep 0.1 give x = 0.2 and scale 0.8 × MaxScale, and Round
            // style draws that child at 200 × 0.8 = 160.
            var x = (Mathf.Abs(_positions[i]) / DistanceStep) * ScaleStep;
            var newX = x > 1 ? 0 : 1 - x;
            var scale = newX * MaxScale;
            // A child with x of 1 or more gets scale 0 and is deactivated, as is any child
            // IsPositionInside rejects.
            var active = scale > 0f;
            var newPos = _positions[i] * (Style == ScrollStyle.Round ? scale : 1);
            // Depth grows with slot distance: ChildsZMargin plus |slot| × ChildsZOffset.
            var depth = ChildsZMargin + Mathf.Abs(_indexes[i] * ChildsZOffset);

            active = active && IsPositionInside(newPos);
            
            child.gameObject.SetActive(active);
            if(active)
            {
                child.transform.localPosition = Orientation == ScrollOrientation.Vertical ? new Vector3(0, newPos, depth) : new Vector3(newPos, 0, depth);
                child.transform.localScale = new Vector3(scale, scale, child.transform.localScale.z);
              
                // Alpha falls with the square of ScaleToAlpha: with 3 and x = 0.1, alpha = 1 − 0.9
                // = 0.1.
                var alpha = 1 - (x * Mathf.Pow(ScaleToAlpha, 2));
                child.Color = new Color(child.Color.r, child.Color.g, child.Color.b, alpha);
            }
        }
    }

    protected bool IsPositionInside(float pos)
    {
        if (Orientation == ScrollOrientation.Vertical)
        {
            // A child counts as inside while its centre minus half a step lies within half the
            // collider extent; for example, extent 640 and step 100 allow |pos| < 370.
            return Mathf.Abs(pos) * 2 - DistanceStep < ColliderSize.y;
        }
        
        return Mathf.Abs(pos) * 2 - DistanceStep < ColliderSize.x;
    }

	protected void Scroll(float delta)
	{
		// Every child moves by the same delta, so spacing is kept and only Sort's wrapping changes
		// the order.
		for(int i = 0; i < _positions.Count; ++i)
			_positions[i] += delta;

		Sort();
		UpdateChilds();
	}

    private IEnumerator Momentum(float impulse)
    {
        // A zero impulse snaps straight away, and neither loop below runs for it.
        if(impulse == 0)
            _snapping = StartCoroutine(Snap(_selectedIndex, SnapPerSecond));

        if(impulse > 0)
        {
            while(impulse > 0)
            {
                var delta = CorrectDelta(impulse * Time.deltaTime);
                // Impulse decays each frame by the distance moved times MomentumForce: 1000
                // units/s at deltaTime 0.016 moves 16 and leaves 1000 − 64 = 936.
                impulse -= delta * MomentumForce;
                
                Scroll(delta);
                
                yield return new WaitForEndOfFrame();
                
                // Once a frame's movement drops under DeadZone, the carousel snaps onto the
                // currently selected child and the loop ends; the negative branch mirrors this.
                if(delta < DeadZone)
                {
                    _snapping = StartCoroutine(Snap(_selectedIndex, SnapPerSecond));
                    impulse = 0;
                }
            }
        }
        else
        {
            while(impulse < 0)
            {
                var delta = CorrectDelta(impulse * Time.deltaTime);
                impulse -= delta * MomentumForce;
                
                Scroll(delta);
                
                yield return new WaitForEndOfFrame();
                
                if(delta > -DeadZone)
                {
                    _snapping = StartCoroutine(Snap(_selectedIndex, SnapPerSecond));
                    impulse = 0;
                }
            }
        }
        
        _momentum = null;
    }
	
	public bool SnapTo(KGUI element, float time, Action callback = null)
	{
		for(var i = 0; i < _childs.Count; i++)
		{
			if(_childs[i] == element)
			{
				SnapTo(i, time, callback);
				return true;
			}
		}
		
		return false;
	}
	
	public void SnapTo(int i, float time, Action callback = null)
	{
		if(_momentum != null)
			StopCoroutine(_momentum);
		if(_snapping != null)
			StopCoroutine(_snapping);
		// The speed is chosen so the target's distance takes about time seconds: offset 300 and
		// time 0.5 give 600 units per second.
		_snapping = StartCoroutine(Snap(i, Mathf.Abs(_positions[i]) / time, callback));
	}

	public void JumpTo(int i)
	{
		// Applies the selection at once with no animation, then reruns Start's setup.
		SetSelection(i);
		_isLoaded = false;
		Start();
	}

    private IEnumerator Snap(int toElement, float speed, Action callback = null)
    {
        // The whole carousel moves toward the target until its offset reaches 0, in a direction
        // fixed by the sign at the start. Within DeadZone the remaining offset is scrolled in one
        // step, so the target lands exactly on 0.
        if(_positions[toElement] > 0)
        {
            while(_positions[toElement] > 0)
            {
                if(_positions[toElement] > DeadZone)
                {
                    Scroll( -speed * Time.deltaTime);
                }
                else
                {
                    Scroll( -_positions[toElement]);
                }
                
                yield return null;
            }
        }
        else
        {
            while(_positions[toElement] < 0)
            {
                if(_positions[toElement] < -DeadZone)
                {
                    Scroll(speed * Time.deltaTime);
                }
                else
                {
                    Scroll(-_positions[toElement]);
                }
                
                yield return null;
            }
        }
        
        // _snapping is cleared before the callback, so taps and new snaps are accepted again,
        // including from inside the callback.
        _snapping = null;
        
        if(callback != null)
            callback();
    }

	/// <summary>
	/// Size reports the collider area, not the extent of the children.
	/// </summary>
	public override Vector2 Size
	{
		get { return _colliderSize; }
	}
}
