/*
 * Plays game audio through two AudioSources added to this singleton's GameObject: a looping music
 * source and a one-shot sound source, both 2D. Init must run first, because it creates the
 * sources, restores their volumes from PlayerPrefs and loads every effect clip. Callers choose an
 * effect with the SoundGame enum, which maps to one of the preloaded clips. Mute state is binary:
 * volume 0 or 1, written to PlayerPrefs and saved on each change. The mute checks read that state
 * back from the live volume.
 */
using UnityEngine;

public class CAudioManager : CSingleton<CAudioManager>
{

    private AudioSource MusicdAudioSource;
    private AudioSource SoundAudioSource;

    private AudioClip audio_button;
    private AudioClip audio_remove;
    private AudioClip audio_add;
    private AudioClip audio_noti;
    private AudioClip audio_gethint;
    private AudioClip audio_passlevel;
    private AudioClip audio_lucky;

    public CAudioManager()
    {
    }

    public override void Init()
    {
        // Both sources live on the same GameObject. Neither starts by itself because playOnAwake
        // is off, and spatialBlend 0 keeps them 2D.
        MusicdAudioSource = gameObject.AddComponent<AudioSource>();
        MusicdAudioSource.playOnAwake = false;
        MusicdAudioSource.loop = true;
        MusicdAudioSource.spatialBlend = 0.0f;

        // The stored volume defaults to 1 when the key is absent, so a fresh install starts
        // audible.
        MusicdAudioSource.volume = PlayerPrefs.GetFloat("PLAY_PREF_MUSIC", 1);

        SoundAudioSource = gameObject.AddComponent<AudioSource>();
        SoundAudioSource.playOnAwake = false;
        SoundAudioSource.loop = false;
        SoundAudioSource.spatialBlend = 0.0f;

        SoundAudioSource.volume = PlayerPrefs.GetFloat("PLAY_PREF_SOUND", 1);

        // Only the sound key is tested. With no saved sound preference, both channels are set to
        // full volume and both keys are written and saved.
        if (!PlayerPrefs.HasKey("PLAY_PREF_SOUND")) {
            UnmuteSound();
            UnmuteMusic();
        }

        LoadAudio();

    }

    private void PlayMusic()
    {
        if(MusicdAudioSource.isPlaying)
        {
            return;
        }

        CSingleton<CAudioManager>.Instance.PlayMusic(MusicGame.Music_1);
    }

    private void LoadAudio()
    {
        // Clips come from a Resources/Audios folder. The as cast leaves a field null when its
        // asset is missing or is not an AudioClip.
        audio_button = Resources.Load("Audios/audio_buttons") as AudioClip;
        audio_add = Resources.Load("Audios/audio_match_put") as AudioClip;
        audio_remove = Resources.Load("Audios/audio_match_remove") as AudioClip;
        audio_noti = Resources.Load("Audios/audio_notification") as AudioClip;
        audio_passlevel = Resources.Load("Audios/audio_passlevel") as AudioClip;
        audio_gethint = Resources.Load("Audios/audio_gethint") as AudioClip;
        audio_lucky = Resources.Load("Audios/audio_lucky") as AudioClip;
    }

    public void PlaySound(AudioClip clip)
    {
        // PlaySound(AudioClip) skips playback when the sound source has not been created yet.
        if (SoundAudioSource != null)
        {
            // PlayOneShot lets effects overlap on one source instead of cutting off the clip
            // already playing.
            SoundAudioSource.PlayOneShot(clip);
        }
    }

    public void PlayMusic(AudioClip clip)
    {
        // Assigning the clip and then calling Play restarts the music from the beginning.
        MusicdAudioSource.clip = clip;
        MusicdAudioSource.Play();
    }

    public void PlaySound(SoundGame sound)
    {
        // SoundGame values without a case here play nothing.
        switch (sound)
        {
            case SoundGame.Add_Match:
                PlaySound(audio_add);
                break;
            case SoundGame.Remove_Match:
                PlaySound(audio_remove);
                break;
            case SoundGame.Button:
                PlaySound(audio_button);
                break;
            case SoundGame.Get_Hint:
                PlaySound(audio_gethint);
                break;
            case SoundGame.Pass_Level:
                PlaySound(audio_passlevel);
                break;
            case SoundGame.Noti:
                PlaySound(audio_noti);
                break;
            case SoundGame.Lucky:
                PlaySound(audio_lucky);
                break;

        }
    }

    public void PlayMusic(MusicGame music)
    {
        switch (music)
        {
            case MusicGame.Music_1:
                break;
        }
    }

    public void StopMusic()
    {
        MusicdAudioSource.Stop();
    }

    public void MuteSound()
    {
        SoundAudioSource.volume = 0;

        PlayerPrefs.SetFloat("PLAY_PREF_SOUND", 0);
        PlayerPrefs.Save();
    }

    public void UnmuteSound()
    {
        SoundAudioSource.volume = 1;

        PlayerPrefs.SetFloat("PLAY_PREF_SOUND", 1);
        PlayerPrefs.Save();
    }

    public bool IsSoundMuted()
    {
        // Muted means the volume is exactly 0, which only MuteSound or a stored 0 produce here.
        return SoundAudioSource.volume == 0;
    }

    public bool IsMusicMuted()
    {
        return MusicdAudioSource.volume == 0;
    }

    public void MuteMusic()
    {
        MusicdAudioSource.volume = 0;

        PlayerPrefs.SetFloat("PLAY_PREF_MUSIC", 0);
        PlayerPrefs.Save();
    }

    public void UnmuteMusic()
    {
        MusicdAudioSource.volume = 1;

        PlayerPrefs.SetFloat("PLAY_PREF_MUSIC", 1);
        PlayerPrefs.Save();
    }

    public void Mute()
    {
        MuteSound();
        MuteMusic();
    }

    public void Unmute()
    {
        UnmuteSound();
        UnmuteMusic();
    }

    public bool IsMuted()
    {
        // This is true when either channel is at 0. So with only the music muted, SwitchState
        // unmutes both channels rather than muting the sound.
        return MusicdAudioSource.volume == 0 || SoundAudioSource.volume == 0;
    }

    public void SwitchState()
    {
        if(IsMuted())
        {
            Unmute();
        }
        else
        {
            Mute();
        }
    }

    public void SwitchMusicState()
    {
        if (IsMusicMuted())
        {
            UnmuteMusic();
        }
        else
        {
            MuteMusic();
        }
    }

    public void SwitchSoundState()
    {
        if (IsSoundMuted())
        {
            UnmuteSound();
        }
        else
        {
            MuteSound();
        }
    }

    public void StopAllSounds()
    {
        // Stopping the source also cuts any PlayOneShot effects still sounding on it.
        SoundAudioSource.Stop();
    }

    public void StopAllMusics()
    {
        MusicdAudioSource.Stop();
    }

    public void StopAll()
    {
        StopAllMusics();
        StopAllSounds();
    }

}
