using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show quicker countdown of the last tile before sending it to the bottom
/// </summary>
[System.Serializable]
public class CountdownView : MonoBehaviour
{
    public Color32 ColorGood;
    public float ValueGood;
    public Color32 ColorOk;
    public float ValueOk;
    public Color32 ColorWarning;

    private Image _fill;

    private float _totalTiming;
    private float _timing;
    private float _lastValue = 1f;

    /// <summary>
    /// Get the Image component
    /// </summary>
    private void Awake()
    {
        _fill = GetComponent<Image>();
    }

    /// <summary>
    /// Update the circle depending on the timing, change color and add pulse
    /// </summary>
    void Update()
    {
        // Get ratio
        _timing -= Time.deltaTime;
        // Before AnimateCountdown runs, both values are 0, so the ratio is NaN or negative
        // infinity and gets clamped to 0.
        float currentPercent = _timing / _totalTiming;
        if (float.IsNaN(currentPercent) || currentPercent < 0f)
        {
            currentPercent = 0f;
        }
        else if(currentPercent > 1f)
        {
            currentPercent = 1f;
        }
        // Check if really update
        if (System.Math.Abs(currentPercent - _lastValue) < 0.001)
        {
            return;
        }
        // The redraw is skipped for changes under 0.001, so the ring and its pulse freeze once the
        // ratio stops moving. The ratio is then squared, so half the time left fills 0.25, and the
        // pulse adds 0 to 0.04.
        _lastValue = currentPercent;
        // Applying percent (try quicked percent)
        currentPercent *= currentPercent;
        // Change fill amout with a pulse
        _fill.fillAmount = currentPercent + (Mathf.Cos(Time.time * 5f) + 1) * 0.02f;
        // Change color
        if (currentPercent >= ValueGood)
        {
            _fill.color = ColorGood;
        }
        else if (currentPercent >= ValueOk)
        {
            // Lerp clamps t to [0,1]. With ValueGood 0.5, ValueOk 0.2 and a ratio of 0.3, t = (0.3
            // - 0.2) / 0.3 = 0.33.
            _fill.color = Color.Lerp(ColorOk, ColorGood, (currentPercent - ValueOk) / (ValueGood - ValueOk));
        }
        else
        {
            _fill.color = Color.Lerp(ColorWarning, ColorOk, currentPercent / ValueOk);
        }
    }

    /// <summary>
    /// Reset time and start
    /// </summary>
    public void AnimateCountdown(float timing)
    {
        _timing = timing;
        _totalTiming = timing;
    }
}
