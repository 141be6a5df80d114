/*
 * Lays out KGUI children in one column, or in one row when Horizontal is set. AddChild reparents a
 * control to the panel's local origin and copies the panel's sorting order and layer. Positions
 * change only when Sort is called, which uses Size, Offset, Margin and ZOffset. Size adds up the
 * child extents along the stacking axis with Offset between neighbours, and takes the largest
 * extent across that axis. Sort relies on that same Size to put the first child at the panel's
 * edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Layout class that keep GUI child in vertical or horizontal order.
/// </summary>
public class StackPanel : KGUI
{    
    /// <summary>
    /// List order is layout order: the first child goes at the top or left.
    /// </summary>
    private List<KGUI> _childs;
    
    /// <summary>
    /// Depth step per index: child i gets z = ZOffset * i.
    /// </summary>
    public float ZOffset;

    /// <summary>
    /// Set size of panel's inner frame in pixels.
    /// </summary>
    public int Margin;

    public bool Horizontal;

    /// <summary>
    /// Gap in units between neighbouring children.
    /// </summary>
    public int Offset = 20;

    private void Awake()
    {
        _childs = new List<KGUI>();
    }

    public int ChildsCount
    {
        get
        {
            return _childs.Count;
        }
    }

    /// <summary>
    /// A negative or out-of-range index appends; otherwise the control is inserted at i. With 3
    /// children, i = 5 appends and i = 1 makes it the second child.
    /// </summary>
    public void AddChild(KGUI control, int i = -1)
    {
        if(i < 0 || i >= _childs.Count)
            _childs.Add(control);
        else
            _childs.Insert(i, control);
        control.transform.parent = transform;
        control.transform.localPosition = new Vector3(0, 0, 0);
        control.SortingOrder = SortingOrder;
        control.Layer = gameObject.layer;
    }

    public void RemoveChild(KGUI control)
    {
        // Only drops the control from the layout list; it stays parented to the panel.
        _childs.Remove(control);
    }

    public KGUI GetChild(int i)
    {
        if(i >= _childs.Count)
            return null;
        return _childs[i];
    }

    public KGUI First()
    {
        if(_childs.Count == 0)
            return null;

        return _childs[0];
    }

    public KGUI Last()
    {
        return _childs.LastItemOrDefault(null);
    }

    public void Clear()
    {
        // Empties the list only; children are neither destroyed nor unparented.
        _childs.Clear();
    }
    
    [ContextMenu("Sort")]
    public void Sort()
    {
        if(_childs.Count <= 1)
            return;
        // Two children are centred as a pair, and each moves half the other's extent plus Offset
        // from the origin. Margin is not used here. Example, vertical, heights 40 and 60, Offset
        // 20: the first goes to y = 40 with its bottom edge at 20, and the second goes to y = -30
        // with its top edge at 0.
        if(_childs.Count == 2) // Sort second object to top or left position
        {
            _childs[0].transform.localPosition = _childs[1].transform.localPosition = Vector3.zero;
            if(!Horizontal)
            {
                _childs[0].transform.Translate(0, (_childs[1].Size.y + Offset) * 0.5f, 0);
                _childs[1].transform.Translate(0, (_childs[0].Size.y + Offset) * -0.5f, ZOffset);
            }
            else
            {
                _childs[0].transform.Translate((_childs[1].Size.x + Offset) * 0.5f, 0, 0);
                _childs[1].transform.Translate((_childs[0].Size.x + Offset) * -0.5f, 0, ZOffset);
            }
                
            return;
        }
        
        _childs[0].transform.localPosition = Vector3.zero;
        if(!Horizontal)
        {            
            // The first child's top edge goes Margin below the panel's top edge, and each next
            // centre goes half the two heights plus Offset lower. Example: heights 40, 60, 40,
            // Offset 20, Margin 10 give Size.y 200 and centres at 70, 0 and -70.
            _childs[0].transform.Translate(0, ((Size.y - _childs[0].Size.y) * 0.5f) - Margin, 0);        
            for(int i = 1; i < _childs.Count; ++i)
                _childs[i].transform.localPosition = new Vector3(0, _childs[i - 1].transform.localPosition.y - ((_childs[i - 1].Size.y + _childs[i].Size.y) * 0.5f + Offset), ZOffset * i);
        }
        else
        {
            // Mirrors the vertical case along x: the first child's left edge sits Margin inside
            // the panel's left edge, and later children go rightward at y 0.
            _childs[0].transform.Translate((_childs[0].Size.x - Size.x) * 0.5f + Margin, 0, 0);        
            for(int i = 1; i < _childs.Count; ++i)
                _childs[i].transform.localPosition = new Vector3(_childs[i - 1].transform.localPosition.x + ((_childs[i - 1].Size.x + _childs[i].Size.x) * 0.5f + Offset), 0, ZOffset * i);
        }
    }

    public void SetLeftSideAnchor()
    {
        // Moves the panel left by half its width so that its left edge lands where its centre was;
        // children must already be added, since Size depends on them.
        transform.Translate(Size.x * -0.5f, 0, 0);
    }

    public override Vector2 Size
    {
        get
        {
            // An empty panel reports zero size, and Margin is ignored.
            if(_childs.Count == 0)
                return Vector2.zero;
            
            float width = 0;
            float height = 0;

            if(!Horizontal)
            {
                for(int i = 0; i < _childs.Count; ++i)
                {
                    if(i == 0)
                        width = _childs[i].Size.x;
                    else
                    {
                        width = Mathf.Max(_childs[i].Size.x, width);
                        height += Offset;
                    }
                    height += _childs[i].Size.y;
                }

                // Margin pads only the stacking axis: height here, width in the horizontal branch.
                return new Vector2(width, height + (Margin * 2));
            }
            else
            {
                for(int i = 0; i < _childs.Count; ++i)
                {
                    if(i == 0)
                        height = _childs[i].Size.y;
                    else
                    {
                        height = Mathf.Max(_childs[i].Size.y, height);
                        width += Offset;
                    }
                    width += _childs[i].Size.x;
                }
                
                return new Vector2(width + (Margin * 2), height);
            }
        }
    }
}
