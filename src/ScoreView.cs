using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handle the current score
/// </summary>
public class ScoreView : MonoBehaviour
{
    private GameManager _gameManager;
    private Text _text;

    /// <summary>
    /// Get Text component instance and GameManager instance
    /// </summary>
    void Awake()
    {
        _text = GetComponent<Text>();
        _gameManager = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Read score to display it with formatting
    /// </summary>
    void Update()
    {
        var score = _gameManager.GetScore();
        if (score < 1000)
            _text.text = string.Empty + score;
        else
        {
            // The remainder is zero-padded to three digits, so 12005 shows "12,005". Only one
            // separator is added, so 1234567 shows "1234,567".
            var subScore = score % 1000;
            if (subScore < 10)
                _text.text = (score / 1000).ToString() + ",00" + subScore;
            else if (subScore < 100)
                _text.text = (score / 1000).ToString() + ",0" + subScore;
            else
                _text.text = (score / 1000).ToString() + "," + subScore;
        }
    }
}
