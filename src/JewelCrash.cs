using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled effect. When its effect time is over it hides and goes back to the EffectManager list
/// named by box; a crash that carries a jewel first sends that jewel's energy to the gauge.
/// </summary>
public class JewelCrash : MonoBehaviour
{
    public enum Box { JEWELCRASH, BOOM, BONUS, SET, SCORE, ICECRASH, ROCKETFIRE, EGG };
    public Box box;
    public float EffectTime = 0.5f;
    public Animator animator;
    /// <summary>
    /// The score text, on score effects.
    /// </summary>
    public TextMesh Score;
    public Jewel jewel;
    public bool removeEnergy;

    void OnEnable()
    {
        StartCoroutine(IEEnd());
    }

    IEnumerator IEEnd()
    {
        yield return new WaitForSeconds(EffectTime);
        EffectManager manager = EffectManager.manager;
        if (jewel != null && !removeEnergy)
            manager.AddEnergy(jewel);
        jewel = null;
        switch (box)
        {
            case Box.JEWELCRASH: manager.JewelCrashBox.Add(this); break;
            case Box.BOOM: manager.BoomBox.Add(this); break;
            case Box.BONUS: manager.BonusEffectBox.Add(this); break;
            case Box.SET: manager.SetBox.Add(this); break;
            case Box.ICECRASH: manager.IceCrashBox.Add(this); break;
            case Box.ROCKETFIRE: manager.Rocketfire.Add(gameObject); break;
            case Box.EGG: manager.EggCrashBox.Add(gameObject); break;
            case Box.SCORE:
                // The score text sits in a parent that Score shows and moves.
                manager.ScoreBox.Add(this);
                transform.parent.gameObject.SetActive(false);
                yield break;
        }
        gameObject.SetActive(false);
    }
}
