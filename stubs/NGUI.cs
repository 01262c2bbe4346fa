// Stand-in for the NGUI plug-in (not shipped here): widgets with text and alpha, an alpha tween,
// onClick delegates and the localization table, with the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>What a panel and a widget share: an alpha that hides them and what they hold at 0.</summary>
public class UIRect : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIPanel : UIRect { }

public class UIWidget : UIRect { }

public class UISprite : UIWidget { }

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UIProgressBar : UIWidget
{
    public float value;
}

/// <summary>While enabled, moves the alpha of the widget on its object from `from` to `to` over duration seconds.</summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f, to = 1f, duration = 1f;
    float factor;
    bool forward = true;

    void Sample() => GetComponent<UIRect>().alpha = Mathf.Lerp(from, to, factor);

    public void ResetToBeginning()
    {
        factor = forward ? 0f : 1f;
        Sample();
    }

    public void Play(bool forward)
    {
        this.forward = forward;
        enabled = true;
    }

    public void PlayForward() => Play(true);

    void Update()
    {
        factor = Mathf.Clamp(factor + (forward ? 1 : -1) * Time.deltaTime / duration, 0, 1);
        Sample();
        if (factor == (forward ? 1 : 0)) enabled = false;
    }
}

/// <summary>A target's method, run by name.</summary>
public class EventDelegate
{
    readonly MonoBehaviour target;
    readonly string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray())
            d.target.GetType().GetMethod(d.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                .Invoke(d.target, null);
    }
}

/// <summary>Looks keys up in the game's Resources/Localization.csv (header KEY,English).</summary>
public static class Localization
{
    static Dictionary<string, string> table;

    public static string Get(string key)
    {
        table ??= File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv"))
            .Skip(1).Select(l => l.Split(',', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        return table.TryGetValue(key, out var value) ? value : key;
    }
}
