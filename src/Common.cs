using UnityEngine;
using System.Collections;

/// <summary>
/// Moves objects over time and then starts the given next step. The moves run on this object,
/// so StopAllCoroutines stops every move in flight.
/// </summary>
public class Common : MonoBehaviour
{
    public static Common common;

    void Awake()
    {
        common = this;
    }

    /// <summary>
    /// Moves the local position to target in the given time.
    /// </summary>
    public void moveTolocal(GameObject obj, Vector3 target, float time, IEnumerator next)
    {
        StartCoroutine(IEMoveTolocal(obj, target, time, next));
    }

    IEnumerator IEMoveTolocal(GameObject obj, Vector3 target, float time, IEnumerator next)
    {
        Vector3 start = obj.transform.localPosition;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            if (obj == null)
                yield break;
            obj.transform.localPosition = Vector3.Lerp(start, target, t / time);
            yield return null;
        }
        obj.transform.localPosition = target;
        if (next != null)
            StartCoroutine(next);
    }

    /// <summary>
    /// Moves the world position to target at the given speed, in units a second.
    /// </summary>
    public void moveEffectTo(GameObject obj, Vector3 target, float speed, IEnumerator next)
    {
        StartCoroutine(IEMoveEffectTo(obj, target, speed, next));
    }

    IEnumerator IEMoveEffectTo(GameObject obj, Vector3 target, float speed, IEnumerator next)
    {
        while (obj != null && obj.transform.position != target)
        {
            obj.transform.position = Vector3.MoveTowards(obj.transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
        if (next != null)
            StartCoroutine(next);
    }

    /// <summary>
    /// Moves a jewel from where it is to the local target at the given speed.
    /// </summary>
    public static IEnumerator moveFromLocal(Jewel jewel, Vector3 target, float speed)
    {
        while (jewel.transform.localPosition != target)
        {
            jewel.transform.localPosition = Vector3.MoveTowards(jewel.transform.localPosition, target, speed * Time.deltaTime);
            yield return null;
        }
    }
}
