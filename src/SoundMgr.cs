/*
 * Plays a named clip from Resources/Sound on one AudioSource, which is added to this object on
 * first use. Each new sound cuts off the one before it.
 */
using UnityEngine;

/// <summary>
/// 按名字播放音效（Resources/Sound/&lt;name&gt;），受 SettingsMgr 的声音开关控制。
/// </summary>
public class SoundMgr : SingletonMonoBehavior<SoundMgr>
{
    private AudioSource audioSource;

    public void PlaySound(string soundName)
    {
        if (!Singleton<SettingsMgr>.Instance.OpenMusic)
        {
            return;
        }
        if (audioSource == null)
        {
            audioSource = gameObject.AddMissingComponent<AudioSource>();
        }
        audioSource.clip = Resources.Load<AudioClip>("Sound/" + soundName);
        audioSource.Play();
    }
}
