/*
 * Plays one-shot sound effects from a fixed pool of audio sources and crossfades looping music
 * between two sources, all on one object that follows the main camera. Start builds the pools and
 * the static lists once, and SoundPlay, MusicPlay and ResetAudio rely on those lists existing. The
 * public play calls only record requests. Update then starts queued sounds, returns finished sound
 * slots to the free list, and steps any music fade. Loaded clips are kept in one shared table,
 * with music keys prefixed by "Music/" so a track and a sound with the same name do not collide.
 */
using UnityEngine;
using System.Collections;
using Selrilix;

public class SoundManager : BaseClass {
    /// <summary>
    /// Clip cache shared by sounds and music; entries are only added, never removed.
    /// </summary>
    static Hashtable m_hsSoundObjDB;

    static ArrayList m_aAudioPlayList;
    static ArrayList m_aMusicPlayList;
    /// <summary>
    /// Positions in m_aSoundIDQueue whose source has finished, gathered during one AudioUpdate and
    /// cleared at its end.
    /// </summary>
    static ArrayList m_aRemoveList;

    /// <summary>
    /// Indices into m_aAudioPlayList that are idle; slots are taken from the front and returned to
    /// the back.
    /// </summary>
    static ArrayList m_aFreePlayList;
    /// <summary>
    /// Indices of sound sources that have been given a clip and are still tracked as busy.
    /// </summary>
    static ArrayList m_aSoundIDQueue;
    /// <summary>
    /// Sound names requested since the last Update; they start playing only in the next
    /// AudioUpdate.
    /// </summary>
    static ArrayList m_aSoundNameQueue;

    static int m_iAudioPlayCount = 20;

    static int m_iMusicPlayCount = 2;
    /// <summary>
    /// Index of the music source currently heard; the other source is 1 minus this value.
    /// </summary>
    static int m_iMusicPlayNo = 0;

    public static string m_szNowMusicName = string.Empty;
    public static string m_szSetMusicName = string.Empty;
    /// <summary>
    /// Fade progress that falls from 1 to below 0; MusicPlay resets it to 0 to ask MusicUpdate to
    /// begin a new fade.
    /// </summary>
    static float m_fGradualChange = 0f;

    public float m_fSoundVolume = 1f;
    public float m_fMusicVolume = 1f;

    public void Start() {        
        GlobalSetting.g_SoundManager = this;

        // load from sound settings
        m_fSoundVolume = PlayerPrefs.GetFloat("Sound Volume", 0.8f);
        m_fMusicVolume = PlayerPrefs.GetFloat("Music Volume", 0.7f);
        
        int i = 0;
        if (m_aFreePlayList == null) {
            m_aFreePlayList = new ArrayList();
        }
        if (m_aAudioPlayList == null) {
            AudioSource temp = null;
            m_aAudioPlayList = new ArrayList();
            // Every slot index starts out free, so the free list begins as 0 through 19.
            for (i=0; i<m_iAudioPlayCount; i++) {
                temp = gameObject.AddComponent<AudioSource>();
                temp.loop = false;
                temp.panLevel = 0f;
                m_aAudioPlayList.Add(temp);
                m_aFreePlayList.Add(i);
            }
        }
        if (m_aMusicPlayList == null) {            
            AudioSource temp = null;            
            m_aMusicPlayList = new ArrayList();
            for (i=0; i<m_iMusicPlayCount; i++) {
                temp = gameObject.AddComponent<AudioSource>();
                temp.loop = true;
                temp.panLevel = 0f;
                m_aMusicPlayList.Add(temp);
            }                       
        }

        if (m_hsSoundObjDB == null) {
            m_hsSoundObjDB = new Hashtable();
        }

        if (m_aSoundIDQueue == null) {
            m_aSoundIDQueue = new ArrayList();
        }
        
        if (m_aSoundNameQueue == null) {
            m_aSoundNameQueue = new ArrayList();
        }

        if (m_aRemoveList == null) {
            m_aRemoveList = new ArrayList();
        }

        ResetAudio();
    }

    public void  Update() {
        // Keeping the object at the camera position keeps listener and sources together.
        transform.position = Camera.main.transform.position;
      
        AudioUpdate();
        MusicUpdate();
    }

    public static void ResetAudio() {
        // load all audio playedID in FreeAudioPlayList
        m_aFreePlayList.Clear();
        AudioSource temp = null;
        
        // Every slot is stopped and listed as free again in index order, so ResetAudio discards
        // any sound still tracked as busy.
        for (int i=0; i<m_aAudioPlayList.Count; i++) {
            temp = m_aAudioPlayList[i] as AudioSource;
            temp.Stop();
            m_aFreePlayList.Add(i);
        }

        // clean up ID Queue
        m_aSoundIDQueue.Clear();
        m_aSoundNameQueue.Clear();
    }

    public AudioClip GetSoundClip(string szSoundName) {
        AudioClip ac = null;
        // A failed load is not cached, so a later call for the same name tries LoadResource again.
        if (!m_hsSoundObjDB.ContainsKey(szSoundName)) {
            // Load Sound         
            ac = LoadResource(szSoundName, "sound") as AudioClip;
            if (ac != null) {
                m_hsSoundObjDB.Add(szSoundName, ac);
            }
            else {
                return ac;
            }
        }
        else {
            ac = m_hsSoundObjDB[szSoundName] as AudioClip;
        }
                
        return ac;
    }

