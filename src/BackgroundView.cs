using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allow to display background color and its brightness to get crazy with remaining time
/// </summary>
[System.Serializable]
public class BackgroundView : MonoBehaviour
{
    public Color32 ColorGood;
    public Color32 ColorWarning;

    private Camera _gameCamera;
    private GameManager _gameManager;

    /// <summary>
    /// Get the main camera and the gamemanager instance
    /// </summary>
    private void Awake()
    {
        _gameCamera = GetComponent<Camera>();
        _gameManager = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Show a good color before playing, otherwise show a bad color depending on the remaining time
    /// </summary>
    void Update()
    {
        if (!_gameManager.IsPlaying())
        {
            _gameCamera.backgroundColor = ColorGood;
            return;
        }
        // Get ratio
        float currentPercent = _gameManager.GetTimeLeft() / 10f;
        // Time is measured against a fixed 10 seconds, so darkening starts only in the last 10
        // seconds. More time left counts as full.
        if(float.IsNaN(currentPercent) || currentPercent < 0f || currentPercent > 1f)
        {
            currentPercent = 1f;
        }
        // For example, 5 s left gives 0.5, squared 0.25, so the blend is 0.75 toward warning, plus
        // a pulse of 0 to 0.1.
        currentPercent = 1f - currentPercent * currentPercent; // For smoothing bad color process
        // Pulsate background between ColorGood and ColorWarning
        _gameCamera.backgroundColor = Color.Lerp(ColorGood, ColorWarning, currentPercent + (1 + Mathf.Cos(Time.time)) * 0.05f);
    }
}
