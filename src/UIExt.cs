using UnityEngine;

/// <summary>
/// Find tagged children and change the brightness of colours
/// </summary>
public static class UIExt
{
    /// <summary>
    /// Get the first GameObject below the parent, depth first, with this tag, or null
    /// </summary>
    public static GameObject FindObjectWithTag(Transform parent, string tag)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            var child = parent.GetChild(i);
            var found = child.gameObject.tag == tag ? child.gameObject : FindObjectWithTag(child, tag);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Set the renderer to the grey of this brightness, keeping its alpha
    /// </summary>
    public static void SetBrightness(SpriteRenderer renderer, float brightness)
    {
        renderer.color = new Color(brightness, brightness, brightness, renderer.color.a);
    }

    /// <summary>
    /// Get the color with red, green and blue multiplied by the brightness, keeping its alpha
    /// </summary>
    public static Color ChangeBrightness(Color color, float brightness)
    {
        return new Color(color.r * brightness, color.g * brightness, color.b * brightness, color.a);
    }
}
