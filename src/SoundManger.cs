/*
 * Plays named clips through one AudioSource at a volume stored in PlayerPrefs; Awake puts the
 * newest instance in Instance, and openSound and closeSound only change the stored volume.
 */
using UnityEngine;

public class SoundManger : MonoBehaviour
{
    public static SoundManger Instance;
    public AudioSource audioSource;
    public AudioClip[] clips;

    /// <summary>
    /// 1 on, 0 off. Kept in PlayerPrefs so the switch survives a restart.
    /// </summary>
    public float volume
    {
        get { return PlayerPrefs.GetFloat("Volume", 1); }
        set
        {
            PlayerPrefs.SetFloat("Volume", value);
            PlayerPrefs.Save();
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void openSound()
    {
        volume = 1;
    }

    public void closeSound()
    {
        volume = 0;
    }

    public void PlaySound(string name)
    {
        // Every clip with a matching name plays; an unknown name plays nothing, and volume 0 still
        // plays silently.
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name == name)
            {
                audioSource.PlayOneShot(clips[i], volume);
            }
        }
    }
}
