/*
 * Turns CarrouselMenu into a scrolling list. Taps are off, items keep their index order (Sort only
 * validates the selection), and positions are laid out downward from the selected index. Items
 * nearing the viewport edge shrink, fade and are pulled inward, then are hidden. CorrectDelta
 * clamps each scroll step so the first and last items cannot cross the border. CorrectSelection
 * applies that clamp to the current positions and then reselects.
 */
using System;
using Alpha;
using UnityEngine;

public class CarrouselListBox : CarrouselMenu
{
    public CarrouselListBox() : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        TapEnabled = false;
    }

    protected override void UpdateChilds()
    {
        float lowerBorder = 1 - ScaleStep;
        float invertedForScale = 1f / (ScaleStep * ScaleStep);
        for (int i = 0; i < _childs.Count; i++)
        {
            var child = _childs[i];
            // fromCenter is 0 at the centre and 1 at the viewport edge; clamping turns anything
            // beyond the edge into 1.
            float fromCenter = Mathf.Abs(_positions[i] * 2) / (Orientation == ScrollOrientation.Vertical ? ColliderSize.y : ColliderSize.x); // Should be in range (0..1+)

            fromCenter = Mathf.Clamp01(fromCenter);
            float ratio = 1;
            // Only the outer ScaleStep fraction shrinks, following ratio = 1 - (cur/ScaleStep)².
            // Example: ScaleStep 0.2 and fromCenter 0.9 give cur 0.1 and ratio 0.75, and the edge
            // gives 0, which hides the item.
            if (fromCenter > lowerBorder)
            {
                float cur = fromCenter - lowerBorder;
                ratio = 1 - cur * cur * invertedForScale;
            }
            bool isVisible = ratio > 0;
            float position = _positions[i];
            if (ratio < 1) 
            {
                if (position > 0)
                {
                    // Shrinking items are pulled toward the centre by up to half a step, so they
                    // bunch up at the edge instead of sliding out.
                    position -= DistanceStep / 2 * (1 - ratio);
                }
                else
                {
                    position += DistanceStep / 2 * (1 - ratio);
                }
            }

            isVisible = isVisible && IsPositionInside(position);
            child.gameObject.SetActive(isVisible);

            if (isVisible)
            {
                child.transform.localPosition = Orientation == ScrollOrientation.Vertical ? new Vector3(0, position, ChildsZMargin) : new Vector3(position, 0, ChildsZMargin);
                if (Orientation == ScrollOrientation.Vertical)
                {
                    // Scale shrinks along the scroll axis and z, and opacity follows the same
                    // ratio.
                    child.transform.localScale = new Vector3(1, ratio, ratio);
                }
                else
                {
                    child.transform.localScale = new Vector3(ratio, 1, ratio);
                }

                child.Color = Help.SetOpacity(child.Color, ratio);
            }
        }
    }

    protected override float CorrectDelta(float delta)
    {
        // The border is the largest whole number of steps that fits in half the extent, minus 0.3
        // of a step. Example: extent 500 and step 100 give 200 - 30 = 170.
        float borderShift = Mathf.Floor((Orientation == ScrollOrientation.Vertical ? ColliderSize.y : ColliderSize.x) * 0.5f / DistanceStep) * DistanceStep - DistanceStep * 0.3f;
        // Positions fall as the index grows, so the last item is the lowest. It may not rise above
        // -borderShift, and the first item may not drop below +borderShift. The first-item rule is
        // applied last, so it wins when the two rules conflict.
        float to = _positions[_positions.Count - 1] + delta;
        if (to > -borderShift)
        {
            delta += -borderShift - to;
        }

        to = _positions[0] + delta;
        if (to < borderShift)
        {
            delta += borderShift - to;
        }

        return delta;
    }

    protected override void Sort()
    {
        CheckSelectedIndex();
    }

    protected override void SetPositions()
    {
        if (_selectedIndex < 0 || _selectedIndex >= _childs.Count)
        {
            // An out-of-range selection falls back to index 0, which also covers an empty list.
            _selectedIndex = 0;
        }

        // The selected item is placed at the border, and each following index sits one step lower.
        // Example: step 100, y extent 500 and selection 2 give 400, 300, 200, 100 and so on.
        float borderShift = Mathf.Floor(ColliderSize.y * 0.5f / DistanceStep) * DistanceStep;
        for (int i = 0, j = -_selectedIndex; i < _positions.Count; i++, j = i - _selectedIndex)
        {
            _positions[i] = -j * DistanceStep + borderShift;
        }
    }

    public void CorrectSelection()
    {
        Scroll(CorrectDelta(0));
        SetSelection(_selectedIndex);
    }
}
