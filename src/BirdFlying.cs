using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled bird that flies up out of the board, alive or dead, then goes back to birdFlyingBox.
/// </summary>
public class BirdFlying : MonoBehaviour
{
    public Animator animator;
    public float EffectTime = 1f;
    public float FlyHeight = 3f;

    public void FlyNow(Jewel jewel, bool death)
    {
        animator.runtimeAnimatorController = Res.res.runtimeAnimatorController[jewel.JewelType];
        animator.Play(death ? "Death" : "Fly");
        Common.common.moveTolocal(gameObject, transform.localPosition + new Vector3(0, FlyHeight, 0), EffectTime, IEEnd());
    }

    IEnumerator IEEnd()
    {
        gameObject.SetActive(false);
        EffectManager.manager.birdFlyingBox.Add(this);
        yield break;
    }
}
