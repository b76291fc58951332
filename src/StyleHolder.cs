using UnityEngine;

/// <summary>
/// Represent how a Tile (cell) has to be displayed
/// </summary>
[System.Serializable]
public class TileStyle
{
    public Tile.Type TileType;
    public Sprite TileSprite;
    public Sprite TileBonus;
    public Color TileColor;
}

/// <summary>
/// Represent how a bonus has to be displayed
/// </summary>
[System.Serializable]
public class BonusStyle
{
    public Tile.Bonus BonusType;
    public Sprite BonusSprite;
}

/// <summary>
/// Contain list of TileStyle and BonusStyle and provide getters for them
/// </summary>
public class StyleHolder : MonoBehaviour
{
    public TileStyle[] TileStyles;
    public BonusStyle[] BonusStyles;

    /// <summary>
    /// Get the good tile style as a reference for getting color etc...
    /// </summary>
    public TileStyle GetTileStyle(Tile.Type type)
    {
        // This is a linear search, so the first entry with a matching type wins if types repeat.
        foreach(var style in TileStyles)
        {
            if(style.TileType == type)
            {
                return style;
            }
        }
        // An unlisted type falls back to the first style. An empty array throws
        // IndexOutOfRangeException.
        return TileStyles[0];
    }

    public BonusStyle GetBonusStyle(Tile.Bonus bonus)
    {
        foreach (var style in BonusStyles)
        {
            if (style.BonusType == bonus)
            {
                return style;
            }
        }
        // An unlisted bonus falls back to the first style, with the same empty-array rule.
        return BonusStyles[0];
    }
}
