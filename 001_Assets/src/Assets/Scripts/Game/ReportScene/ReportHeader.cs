/*
 * Shows the turn's fee as a counter at the top of the report, green when positive, red when
 * negative and teal at zero, with a plus sign on positive values.
 */
using System;
using Alpha;
using UnityEngine;

public class ReportHeader : KGUI
{
  private KCounterText _fee;

  private int TB_MARGIN = 30;

  private Alpha.Action _colorAction;

  public int Value
  {
    get { return _fee.Value; }
    set
    {
      // Recolors only when the sign changes: 0 to 50 turns green, 50 to 80 keeps the color, and 80
      // to -20 turns red. Any running color animation is stopped first.
      if ((_fee.Value > 0 && value <= 0) || (_fee.Value < 0 && value >= 0) || (_fee.Value == 0 && value != 0))
      {
        if (_colorAction != null)
          _fee.StopAction(_colorAction);
        _colorAction = Animations.ApplyColor(_fee, value > 0 ? Palette.MoneyGreen : value < 0 ? Palette.Red : Palette.TealLight, 0, null, () => _colorAction = null);
      }

      _fee.ChangeValue(value);
    }
  }

  public ReportHeader() { }

  public override void Load()
  {
    throw new NotSupportedException("ReportHeader: Loading without parameters not supported!");
  }

  public void Load(int value)
  {
    _fee = new GameObject("Fee").AddComponent<KCounterText>();
    _fee.transform.parent = transform;
    _fee.FontPath = "Fonts/PT_Sans-Regular";
    _fee.FontSize = 54;
    _fee.Formatter = Formatter;
    _fee.Value = value;
    _fee.Load();
    _fee.transform.localPosition = new Vector3(0, 8, -4f);
    _fee.Color = value > 0 ? Palette.MoneyGreen : value < 0 ? Palette.Red : Palette.TealLight;

    _isLoaded = true;
  }

  private static string Formatter(int value)
  {
    return (value > 0 ? "+ " : "") + Help.FormatMoney(value);
  }

  public void AnimateIn(float delay)
  {
    Animations.HorizontalFlipIn(this, delay, null, 1f);
  }

  public void AnimateOut(float delay, System.Action callback = null)
  {
    Animations.HorizontalFlipOut(this, delay, callback);
  }

  /// <summary>
  /// Full screen width; the height is the counter plus TB_MARGIN above and below, and ReportControl
  /// uses it to place the table.
  /// </summary>
  public override Vector2 Size
  {
    get { return new Vector2(DScreen.Size.x, _fee.Size.y + TB_MARGIN * 2); }
  }
}
