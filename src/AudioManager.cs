using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume = 1f;
    public bool loop;
    public AudioSource source;
}

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;
    public float fadeTime = 2f;

    // Start is called before the first frame update
    void Start()
    {
        // Each sound gets its own source.
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.loop = s.loop;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Music started by FadeinBGM rises to its set volume over fadeTime seconds.
        foreach (Sound s in sounds)
        {
            if (s.source.isPlaying && s.source.volume < s.volume)
            {
                s.source.volume = System.Math.Min(s.volume, s.source.volume + s.volume * Time.deltaTime / fadeTime);
            }
        }
    }

    public void Play(string name)
    {
        Sound s = Find(name);
        if (s != null)
        {
            s.source.volume = s.volume;
            s.source.Play();
        }
    }

    public void Stop(string name)
    {
        Find(name)?.source.Stop();
    }

    public void FadeinBGM(string name)
    {
        Sound s = Find(name);
        if (s != null)
        {
            s.source.volume = 0;
            s.source.Play();
        }
    }

    Sound Find(string name)
    {
        // An unknown name prints a line and plays nothing.
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            print("Sound " + name + " not found");
        }
        return s;
    }
}
