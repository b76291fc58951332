using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Display the current target to reach (+points)
/// </summary>
[System.Serializable]
public class TargetView : MonoBehaviour
{
    /// <summary>
    /// Slots 0 and 3 hide themselves when they hold the same type as slots 1 and 2, so each colour
    /// shows once.
    /// </summary>
    public int TargetIndex = 0;

    private Image _image;
    private GameManager _gameManager;
    private StyleHolder _styleHolder;
    private Animator _animator;
    private Tile.Type _currentType;

    /// <summary>
    /// Get the Image component and the StyleHolder instance
    /// </summary>
    private void Awake()
    {
        _gameManager = FindObjectOfType<GameManager>();
        _styleHolder = FindObjectOfType<StyleHolder>();
        _image = GetComponent<Image>();
        _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Show the good color of the tile corresponding to the current target, animate the switch of the color target
    /// </summary>
    void Update()
    {
        if (!_gameManager.IsPlaying())
        {
            // Hiding the image while not playing makes the next game enable it again and replay
            // the pop animation.
            _image.enabled = false;
            return;
        }
        // Get type
        var type = _gameManager.GetTarget(this.TargetIndex).TileType;
        // If it could appear twice depending on mode
        if (this.TargetIndex == 0 && type == _gameManager.GetTarget(1).TileType)
        {
            // Hidden while slot 1 holds the same type.
            _image.enabled = false;
            return;
        }
        if (this.TargetIndex == 3 && type == _gameManager.GetTarget(2).TileType)
        {
            // Hidden while slot 2 holds the same type.
            _image.enabled = false;
            return;
        }
        // If already enabled and has the same type
        if (_image.enabled && _currentType == type)
        {
            // The pop animation fires only when the type changes or the image was just hidden.
            return;
        }
        // Save the type
        _currentType = type;
        // Update Color
        _image.color = _styleHolder.GetTileStyle(type).TileColor;
        // Enable image
        _image.enabled = true;
        // Animate change of color
        _animator.SetTrigger("TargetPop");
    }
}
