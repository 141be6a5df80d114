/*
 * Builds and holds one FactionReport per faction in display order, stacked downward by
 * FactionReport.Height, and staggers their flip animations; ReportControl reaches the rows through
 * its indexer.
 */
using Alpha;
using Hive.NativeDialogs;
using UnityEngine;

public class ReportTable : TransformObject
{
  private FactionReport[] _items;

  public ReportTable() { }

  public FactionReport this[int i]
  {
    get { return _items[i]; }
    set { _items[i] = value; }
  }

  public int Length
  {
    get { return _items.Length; }
  }

  public int Height
  {
    get { return FactionReport.Height * GameSession.Current.Factions.Length; }
  }

  public int Count
  {
    // Unlike Length, this can be read before Create and then returns 0.
    get { return _items == null ? 0 : _items.Length; }
  }

  public void Create(Faction passionFaction, int[] changes, bool live = true)
  {
    _items = new FactionReport[GameSession.Current.Factions.Length];
    for (var i = 0; i < _items.Length; i++)
    {
      var f = GameSession.Current.Factions.Ordered(i);
      // During a war the military faction gets a WarReport row.
      if (GameSession.Current.Disasters.War.IsActive && f == GameSession.Current.Factions.Military)
        _items[i] = new GameObject(f + " (" + i + ") [WAR]").AddComponent<WarReport>();
      else
        _items[i] = new GameObject(f + " (" + i + ")").AddComponent<FactionReport>();
      _items[i].transform.parent = transform;
      _items[i].transform.localPosition = new Vector3(0, FactionReport.Height * -i, -.1f);
      
      // changes is indexed by faction, so ORDER[i] picks the delta for display row i; a null array
      // gives every row 0.
      _items[i].Load(f, Palette.WhiteTransparent, changes == null ? 0 : changes[Factions.ORDER[i]], live, passionFaction != null && passionFaction == f);
    }
  }

  public void AnimateIn(float delay)
  {
    // Row i starts at delay * (i + 2), top row first.
    for (var i = 0; i < _items.Length; i++)
      Animations.HorizontalFlipIn(_items[i], delay * (i + 2), null, 1f);
  }

  public void AnimateOut(float delay)
  {
    // Bottom row leaves first and without delay.
    for (int i = _items.Length - 1, step = 0; i >= 0; i--, step++)
      Animations.HorizontalFlipOut(_items[i], delay * step);
  }
}
