/*
 * Plays sound effects through one shared AudioSource reached by the static Sound, muted on Awake
 * from the stored SOUND choice; SoundON and SoundMute change only this run and store nothing.
 */
using UnityEngine;

public enum ClipName { Fusion, IceCrash, LifeAdd, HeartAdd, StartTrap };

public class SoundController : MonoBehaviour
{
    public static SoundController Sound;
    public AudioSource audiosource;
    /// <summary>
    /// One clip for each ClipName, in its order.
    /// </summary>
    public AudioClip[] Clips;

    void Awake()
    {
        Sound = this;
        // Every scene follows the player's choice: 0 on, 1 muted.
        audiosource.mute = PlayerPrefs.GetInt("SOUND", 0) == 1;
    }

    public void SoundON()
    {
        audiosource.mute = false;
    }

    public void SoundMute()
    {
        audiosource.mute = true;
    }

    public void Play(ClipName clip)
    {
        // A ClipName's int value indexes Clips, so Clips needs one entry per enum member in order:
        // StartTrap, the fifth, needs five clips.
        audiosource.PlayOneShot(Clips[(int)clip]);
    }

    public void Fusion()
    {
        Play(ClipName.Fusion);
    }

    public void IceCrash()
    {
        Play(ClipName.IceCrash);
    }

    public void LifeAdd()
    {
        Play(ClipName.LifeAdd);
    }

    public void StartTrap()
    {
        Play(ClipName.StartTrap);
    }
}