    void MusicUpdate() {
        AudioClip ac = null;

        if (m_aMusicPlayList == null) {
            return;
        }
        
        if (m_szSetMusicName != m_szNowMusicName) {
            int iPlayNo = 0;
            
            // set next play id
            if (m_iMusicPlayNo == 0) {
                // The target is always the idle source: 1 when source 0 is current, otherwise 0.
                iPlayNo = 1;
            }
            
            // loading file and start play
            if (m_fGradualChange == 0f) {
                // set gradual change
                m_fGradualChange = 1f;

                // loading file
                string szSoundLocation = "Music/" + m_szSetMusicName;                
                // The clip is played even if loading failed and ac is null.
                if (!m_hsSoundObjDB.ContainsKey(szSoundLocation)) {
                    ac = LoadResource(m_szSetMusicName, "Music") as AudioClip;
                    if (ac != null) {
                        m_hsSoundObjDB.Add(szSoundLocation, ac);
                    }
                }
                else {
                    ac = m_hsSoundObjDB[szSoundLocation] as AudioClip;
                }                
                
                ((AudioSource)m_aMusicPlayList[iPlayNo]).clip = ac;
                ((AudioSource)m_aMusicPlayList[iPlayNo]).Play();
            }
            
            // At 0.8 per second, a fade from 1 takes about 1.25 seconds to drop below 0.
            m_fGradualChange -= Time.deltaTime * 0.8f;
            
            // gradual change volume
            if (m_fGradualChange > 0) {
                ((AudioSource)m_aMusicPlayList[iPlayNo]).volume = m_fMusicVolume * (1.0f - m_fGradualChange);
                ((AudioSource)m_aMusicPlayList[m_iMusicPlayNo]).volume = m_fMusicVolume * m_fGradualChange;
            }
            else {
                if (((AudioSource)m_aMusicPlayList[iPlayNo]).volume != m_fMusicVolume) {
                    ((AudioSource)m_aMusicPlayList[iPlayNo]).volume = m_fMusicVolume;
                }
                if (((AudioSource)m_aMusicPlayList[m_iMusicPlayNo]).volume != 0) {
                    ((AudioSource)m_aMusicPlayList[m_iMusicPlayNo]).volume = 0;
                }
            }
            
            // reset data when change finish
            if (m_fGradualChange < 0) {
                ((AudioSource)m_aMusicPlayList[m_iMusicPlayNo]).Stop();
                // The roles swap and the name is recorded only once the old source reports it has
                // stopped.
                if (((AudioSource)m_aMusicPlayList[m_iMusicPlayNo]).isPlaying == false) {
                    m_iMusicPlayNo = iPlayNo;
                    m_szNowMusicName = m_szSetMusicName;
                }
            }                      
        }
        else if (m_aMusicPlayList.Count > 0 && ((AudioSource)m_aMusicPlayList[m_iMusicPlayNo]).volume != m_fMusicVolume) {
            ((AudioSource)m_aMusicPlayList[m_iMusicPlayNo]).volume = m_fMusicVolume;
        }

    }

    void AudioUpdate() {
        int i = 0;
        int r = 0;
        
        for (i=0; i<m_aSoundNameQueue.Count; i++) {
            _SoundPlay((string)m_aSoundNameQueue[i]);
        }            
        m_aSoundNameQueue.Clear();
        
        // Walking backwards stores finished positions in descending order, so each RemoveAt below
        // leaves the positions still waiting unchanged. With queue [3,7,5] where 7 and 3 have
        // finished, the removal order is positions 1 then 0, leaving [5] and freeing 7 then 3.
        for (i=m_aSoundIDQueue.Count - 1; i>=0; i--) {
            int iPlayID = (int) m_aSoundIDQueue[i];

            ((AudioSource)m_aAudioPlayList[iPlayID]).volume = m_fSoundVolume;

            if (((AudioSource)m_aAudioPlayList[iPlayID]).isPlaying == false) {                
                m_aRemoveList.Add(i);
            }
        }

        if (m_aRemoveList.Count > 0) {
            for (i=0; i<m_aRemoveList.Count; i++) {
                r = (int)m_aRemoveList[i];
                m_aFreePlayList.Add(m_aSoundIDQueue[r]);
                m_aSoundIDQueue.RemoveAt(r);
            }
            m_aRemoveList.Clear();
        }
    }

    void _SoundPlay(string szSoundName) {
        // query free sound play list
        AudioClip ac = null;
        // With every slot busy, the request is dropped, not kept for later.
        if (m_aFreePlayList.Count > 0) {            
            int iPlayID = (int)m_aFreePlayList[0];
            
            ac = GetSoundClip(szSoundName);

            if (ac != null) {
                // The slot is claimed only after the clip loads, so a missing sound leaves the
                // free list as it was.
                m_aFreePlayList.RemoveAt(0);
                m_aSoundIDQueue.Add(iPlayID);

                ((AudioSource)m_aAudioPlayList[iPlayID]).clip = ac;                
                ((AudioSource)m_aAudioPlayList[iPlayID]).loop = false;
                ((AudioSource)m_aAudioPlayList[iPlayID]).Play();
            }
        }
    }

    public void SoundPlay(string szSoundName) {        
        // The same name queued twice in one frame plays on two separate slots.
        m_aSoundNameQueue.Add(szSoundName);
    }

    public void MusicPlay(string szMusicName) {
        m_szSetMusicName = szMusicName;        
        // Requesting the current track again does not restart a fade; one under way is dropped.
        if (m_szNowMusicName == m_szSetMusicName) {
            ((AudioSource)m_aMusicPlayList[1 - m_iMusicPlayNo]).Stop();
            return;
        }

        // Setting progress to 0 restarts the fade even when one is under way; the same idle source
        // then gets the new clip.
        m_fGradualChange = 0;
    }

    public void SaveConfig () {
        // These keys match the ones Start reads the volumes from.
        PlayerPrefs.SetFloat("Sound Volume", m_fSoundVolume);
        PlayerPrefs.SetFloat("Music Volume", m_fMusicVolume);
    }
}
