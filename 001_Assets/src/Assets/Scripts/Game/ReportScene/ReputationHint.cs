/*
 * Lays out a centered row of ReputationIcons, one for each faction with a positive entry in
 * repPattern, and drops them in at random delays of up to 0.5 s.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReputationHint : TransformObject
{
  private List<ReputationIcon> _icons;

  public ReputationHint() { }

  public void Create(int[] repPattern, bool fromLeft)
  {
    _icons = new List<ReputationIcon>();
    for (int i = 0, k = 0; i < GameSession.Current.Factions.Length; i++)
    {
      if (repPattern[i] <= 0)
        continue;
      // k counts shown icons, so every second icon is shaded.
      k++;
      var icon = new GameObject(i.ToString()).AddComponent<ReputationIcon>();
      icon.transform.parent = transform;
      icon.transform.localPosition = new Vector3(0, -2, -.5f);
      icon.Load(GameSession.Current.Factions[i], repPattern[i], k % 2 == 0);
      _icons.Add(icon);
    }

    if (_icons.Count == 0)
      return;

    if (_icons.Count == 2)
    {
      // Two icons are spread apart by half of each other's width plus one unit.
      _icons[0].transform.Translate((_icons[1].Size.x + 1) * .5f, 0, 0);
      _icons[1].transform.Translate((_icons[0].Size.x + 1) * -.5f, 0, 0);
    }
    else
    {
      // Shifts the first icon right by half the row width minus its own; each next icon sits one
      // unit left of the previous. Three 90-wide icons land at 91, 0 and -91.
      _icons[0].transform.Translate((_icons[0].Size.x * _icons.Count + _icons.Count - 1f - _icons[0].Size.x) * .5f, 0, .1f);
      for (var i = 1; i < _icons.Count; i++)
      {
        _icons[i].transform.localPosition = new Vector3(_icons[i - 1].transform.localPosition.x - (_icons[i - 1].Size.x + _icons[i].Size.x) * .5f - 1f, -2, -.5f);
      }
    }
    AnimateIn(fromLeft);
  }

  private void AnimateIn(bool fromLeft)
  {
    for (var i = 0; i < _icons.Count; i++)
    {
      Animations.DropDown(_icons[i], (float)(Help.Random.NextDouble() * .5));
    }
  }
}
