/*
 * Plays effects by clip name through one AudioSource. instance is set to the last SoundManager
 * awoken, and every clip whose name matches plays.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource audioSFX;
    public AudioClip[] arrSFX;

    void Awake()
    {
        instance = this;
    }

    public void PlayAudioSFX(string nama)
    {//play clip sesuai nama
        for (int i = 0; i < arrSFX.Length; i++)
        {
            if (arrSFX[i].name == nama)
            {
                audioSFX.PlayOneShot(arrSFX[i]);
            }
        }
    }
}
