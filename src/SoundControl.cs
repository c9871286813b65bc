/*
 * Plays background music and sound effects through two AudioSources added in Awake, and switches
 * them off by setting the volume to 0 rather than stopping playback. The on and off buttons store
 * the choice as 1 or 0 under "Sound" and "Music" in PlayerPrefs and swap which button is visible.
 * initSoundBtn restores that state at start and treats a missing key as on. When no effect buttons
 * are assigned, the music switch drives the effect volume too.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 音效控制 
/// </summary>
public class SoundControl : MonoBehaviour
{


    public static SoundControl nInstace;
    public Transform PlayerMusicBtnObj;
    public Transform CleanMusicBtnObj;
    public Transform PlayerSoundBtnObj;
    public Transform CleanSoundBtnObj;

    public AudioClip[] sounds;   //音效
    AudioSource sfxAudio;       //音效播放器
    AudioSource musicAudio;     //背景音乐播放器

    const string bgSound = "bg";
    void Awake()
    {
        // Listeners are wired only while no instance exists; a later SoundControl still creates
        // its own sources and takes over nInstace.
        if(nInstace == null)
        {
            PlayerMusicBtnObj.GetComponent<Button>().onClick.AddListener(delegate { PlayerMusicBtn(); });
            CleanMusicBtnObj.GetComponent<Button>().onClick.AddListener(delegate { CleanMusicBtn(); });
            // The effect buttons are optional, but when PlayerSoundBtnObj is set, CleanSoundBtnObj
            // must be set too.
            if(PlayerSoundBtnObj != null)
            {
                PlayerSoundBtnObj.GetComponent<Button>().onClick.AddListener(delegate { PlayerSoundBtn(); });
                CleanSoundBtnObj.GetComponent<Button>().onClick.AddListener(delegate { CleanSoundBtn(); });
            }
        }
        sfxAudio = gameObject.AddComponent<AudioSource>();
        musicAudio = gameObject.AddComponent<AudioSource>();

        sfxAudio.playOnAwake = false;
        musicAudio.playOnAwake = false;

        musicAudio.loop = true;

        // Must come after the sources are created, because it sets their volumes.
        initSoundBtn();

        // Music always starts; when it is off it plays at volume 0 and becomes audible as soon as
        // it is switched on.
        PlaySound(musicAudio, GetAudioClip(bgSound));

        // Assigned last so that the check at the top of Awake sees only an earlier instance.
        nInstace = this;//音效调节完毕后，继续播放
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlaySoundEffect(string soundName)
    {
        PlaySound(sfxAudio, GetAudioClip(soundName));
    }

    /// <summary>
    /// 初始化音效按钮
    /// </summary>
    public void initSoundBtn()
    {
        if (PlayerSoundBtnObj != null)
        {
            if (PlayerPrefs.HasKey("Sound"))
            {
                // The visible button is the one that switches to the other state. For example,
                // Sound = 0 hides the off button, leaving the on button shown, and sets the effect
                // volume to 0.
                if (PlayerPrefs.GetInt("Sound") == 1)
                {
                    PlayerSoundBtnObj.gameObject.SetActive(false);
                    SetPlaySound(true);
                }
                else
                {
                    CleanSoundBtnObj.gameObject.SetActive(false);
                    SetPlaySound(false);
                }
            }
            else
            {
                PlayerSoundBtnObj.gameObject.SetActive(false);
                SetPlaySound(true);
            }
        }


        if (PlayerPrefs.HasKey("Music"))
        {
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                PlayerMusicBtnObj.gameObject.SetActive(false);
                SetPlayMusic(true);
            }
            else
            {
                CleanMusicBtnObj.gameObject.SetActive(false);
                SetPlayMusic(false);
            }
        }
        else
        {
            PlayerMusicBtnObj.gameObject.SetActive(false);
            SetPlayMusic(true);
        }
    }

    /// <summary>
    /// 获得音效物体
    /// </summary>
    /// <param name="audioNmae"></param>
    /// <returns></returns>
    public AudioClip GetAudioClip(string audioNmae)
    {
        // Returns the first clip whose asset name matches; when none matches it logs and returns
        // null.
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name == audioNmae)
            {
                return sounds[i];
            }
        }
        Debug.LogError("输入名字有错，请检查:" + audioNmae);
        return null;
    }

    //打开声音
    public void PlayerSoundBtn()
    {
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.Save();
        PlayerSoundBtnObj.gameObject.SetActive(false);
        CleanSoundBtnObj.gameObject.SetActive(true);
        SetPlaySound(true);
    }

    //关闭声音
    public void CleanSoundBtn()
    {

        PlayerPrefs.SetInt("Sound", 0);
        PlayerPrefs.Save();
        PlayerSoundBtnObj.gameObject.SetActive(true);
        CleanSoundBtnObj.gameObject.SetActive(false);
        SetPlaySound(false);
    }

    //打开音乐
    public void PlayerMusicBtn()
    {
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.Save();
        PlayerMusicBtnObj.gameObject.SetActive(false);
        CleanMusicBtnObj.gameObject.SetActive(true);
        SetPlayMusic(true);
    }

    //关闭音乐
    public void CleanMusicBtn()
    {
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.Save();
        PlayerMusicBtnObj.gameObject.SetActive(true);
        CleanMusicBtnObj.gameObject.SetActive(false);
        SetPlayMusic(false);
    }

    /// <summary>
    /// 设置音效
    /// </summary>
    public void SetPlaySound(bool isPlay)
    {
        // Volume is only ever 1 or 0.
        if (isPlay)
        {
            sfxAudio.volume = 1;
        }
        else
        {
            sfxAudio.volume = 0;
        }
    }

    /// <summary>
    /// 设置是否播放音乐
    /// </summary>
    public void SetPlayMusic(bool isPlay)
    {
        // Without effect buttons, the effect volume follows the music setting.
        if (PlayerSoundBtnObj == null)
        {
            SetPlaySound(isPlay);
        }
        if (isPlay)
        {
            musicAudio.volume = 1;
        }
        else
        {
            musicAudio.volume = 0;
        }

    }

    /// <summary>
    /// 设置播放
    /// </summary>
    public void PlaySound(AudioSource nAudioSource, AudioClip nAudioClip)
    {
        nAudioSource.clip = nAudioClip;
        nAudioSource.Play();
    }
}
