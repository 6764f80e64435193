using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled magic circle shown where a jewel changes; it goes back to EffectManager.magicEffect
/// when its effect time is over.
/// </summary>
public class MagicEffect : MonoBehaviour
{
    public SpriteRenderer Render;
    public float EffectTime = 1f;

    void OnEnable()
    {
        StartCoroutine(IEEnd());
    }

    IEnumerator IEEnd()
    {
        yield return new WaitForSeconds(EffectTime);
        EffectManager.manager.magicEffect.Add(this);
        gameObject.SetActive(false);
    }
}
