/*
 * A faction report that draws its reputation row as weapon sprites. Load sets a negative spacing
 * and lets the base report load. It then fills the remaining slots up to ten with faint white
 * weapons and adds a war icon, passing whether the war's first turn is the current turn.
 * UpdateValue plays a bubble-and-fade animation across all items when reputation reaches exactly
 * ten.
 */
using UnityEngine;
using TouchScript.Gestures;

public class WarReport : FactionReport {

    public override void Load(Faction faction, Color color, int changes = 0, bool live = true, bool isPassion = false) {
        _offset = -7;
        base.Load(faction, color, changes, live, isPassion);
        // Slots from the current reputation to 9 each get a 15%-opacity white weapon pushed back
        // in z, e.g. reputation 7 adds indices 7, 8 and 9; reputation 10 or more adds none.
        for (int i = faction.Reputation; i < 10; ++i) {
            CreateCross(i, Help.SetOpacity(Color.white, 0.15f)).gameObject.transform.Translate(0, 0, 0.01f);
        }
        CreateStatusIcon("WarIcon", GameSession.Current.Disasters.War.FirstTurn == GameSession.Current.Turns);
    }

    protected override KGUI CreateCross(int index, Color color, bool isGold = false, bool live = false) {
        // Indices past the ten-slot row get no sprite.
        if (index >= 10) {
            return null;
        }
        var cross = new GameObject("W").AddComponent<KSprite>();
        cross.transform.parent = _xPanel.transform;
        // Teal is swapped for red; any other colour is used as given.
        cross.Color = color == Palette.Teal ? Palette.Red : color;
        cross.Load("Atlases/Gameplay/Gameplay", "WarWeapon");
        Items.Add(cross);
        if (index == 0 && !isGold) {
            // The first non-gold sprite's size becomes the spacing unit for later placement.
            xSize = cross.Size;
        }
        if (isGold) {
            if (_faction.Reputation > GameConst.REPUTATION_MAX_TWICE) {
                if (!live) {
                    // Above the doubled maximum, the second row is squeezed to the width of nine
                    // normal steps, e.g. with 50-wide sprites, offset -7 and reputation 29, the
                    // step shrinks from 43 to 21.5.
                    float padding = (xSize.x + _offset) * 9 / (_faction.Reputation - 10 - 1) - xSize.x;
                    cross.transform.localPosition = new Vector3(index * (xSize.x + padding), -xSize.y - _offset * 0.5f, 0);
                } else {
                    // Live additions in that case go to the last normal slot, index 9.
                    cross.transform.localPosition = new Vector3(9 * (xSize.x + _offset), -xSize.y - _offset * 0.5f, 0);
                }
            } else {
                // Gold items form a second row one sprite height lower.
                cross.transform.localPosition = new Vector3(index * (xSize.x + _offset), -xSize.y - _offset * 0.5f, 0);
            }
        } else {
            cross.transform.localPosition = new Vector3(index * (xSize.x + _offset), 0, 0);
        }
        return cross;
    }

    public override int UpdateValue(int changes = 0, bool live = true, bool fromPlague = false) {
        int result = base.UpdateValue(changes, live, fromPlague);
        if (_faction.Reputation == 10) {
            PlayCompleteAnimation();
        }
        return result;
    }

    [ContextMenu("Play complete animation")]
    public void PlayCompleteAnimation() {
        // Items bubble in turn 0.05 s apart, starting at 0.4 s; each gets a same-coloured clone
        // faded over lTime (1.3 s for ten items) and destroyed afterwards.
        float lTime = Items.Count * 0.05f + 0.8f;
        for (int i = 0; i < Items.Count; i++) {
            Animations.Bubble(Items[i], 0.5f, i * 0.05f + 0.4f);
            var clone = new GameObject("x").AddComponent<KSprite>();
            clone.transform.SetParent(Items[i].transform, false);
            clone.transform.Translate(0, 0, 0.1f);
            clone.Color = Items[i].Color;
            clone.Load("Atlases/Gameplay/Gameplay", "WarWeapon");
            Animations.FadeOnCam(clone, lTime, delegate {
                Destroy(clone.gameObject);
            });
        }
    }

}
