// The game's audio player: music and sounds by name, played on AudioSources of its own object; a clip is loaded from Resources by its name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    //音效与音乐名，下标即id
    public static List<string> soundNames = new List<string>(Enum.GetNames(typeof(XGlobal.GameSound)).Concat(Enum.GetNames(typeof(XGlobal.GarageMusic))));

    private static AudioPlayer mInstance;

    private AudioSource musicSource;
    private Dictionary<string, AudioSource> soundSources = new Dictionary<string, AudioSource>();
    private int curMusicId = -1;
    //存档里的设置
    private bool musicOn = LocalDB.musicOn;
    private float musicVolume = LocalDB.musicVolume;
    private float soundVolume = LocalDB.soundVolume;

    public static AudioPlayer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<AudioPlayer>();
                if (mInstance == null)
                {
                    mInstance = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
                }
            }
            return mInstance;
        }
    }

    public static void setInstance(AudioPlayer audioPlayer)
    {
        mInstance = audioPlayer;
    }

    private static int getId(string name)
    {
        int id = soundNames.IndexOf(name);
        if (id < 0)
        {
            soundNames.Add(name);
            id = soundNames.Count - 1;
        }
        return id;
    }

    private AudioSource getMusicSource()
    {
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.playOnAwake = false;
            musicSource.loop = true;
        }
        return musicSource;
    }

    public void playMusic(string musicName)
    {
        playMusic(getId(musicName));
    }

    public void playMusic(int id)
    {
        if (id < 0 || id >= soundNames.Count)
        {
            return;
        }
        AudioSource source = getMusicSource();
        if (curMusicId == id && source.isPlaying)
        {
            return;
        }
        curMusicId = id;
        source.clip = Resources.Load<AudioClip>(soundNames[id]);
        source.volume = musicVolume;
        source.mute = !musicOn;
        source.Play();
    }

    public void stopMusic(int id)
    {
        if (id == curMusicId && musicSource != null)
        {
            musicSource.Stop();
        }
    }

    public int getCurMusicId()
    {
        return curMusicId;
    }

    public void updateMusicState(bool state)
    {
        musicOn = state;
        getMusicSource().mute = !state;
    }

    public void setMusicVolume(float volume)
    {
        musicVolume = volume;
        getMusicSource().volume = volume;
    }

    public void setSoundVolume(float volume)
    {
        soundVolume = volume;
        foreach (AudioSource source in soundSources.Values)
        {
            source.volume = volume;
        }
    }

    public void playSound(string soundName, bool loop = false)
    {
        getId(soundName);
        AudioSource source;
        if (!soundSources.TryGetValue(soundName, out source) || source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = Resources.Load<AudioClip>(soundName);
            soundSources[soundName] = source;
        }
        source.loop = loop;
        source.volume = soundVolume;
        source.Play();
    }

    public void playSound(int id)
    {
        if (id >= 0 && id < soundNames.Count)
        {
            playSound(soundNames[id]);
        }
    }

    public void stopSound(string soundName)
    {
        AudioSource source;
        if (soundSources.TryGetValue(soundName, out source) && source != null)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// 在parent下创建一个播放clip的音源
    /// </summary>
    public AudioSource createSoundSource(Transform parent, float minDistance, float volume, AudioClip clip, bool loop = false, bool playOnAwake = false)
    {
        GameObject go = new GameObject(clip != null ? clip.name : "SoundSource");
        go.transform.SetParent(parent, false);
        AudioSource source = go.AddComponent<AudioSource>();
        source.minDistance = minDistance;
        source.volume = volume;
        source.clip = clip;
        source.loop = loop;
        source.playOnAwake = playOnAwake;
        if (playOnAwake)
        {
            source.Play();
        }
        return source;
    }
}
