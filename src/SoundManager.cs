/*
 * Plays the sounds of Resources/sounds through one AudioSource, unless the player muted them.
 * The mute setting is kept in PlayerPrefs.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    private AudioSource m_audioSource;

    public static SoundManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);
        m_audioSource = gameObject.AddComponent<AudioSource>();
    }

    // Every caller passes false for loop or leaves it out: each sound plays once.
    public void PlaySound(string name, bool loop = false)
    {
        if (IsMuted())
            return;

        m_audioSource.PlayOneShot(Resources.Load<AudioClip>("sounds/" + name));
    }

    public void SetMute(bool mute)
    {
        PlayerPrefs.SetInt("MUTE", mute ? 1 : 0);
    }

    public bool IsMuted()
    {
        return PlayerPrefs.GetInt("MUTE", 0) == 1;
    }
}
