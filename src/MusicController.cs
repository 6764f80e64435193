/*
 * Holds the scene's music source in the static Music, muted on Awake from the stored MUSIC choice;
 * BG_menu swaps in the menu clip and starts it.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController Music;
    public AudioSource audiosource;
    public AudioClip MenuClip;

    void Awake()
    {
        Music = this;
        // Every scene follows the player's choice: 0 on, 1 muted.
        audiosource.mute = PlayerPrefs.GetInt("MUSIC", 0) == 1;
    }

    public void BG_menu()
    {
        audiosource.clip = MenuClip;
        audiosource.Play();
    }
}
