using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show the point which just has been taken
/// </summary>
public class PointView : MonoBehaviour
{
    public Color32 BonusColor;

    private Text _text;
    private Animator _animator;

    /// <summary>
    /// Get Text component and Animator component
    /// </summary>
    public void Awake()
    {
        _text = GetComponent<Text>();
        _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Show +1 with animation and desactive it after 0.5s
    /// </summary>
    public void AnimatePoint(int point)
    {
        _text.text = "+" + point;
        // The colour is set on every call because a pooled view keeps the colour from its last
        // use. Scores of 10 or more use BonusColor.
        if (point >= 10)
        {
            _text.color = BonusColor;
        }
        else
        {
            _text.color = Color.white;
        }

        _animator.SetTrigger("PlusOne");

        // Deactivating after 0.5 s returns the view to the Spawner pool for reuse.
        this.Invoke("Desactive", 0.5f);
    }

    /// <summary>
    /// Desactivate
    /// </summary>
    public void Desactive()
    {
        this.gameObject.SetActive(false);
    }
}
