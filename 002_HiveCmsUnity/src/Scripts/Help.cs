/*
 * Static helpers and extension methods: money formatting, setters and offsets for colors and
 * vectors, easing curves, parsing with defaults, scene and UI lookups, and list utilities. Color
 * and the vectors are structs, so these extensions change a copy and return it, and callers must
 * use the return value. Shuffle draws from the lazily created shared Random.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Help
{
    private static System.Random _random;

    /// <summary>
    /// A Vector3 literal converted implicitly to Vector2, dropping z; 90 by 90.
    /// </summary>
    public static readonly UnityEngine.Vector2 TouchAreaMinSize = new UnityEngine.Vector3(90f, 90f);

    /// <summary>
    /// Groups of three digits separated by dots; the field is public and mutable, so changing it
    /// changes all money text.
    /// </summary>
    public static NumberFormatInfo MoneyFormat = new NumberFormatInfo
    {
        NumberGroupSizes = new[] {3},
        NumberGroupSeparator = "."
    };

    public static string FormatMoney(int money)
    {
        // From 10,000,000 up, whole millions with a KK suffix; integer division truncates, so
        // 12,345,678 shows as 12KK while 1234567 shows as 1.234.567.
        if (money >= 10000000)
        {
            return (money / 1000000).ToString("N0", MoneyFormat) + "KK";
        }
        else
        {
            return money.ToString("N0", MoneyFormat);
        }
    }

    public static System.Random Random
    {
        get
        {
            if (_random == null)
                _random = new System.Random();
            return _random;
        }
    }

    public static UnityEngine.Color SetOpacity(this UnityEngine.Color c, float a)
    {
        c.a = a;
        return c;
    }

    public static UnityEngine.Vector3 Translate(this UnityEngine.Vector3 vector, float dx, float dy, float dz)
    {
        vector.x += dx;
        vector.y += dy;
        vector.z += dz;
        return vector;
    }

    public static UnityEngine.Vector3 Translate(this UnityEngine.Vector3 vector, UnityEngine.Vector3 delta)
    {
        vector.x += delta.x;
        vector.y += delta.y;
        vector.z += delta.z;
        return vector;
    }

    public static UnityEngine.Vector3 Translate(this UnityEngine.Vector3 vector, UnityEngine.Vector2 delta)
    {
        vector.x += delta.x;
        vector.y += delta.y;
        return vector;
    }

    public static UnityEngine.Vector2 Translate(this UnityEngine.Vector2 vector, float dx, float dy)
    {
        vector.x += dx;
        vector.y += dy;
        return vector;
    }

    public static UnityEngine.Vector2 Translate(this UnityEngine.Vector2 vector, UnityEngine.Vector2 delta)
    {
        vector.x += delta.x;
        vector.y += delta.y;
        return vector;
    }

    /// <summary>
    /// The result's z is dz itself, since a Vector2 has no z to offset.
    /// </summary>
    public static UnityEngine.Vector3 Translate(this UnityEngine.Vector2 vector, float dx, float dy, float dz)
    {
        return new UnityEngine.Vector3(vector.x + dx, vector.y + dy, dz);
    }

    public static UnityEngine.Vector3 SetX(this UnityEngine.Vector3 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    public static UnityEngine.Vector3 SetY(this UnityEngine.Vector3 vector, float y)
    {
        vector.y = y;
        return vector;
    }

    public static UnityEngine.Vector3 SetZ(this UnityEngine.Vector3 vector, float z)
    {
        vector.z = z;
        return vector;
    }

    public static UnityEngine.Vector2 SetX(this UnityEngine.Vector2 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    public static UnityEngine.Vector2 SetY(this UnityEngine.Vector2 vector, float y)
    {
        vector.y = y;
        return vector;
    }

    /// <summary>
    /// Parses with System.Version, which throws on malformed strings.
    /// </summary>
    public static Version ToVersion(this string v)
    {
        return new Version(v);
    }

    public static IEnumerable<T> GetEnumValues<T>()
    {
        return Enum.GetValues(typeof (T)).Cast<T>();
    }

    /// <summary>
    /// min is tested first, so when min exceeds max, a val below min returns min.
    /// </summary>
    public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
    {
        if (val.CompareTo(min) < 0)
            return min;
        if (val.CompareTo(max) > 0)
            return max;
        return val;
    }

    public static float Normalize(this float val, ref float prev)
    {
        // Exponential smoothing: val 10 with prev 0 gives current 1, returns 0.5 (midpoint of new
        // and old), and stores 1 in prev.
        float current = val * 0.1f + prev * 0.9f;
        float lerped = Mathf.Lerp(current, prev, 0.5f);
        prev = current;
        return lerped;
    }

    public static string ToHex(this UnityEngine.Color c)
    {
        // Color32 maps each channel to 0–255; opaque white gives #FFFFFFFF, with alpha last.
        UnityEngine.Color32 color32 = c;
        return string.Format("#{0}{1}{2}{3}", color32.r.ToString("X2"), color32.g.ToString("X2"),
            color32.b.ToString("X2"), color32.a.ToString("X2"));
    }

    public static float LerpOut(float a, float b, float t)
    {
        t = t.Clamp(0f, 1f);
        // Sine ease-out: fast start, slow finish; t 0.5 lands about 0.707 of the way.
        return Mathf.Lerp(a, b, Mathf.Sin(t * Mathf.PI * 0.5f));
    }

    public static float LerpIn(float a, float b, float t)
    {
        t = t.Clamp(0f, 1f);
        // Cosine ease-in: t 0.5 lands about 0.293 of the way.
        return Mathf.Lerp(a, b, 1f - Mathf.Cos(t * Mathf.PI * 0.5f));
    }

    public static float LerpInOut(float a, float b, float t)
    {
        t = t.Clamp(0f, 1f);
        // Smoothstep 3t²−2t³: zero slope at both ends, exactly 0.5 at the midpoint.
        return Mathf.Lerp(a, b, t * t * (3f - 2f * t));
    }

    public static float LerpInOutSmooth(float a, float b, float t)
    {
        t = t.Clamp(0f, 1f);
        // Smootherstep 6t⁵−15t⁴+10t³: slope and curvature are both zero at the ends.
        return Mathf.Lerp(a, b, t * t * t * (t * (6f * t - 15f) + 10f));
    }

    public static UnityEngine.Color Shift(this UnityEngine.Color c, float shift)
    {
        // Each RGB channel moves by shift and is clamped to 0–1, and alpha is kept: (0.9, 0.5,
        // 0.1) shifted by 0.2 gives (1, 0.7, 0.3).
        return new UnityEngine.Color(Clamp(c.r + shift, 0f, 1f), Clamp(c.g + shift, 0f, 1f),
            Clamp(c.b + shift, 0f, 1f), c.a);
    }

    /// <summary>
    /// Returns the first T whose GameObject is in the scene, which need not be a root object; an
    /// unloaded scene or no match gives null.
    /// </summary>
    public static T GetRootComponent<T>(this Scene scene) where T : MonoBehaviour
    {
        if (scene.isLoaded)
        {
            foreach (var go in UnityEngine.Object.FindObjectsOfType<T>())
            {
                if (go.gameObject.scene == scene)
                {
                    return go;
                }
            }

            // Second pass also finds inactive objects; assets in this list are in no loaded scene,
            // so they fail the scene test.
            foreach (var go in Resources.FindObjectsOfTypeAll<T>())
            {
                if (go.gameObject.scene == scene)
                {
                    return go;
                }
            }
        }

        return null;
    }

    public static void FillParent(this Transform transform)
    {
        // Anything other than a RectTransform is left untouched; otherwise the anchors stretch to
        // the parent's corners and the offsets are zeroed.
        var rectTransform = transform as RectTransform;
        if (rectTransform != null)
        {
            rectTransform.anchorMin = UnityEngine.Vector2.zero;
            rectTransform.anchorMax = new UnityEngine.Vector2(1f, 1f);
            rectTransform.offsetMax = UnityEngine.Vector2.zero;
            rectTransform.offsetMin = UnityEngine.Vector2.zero;
            rectTransform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
        }
    }

    public static void SafeDestroy(this UnityEngine.Object o)
    {
        // Object.Destroy takes effect after the current frame's update, not at once.
        UnityEngine.Object.Destroy(o);
    }

    public static T LastItem<T>(this IList<T> collection)
    {
        // An empty collection is indexed at -1.
        return collection[collection.Count - 1];
    }

    public static T LastItemOrDefault<T>(this IList<T> collection, T defaultValue)
    {
        return collection.Count == 0 ? defaultValue : collection[collection.Count - 1];
    }

    public static string ToFirstUpper(this string text)
    {
        // Null or empty gives an empty string; "hELLO" becomes "Hello", with current-culture
        // casing.
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        if (text.Length < 2)
            return text.ToUpper();
        var firstChar = text.First();
        return firstChar.ToString().ToUpper() + text.Substring(1).ToLower();
    }

    public static float ParseFloat(string str, float defaultValue = 0.0f)
    {
        // Commas become dots, so "1,5" parses as 1.5, but "1,234.5" becomes "1.234.5" and fails,
        // giving defaultValue; str must not be null.
        str = str.Replace(',', '.');
        float result;
        return float.TryParse(str, NumberStyles.Any,
            new NumberFormatInfo() {NumberDecimalSeparator = "."}, out result)
            ? result
            : defaultValue;
    }

    public static int ParseInt(string str, int defaultValue = 0)
    {
        int result;
        // Uses the current culture; null or malformed input gives defaultValue.
        return int.TryParse(str, out result) ? result : defaultValue;
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        // Fisher–Yates from the end: each position i swaps with a random k in 0..i, so every order
        // has equal chance with a uniform generator.
        var i = list.Count;
        while (i > 1)
        {
            i--;
            var k = Random.Next(i + 1);
            var temp = list[k];
            list[k] = list[i];
            list[i] = temp;
        }
    }

    public static bool AddExclusive<T>(this IList<T> list, T element)
    {
        // Linear Contains check; the return value tells whether the element was added.
        if (!list.Contains(element))
        {
            list.Add(element);
            return true;
        }

        return false;
    }
}
