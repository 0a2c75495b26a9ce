using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icon of an effect in the buff bar, filled by the share of its time left.
/// </summary>
public class EffectIcon : MonoBehaviour
{
    public Image image;

    public IEffect effect { get; private set; }

    public void Init(IEffect effect)
    {
        this.effect = effect;
        image.sprite = effect.icon;
        Update();
    }

    void Update()
    {
        // Permanent effects (time 0) stay full.
        if (effect != null && effect.time > 0)
            image.fillAmount = effect.timeReal / effect.time;
    }
}
