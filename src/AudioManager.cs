using UnityEngine;

/// <summary>
/// Persistent music and sound volumes, kept in PlayerPrefs.
/// </summary>
public class AudioManager : MonoBehaviour {

    public static AudioManager instance;

    public AudioSource music;
    public AudioSource sound;
    public bool playSound;

    void Awake() {
        instance = this;
        DontDestroyOnLoad(gameObject);
        music.volume = PlayerPrefs.GetFloat("MusicVolume", 1f);
        sound.volume = PlayerPrefs.GetFloat("SoundVolume", 1f);
    }

    public void AdjustMusic(float volume) {
        music.volume = volume;
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    public void AdjustSound(float volume) {
        sound.volume = volume;
        PlayerPrefs.SetFloat("SoundVolume", volume);

        // Set while the options are open, so the player hears the new level.
        if (playSound) {
            sound.Play();
        }
    }
}
