/*
 * Plays background music and sound effects through AudioSource components added to one GameObject,
 * with volumes and mute flags kept in PlayerPrefs. Background music uses a single looping source
 * that each PlayBGSound call replaces. Effects reuse an idle source from a pool that grows when
 * all sources are busy. The stored volume and mute settings are read each time a clip starts.
 */
using UnityEngine;

public class SoundManager
{
    public static bool g_IsLanguagesOfChinese = false;

    private AudioSource m_pBackgroundSound;
    private System.Collections.Generic.List<AudioSource> pList = new System.Collections.Generic.List<AudioSource>();
    private GameObject m_pObj;
    /// <summary>
    /// 默认为false,不禁用音效
    /// </summary>
    private bool m_bDisable;
    private float globalbgVolume = 0.001f;
    public float GlobalBgVolume
    {
        get
        {
            // Read from PlayerPrefs on every get. A missing key gives 0, which is reported as full
            // volume 1.
            globalbgVolume = PlayerPrefs.GetFloat("GlobalBgVolume");
            if (globalbgVolume == 0f)
            {
                globalbgVolume = 1f;
            }
            return globalbgVolume;
        }
        set
        {
            // Compared with the cached field, which holds the last value read or set.
            if (globalbgVolume != value)
            {
                // Raising the volume above 0.1 unmutes music that was disabled.
                if (value > 0.1f && bBgDisable)
                {
                    SetBgSound(false);
                }
                // Zero is stored as 0.001, so it reads back as near silence rather than the
                // getter's default of 1.
                if (value == 0f)
                {
                    value = 0.001f;
                }
                globalbgVolume = value;
                if (m_pBackgroundSound != null)
                {
                    m_pBackgroundSound.volume = 1f * globalbgVolume;
                }
                PlayerPrefs.SetFloat("GlobalBgVolume", globalbgVolume);
            }
        }
    }
    private float globalVolume = 1f;
    public float GlobalVolume
    {
        get
        {
            globalVolume = PlayerPrefs.GetFloat("GlobalVolume");
            if (globalVolume == 0f)
            {
                globalVolume = 1f;
            }
            return globalVolume;
        }
        set
        {
            if (globalVolume != value)
            {
                if (value > 0.1f && m_bDisable)
                {
                    SetSound(false);
                }
                if (value == 0f)
                {
                    value = 0.001f;
                }
                globalVolume = value;
                PlayerPrefs.SetFloat("GlobalVolume", globalVolume);
            }
        }
    }
    private bool bBgDisable = true;
    public void SetBgSound(bool bDisable)
    {
        if (bBgDisable == bDisable) { return; }
        bBgDisable = bDisable;

        // With no music started yet, PlayBGSound applies the stored flag when it starts.
        if (m_pBackgroundSound != null)
        {
            m_pBackgroundSound.mute = bDisable;
        }
        // Stores 0 for disabled and -1 for enabled. GetBgSound treats 0 as disabled, and a missing
        // key also returns 0, so music starts muted until it is enabled once.
        PlayerPrefs.SetInt("DisableBgSound", bBgDisable ? 0 : -1);
    }
    public bool GetBgSound()
    {
        int iState = PlayerPrefs.GetInt("DisableBgSound");
        bBgDisable = (0 == iState) ? true : false;
        return bBgDisable;
    }
    public void SetSound(bool bDisable)
    {
        if (m_bDisable == bDisable) { return; }
        m_bDisable = bDisable;

        PlayerPrefs.SetInt("DisableSound", m_bDisable ? 1 : 0);
    }
    public bool GetSound()
    {
        // Effects are disabled only when the stored value is above 0; a missing key leaves them
        // enabled.
        m_bDisable = (PlayerPrefs.GetInt("DisableSound") > 0) ? true : false;

        return m_bDisable;
    }

    private AudioSource CreateSound(bool bLoop)
    {
        AudioSource target = m_pObj.AddComponent<AudioSource>();
        target.loop = bLoop;
        target.priority = 128;
        target.volume = this.GlobalVolume;
        return target;
    }
    private void PlaySound(AudioSource target, string sName, float volume, float pitch,bool isBgConfig)
    {
        if (target == null)
        {
            target = CreateSound(false);
            pList.Add(target);
        }
        target.pitch = pitch;
        // Background playback uses the music volume and flag; effects use the effect volume and
        // flag.
        if (isBgConfig)
        {
            target.volume = 1f * GlobalBgVolume;
            target.mute = bBgDisable;
        }
        else
        {
            target.volume = 1f * GlobalVolume;
            target.mute = m_bDisable;
        }
        
        // Plays only if the named clip loads from Resources; otherwise the source is set up but
        // stays silent.
        target.clip = (AudioClip)Resources.Load(sName, typeof(AudioClip));
        if (target.clip != null)
        {
            target.Play();
        }
    }

    public SoundManager(GameObject sender)
    {
        m_pObj = sender;
        // Loads the effects flag; PlayBGSound loads the music flag.
        GetSound();
    }
    public void PlayBGSound(string sName)
    {
        if (m_pBackgroundSound != null && m_pBackgroundSound.isPlaying)
        {
            m_pBackgroundSound.Stop();
        }
        if (m_pBackgroundSound != null)
        {
            Object.Destroy(m_pBackgroundSound);
        }
        m_pBackgroundSound = null;

        // Each call adds a new AudioSource to the object; the old one is stopped and removed.
        m_pBackgroundSound = CreateSound(true);
        // Refreshes bBgDisable from storage so the new source's mute matches the saved setting.
        GetBgSound();
        PlaySound(m_pBackgroundSound, sName, 1f, 1f, true);
    }
    public void PlaySound(string sName)
    {
        AudioSource source = null;
        // Takes the last idle pooled source. If every source is busy or the pool is empty, null is
        // passed, and PlaySound creates a new source and adds it to the pool.
        foreach (AudioSource s in pList)
        {
            if (s.isPlaying == true)
            {
                continue;
            }
            source = s;
        }
        PlaySound(source, sName, 1f, 1f, false);
    }
}
