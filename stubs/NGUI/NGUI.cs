// Small replacement of the NGUI library: the widgets hold their values; AddChild instantiates a prefab.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public int height { get; set; }

    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
    public Color gradientTop { get; set; }
    public Color gradientBottom { get; set; }
    public bool applyGradient { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; } = string.Empty;
}

public class UIInput : MonoBehaviour
{
    public string value { get; set; } = string.Empty;
    public string defaultText { get; set; } = string.Empty;
}

public class UISlider : MonoBehaviour
{
    public float value { get; set; }
}

public class UIToggle : MonoBehaviour
{
    public bool value { get; set; }

    // A click on the toggle turns it over, as NGUI's does.
    public void OnClick()
    {
        value = !value;
    }
}

public class UIFont
{
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            list.Add(transform.GetChild(i));
        }
        return list;
    }
}

public static class NGUITools
{
    // A new active child of parent, named as the prefab, carrying new instances of the prefab's components.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent.AddChild(prefab.name);
        foreach (Component c in prefab.components.ToArray())
        {
            if (!(c is Transform))
            {
                go.AddComponent(c.GetType());
            }
        }
        return go;
    }
}
