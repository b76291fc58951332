using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Display the time left
/// </summary>
[System.Serializable]
public class TimeLeftView : MonoBehaviour
{
    public Color32 ColorGood;
    public float ValueGood;
    public Color32 ColorOk;
    public float ValueOk;
    public Color32 ColorWarning;

    private GameManager _gameManager;
    private Slider _slider;
    private Image _fill;
    /// <summary>
    /// Starting at 1 means a full-time first frame is skipped until the ratio moves.
    /// </summary>
    private float _lastValue = 1f;

    /// <summary>
    /// Get Slider and GameManager instance
    /// </summary>
    private void Awake()
    {
        _slider = GetComponent<Slider>();
        // This relies on the default Slider child names. Renaming "Fill Area" or "Fill" throws
        // NullReferenceException here.
        _fill = this.transform.Find("Fill Area").Find("Fill").GetComponent<Image>();
        _gameManager = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Change value of the slider by modifying the minValue to start growing with pulsate
    /// </summary>
    void Update()
    {
        // Get ratio
        float currentPercent = _gameManager.GetTimeLeft() / (_gameManager.GetTimeMax() - 1f);
        if (float.IsNaN(currentPercent) || currentPercent < 0f || currentPercent > 1f)
        {
            currentPercent = 1f;
        }
        // Check if really update
        if (System.Math.Abs(currentPercent - _lastValue) < 0.001)
        {
            return;
        }
        // The squared ratio maps onto the range from 75 to maxValue. With maxValue 100 and a ratio
        // of 0.5, 0.25 gives 75 + 25 × 0.25 = 81.25, with a pulse of ±1% of that span.
        _lastValue = currentPercent;
        // Applying percent (try quicked percent)
        currentPercent *= currentPercent;
        // Update slider
        _slider.value = 75f + (_slider.maxValue - 75f) * (currentPercent + Mathf.Cos(Time.time * 5f) * 0.01f);
        // Change color
        if (currentPercent >= ValueGood)
        {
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
