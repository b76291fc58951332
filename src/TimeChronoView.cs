using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show the chrono integer value
/// </summary>
public class TimeChronoView : MonoBehaviour
{
    private GameManager _gameManager;
    private Text _text;

    /// <summary>
    /// Get the Text and the GameManager components
    /// </summary>
    private void Awake()
    {
        _gameManager = FindObjectOfType<GameManager>();
        _text = this.GetComponent<Text>();
    }

    /// <summary>
    /// Update the string
    /// </summary>
    void Update()
    {
        // One second is subtracted, the cast floors the result, and it is clamped at 0, so 10.7 s
        // left shows " 9'".
        _text.text = " " + (int)Mathf.Max(_gameManager.GetTimeLeft() - 1, 0f) + "'";
    }
}
