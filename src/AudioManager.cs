using UnityEngine;
using external;

/// <summary>
/// Plays the background music and the sound effects from Resources/Sounds; music and effects can
/// each be switched off, and the choice is kept in PlayerPrefs.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private const string KEY_ENABLE_BGM = "IsEnableBGM";
    private const string KEY_ENABLE_SFX = "IsEnableSFX";
    private const string SOUND_FOLDER = "Sounds/";

    private AudioSource m_MusicSource;
    private AudioSource m_EffectSource;

    public bool IsEnableBGM { get; private set; }
    public bool IsEnableSFX { get; private set; }

    void Awake()
    {
        m_MusicSource = gameObject.AddComponent<AudioSource>();
        m_EffectSource = gameObject.AddComponent<AudioSource>();

        // Both are on for a new player.
        IsEnableBGM = PlayerPrefs.GetInt(KEY_ENABLE_BGM, 1) != 0;
        IsEnableSFX = PlayerPrefs.GetInt(KEY_ENABLE_SFX, 1) != 0;
    }

    public void enableMusic(bool enable)
    {
        IsEnableBGM = enable;
        PlayerPrefs.SetInt(KEY_ENABLE_BGM, enable ? 1 : 0);
        PlayerPrefs.Save();

        if (enable)
            m_MusicSource.Play();
        else
            m_MusicSource.Stop();
    }

    public void enableSFX(bool enable)
    {
        IsEnableSFX = enable;
        PlayerPrefs.SetInt(KEY_ENABLE_SFX, enable ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// While music is off the clip is only set, so switching music on later plays it.
    /// </summary>
    public static void playBackgroundMusic(string name, bool loop)
    {
        AudioManager audio = getInstance();
        audio.m_MusicSource.clip = Resources.Load<AudioClip>(SOUND_FOLDER + name);
        audio.m_MusicSource.loop = loop;

        if (audio.IsEnableBGM)
            audio.m_MusicSource.Play();
    }

    public static void SetVolumeBackgroundMusic(float volume)
    {
        getInstance().m_MusicSource.volume = volume;
    }

    public bool isBGMPlaying()
    {
        return m_MusicSource.isPlaying;
    }

    public static void playEffect(string name)
    {
        AudioManager audio = getInstance();
        if (audio.IsEnableSFX)
            audio.m_EffectSource.PlayOneShot(Resources.Load<AudioClip>(SOUND_FOLDER + name));
    }
}
