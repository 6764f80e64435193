using UnityEngine;
using System.Collections;

/// <summary>
/// The idle timer: after IdleTime seconds of play without a move, Supporter shows a hint.
/// </summary>
public class Help : MonoBehaviour
{
    public static Help help;
    public float IdleTime = 5f;

    void Awake()
    {
        help = this;
    }

    public void HelpStart()
    {
        StopAllCoroutines();
        StartCoroutine(IEHelp());
    }

    IEnumerator IEHelp()
    {
        yield return new WaitForSeconds(IdleTime);
        if (GameController.action.gameState == Valuables.GameState.PLAYING)
            Supporter.sp.GetSupport(true);
    }

    /// <summary>
    /// isStop stops the idle timer.
    /// </summary>
    public void DiableHelp(bool isStop)
    {
        if (isStop)
            StopAllCoroutines();
    }
}
