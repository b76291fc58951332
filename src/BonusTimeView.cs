using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bonus time string appearance
/// </summary>
public class BonusTimeView : MonoBehaviour
{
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
    /// Show + point with animation and desactive it after 1s
    /// </summary>
    public void AnimateBonus(int point)
    {
        // The apostrophe marks seconds, so 3 shows "+ 3'".
        _text.text = "+ " + point + "'";
        _animator.SetTrigger("BonusTime");
        // Deactivating after 1 s hands the object back to the Spawner pool, which reuses only
        // inactive objects.
        this.Invoke("Desactive", 1f);
    }

    /// <summary>
    /// Desactivate
    /// </summary>
    public void Desactive()
    {
        this.gameObject.SetActive(false);
    }
}
