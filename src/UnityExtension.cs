/*
 * Helpers that skip a call when a delegate or disposable is null, format ints and colours as text
 * with fixed rules, and shorten common Unity transform and component chores. The methods share no
 * state, and only ToRGBHex calls another helper (the private ToByte).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Extension methods of the game's own code. In the global namespace, as callers in BaseFrame,
/// DorteTor and the global namespace use them without importing a namespace.
/// </summary>
public static class UnityExtension
{
    public static void CallSafe(this Action action)
    {
        // A delegate with no subscribers is null, so the call is skipped; an exception thrown by a
        // subscriber still propagates to the caller.
        if (action != null)
            action();
    }

    public static void CallSafe<T>(this Action<T> action, T arg)
    {
        if (action != null)
            action(arg);
    }

    public static void CallSafe<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null)
            action(arg1, arg2);
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
            action(item);
    }

    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public static void DisposeSafe(this IDisposable disposable)
    {
        if (disposable != null)
            disposable.Dispose();
    }

    /// <summary>12345 gives "12,345".</summary>
    public static string GetThousandCommaText(this int value)
    {
        // "#,0" groups thousands and always prints at least one digit, and the invariant culture
        // keeps the separator a comma on any device locale; 0 gives "0" and -1234567 gives
        // "-1,234,567".
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static RectTransform rectTransform(this Component component)
    {
        // The as cast gives null when the component's transform is a plain Transform rather than a
        // RectTransform.
        return component.transform as RectTransform;
    }

    public static T AddOrGetComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        // A new component is added only when none is found, so repeated calls return the same
        // component instead of stacking duplicates.
        if (component == null)
            component = gameObject.AddComponent<T>();
        return component;
    }

    /// <summary>"#RRGGBB", as rich text's color tag takes it.</summary>
    public static string ToRGBHex(this Color color)
    {
        // Alpha is dropped. For example, Color(1, 0.5, 0) maps to 255, 128 and 0, which gives
        // "#FF8000".
        return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
    }

    private static byte ToByte(float value)
    {
        // Clamp01 stops values outside 0..1 from overflowing the byte cast. Math.Round rounds
        // exact halves to even, so 0.5 becomes 127.5 and then 128.
        return (byte)Math.Round(Mathf.Clamp01(value) * 255f);
    }

    /// <summary>Puts the transform under parent with zero position and rotation and unit scale.</summary>
    public static void SetParentLocalReset(this Transform transform, Transform parent)
    {
        // Passing false keeps the local values instead of the world pose, and the next three lines
        // overwrite them, so the result is exactly the parent's origin.
        transform.SetParent(parent, false);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static Canvas GetCanvas(this RectTransform rectTransform)
    {
        // The search starts at this object and walks up its ancestors, so it returns the nearest
        // Canvas, which may be a nested one, or null if there is none.
        return rectTransform.GetComponentInParent<Canvas>();
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        // localPosition returns a copied struct, so the copy is edited and then assigned back;
        // assigning to transform.localPosition.x directly does not compile.
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }
}
