using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allow to blend the background depending on the time left
/// </summary>
[System.Serializable]
public class TimeBackgroundView : MonoBehaviour
{
    public Color32 ColorGood;
    public float ValueGood;
    public Color32 ColorOk;
    public float ValueOk;
    public Color32 ColorWarning;

    private GameManager _gameManager;
    private Image _fill;

    /// <summary>
    /// Get the GameManager and the Image components
    /// </summary>
    private void Awake()
    {
        _fill = this.GetComponent<Image>();
        _gameManager = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Blend the background depending on the remaining time
    /// </summary>
    void Update()
    {
        // Get ratio
        float currentPercent = _gameManager.GetTimeLeft() / (_gameManager.GetTimeMax() - 1f);
        // The divisor is one less than the maximum, matching the clock that shows time minus one.
        // With a max of 61 and 30 left, the ratio is 0.5, squared 0.25 after this check. Values
        // above 1 count as full.
        if (float.IsNaN(currentPercent) || currentPercent < 0f || currentPercent > 1f)
        {
            currentPercent = 1f;
        }
        // Applying percent (try quicked percent)
        currentPercent *= currentPercent;
        // Change color
        if (currentPercent >= ValueGood)
        {
            // Color thresholds are compared against the squared ratio.
            _fill.color = ColorGood;
        }
        else if (currentPercent >= ValueOk)
        {
            _fill.color = Color.Lerp(ColorOk, ColorGood, (currentPercent - ValueOk) / (ValueGood - ValueOk));
        }
        else
        {
            _fill.color = Color.Lerp(ColorWarning, ColorOk, currentPercent / ValueOk);
        }
    }
}
