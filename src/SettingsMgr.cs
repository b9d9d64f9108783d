/*
 * Keeps the sound and vibration switches and plays sounds and haptics only while the matching
 * switch is on. Each switch is written to LocalSave whenever it is set. Init must run first
 * because it reads both switches and creates the AudioSource. Until Init runs, OpenMusic is false
 * and audioSource is null, so PlaySound does nothing.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

/// <summary>
/// 设置：声音与震动开关（存档）。音效和震动只在各自开关打开时播放。
/// </summary>
public class SettingsMgr : Singleton<SettingsMgr>
{
    private const string OPEN_MUSIC_KEY = "Open_Music";
    private const string OPEN_VIBRATE_KEY = "Open_Vibrate";
    private const string SOUND_FOLDER = "Sound/";

    private bool m_openMusic;
    public bool OpenMusic
    {
        get => m_openMusic;
        // Setting the property also saves it, whereas Init sets the field directly so that loading
        // does not write the value back.
        set
        {
            m_openMusic = value;
            LocalSave.SetBool(OPEN_MUSIC_KEY, value);
        }
    }

    private bool m_openVibrate;
    public bool OpenVibrate
    {
        get => m_openVibrate;
        set
        {
            m_openVibrate = value;
            LocalSave.SetBool(OPEN_VIBRATE_KEY, value);
        }
    }

    private AudioSource audioSource;

    public void Init()
    {
        // Both switches are on for a new save.
        m_openMusic = LocalSave.GetBool(OPEN_MUSIC_KEY, true);
        m_openVibrate = LocalSave.GetBool(OPEN_VIBRATE_KEY, true);

        // 音效挂在一个不可见、切场景不销毁的物体上
        GameObject go = new GameObject("SettingsMgr_Sound");
        Object.DontDestroyOnLoad(go);
        audioSource = go.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip Resources/Sound/&lt;type&gt;; a new sound replaces the one playing.
    /// </summary>
    public void PlaySound(SoundType type, bool isLoop = false)
    {
        if (!OpenMusic || audioSource == null)
        {
            return;
        }
        // The enum value's name is the clip name, so SoundType.Click loads Sound/Click.
        audioSource.clip = Resources.Load<AudioClip>(SOUND_FOLDER + type);
        audioSource.loop = isLoop;
        audioSource.Play();
    }

    public void PlayVibrate(HapticTypes type)
    {
        if (!OpenVibrate)
        {
            return;
        }
        MMVibrationManager.Haptic(type);
    }
}
