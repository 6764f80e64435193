using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController Music;
    public AudioSource audiosource;
    public AudioClip MenuClip;

    void Awake()
    {
        Music = this;
    }

    public void BG_menu()
    {
        audiosource.clip = MenuClip;
        audiosource.Play();
    }
}
