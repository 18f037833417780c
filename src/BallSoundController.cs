/*
 * Plays the ball's looping rolling sound, whose volume rises with speed during play and is muted
 * otherwise, and plays the crash one-shots requested by BallControl's collision handler, spaced
 * apart in time. Both AudioSources are added to this object on first use, and their clips come
 * from the global sound manager. Start records the time, which also delays the first crash sound.
 */
using System.Linq;
using UnityEngine;

public class BallSoundController : Selrilix.BaseClass
{
    public static bool m_bEnabled;    
    public static AudioSource m_BallRollingAudioPlay = null;
    public static AudioSource m_BallWallAudioPlay = null;

    public static AudioClip m_CrashLowSpeedSound = null;
    public static AudioClip m_CrashHighSpeedSound =  null;

    public static float m_fCrashLowVolume = 1;
    public static float m_fCrashHighVolume = 1;
    public static float m_fCrashTime = 2;
    public static float m_fTriggerCrashTime = 0.01f;


    public static float m_fLastVolumeFactor =  0;


    public void Start()
    {
        GlobalSetting.g_BallSoundController = this;
        m_bEnabled = true;
        // The start time counts as the last crash, so crashes in the first m_fCrashTime seconds
        // are silent.
        m_fTriggerCrashTime = Time.realtimeSinceStartup;
    }


    public void LateUpdate()
    {
        if (GlobalSetting.g_GameState == GameState.PLAY_GAME)
        {
            BallRollingAudioUpdate();
        }
        else 
        {
            if (m_BallRollingAudioPlay != null && m_BallRollingAudioPlay.volume != 0)
            {
                m_BallRollingAudioPlay.volume = 0;
            }
        }
    }

    public void BallRollingAudioUpdate()
    {
        if (GlobalSetting.g_SoundManager == null)
        {
            return;
        }

        if (m_BallRollingAudioPlay == null)
        {
            AudioClip szTemp = null;
            szTemp = GlobalSetting.g_SoundManager.GetSoundClip("Rolling");

            m_BallRollingAudioPlay = transform.gameObject.AddComponent<AudioSource>();            
            m_BallRollingAudioPlay.clip = szTemp;
            m_BallRollingAudioPlay.loop = true;
            m_BallRollingAudioPlay.volume =0;
            m_BallRollingAudioPlay.Play();
        }
        
        float fSpeed = rigidbody.velocity.magnitude;        
        
        // Volume is master volume times speed / 100, clamped to 1; a speed of 10 gives a tenth of
        // master volume.
        float fSpeedFactor = Mathf.Clamp01(fSpeed / 100);        
        float volume = GlobalSetting.g_SoundManager.m_fSoundVolume * Mathf.Lerp(0, 1, fSpeedFactor);

        if (m_BallRollingAudioPlay.volume != volume)
        {
            m_BallRollingAudioPlay.volume =  volume;
        }
    }

    /*
     小球碰撞声音
     [input] fVolumeFactor 声音因子        
     */
    public void Crash(float fVolumeFactor)
    {
        float t = Time.realtimeSinceStartup;

        // Clips load once, and the wait between crash sounds becomes the longer clip's length.
        if (m_CrashLowSpeedSound == null && m_CrashHighSpeedSound == null)
        {
            m_CrashLowSpeedSound = GlobalSetting.g_SoundManager.GetSoundClip("wall");
            m_CrashHighSpeedSound = GlobalSetting.g_SoundManager.GetSoundClip("switch");

            m_fCrashTime = Mathf.Max(m_CrashLowSpeedSound.length, m_CrashHighSpeedSound.length);
        }

        if (m_BallWallAudioPlay == null)
        {
            m_BallWallAudioPlay = transform.gameObject.AddComponent<AudioSource>();
        }
       
        
        // A crash that arrives before that wait has passed since the last played crash is dropped.
        if (m_fTriggerCrashTime + m_fCrashTime > t)//如果碰撞时间过短，返回
        {
            return;
        }

        m_fLastVolumeFactor = fVolumeFactor;
        
        float fVolume = GlobalSetting.g_SoundManager.m_fSoundVolume * Mathf.Lerp(0, 1, fVolumeFactor);
        if (m_BallWallAudioPlay.volume != fVolume)
        {
            m_BallWallAudioPlay.volume = fVolume;
        }
        
        // The one-shot is scaled by the factor again, so a factor of 0.7 at master volume 1 sets
        // the source to 0.7 and the one-shot scale to 0.7.
        m_BallWallAudioPlay.PlayOneShot(m_CrashLowSpeedSound, Mathf.Clamp01(fVolumeFactor * m_fCrashLowVolume));
        
        m_fTriggerCrashTime = t;//更新最近一次的碰撞时间
    }
}
