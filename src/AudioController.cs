/*
 * Plays menu and game music and game sound effects, all subject to the player's sound and music
 * settings. Awake records the star source's base pitch and subscribes to setting changes; each
 * change re-applies the master volume and starts or stops music. musicState remembers which music
 * should play, so turning music back on resumes the right playlist.
 */
using CalviLin;
using Prime31.MessageKit;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioController : MonoBehaviour {
    /// <summary>
    /// Exposed mixer parameter set to 0 dB for sound on and to -80 dB, the mixer's floor, for sound
    /// off.
    /// </summary>
    const string MASTER_VOLUME = "Master Volume";

    // ---

    [Header("Mixer")]
    [SerializeField] AudioMixer mixer;
    [SerializeField] AudioMixerSnapshot normalSnapshot;
    [SerializeField] AudioMixerSnapshot pausedSnapshot;

    [Header("Music")]
    [SerializeField] AdvancedAudioSource musicAudioSource;
    [SerializeField] List<AudioClip> menuMusicAudioClips;
    [SerializeField] List<AudioClip> gameMusicAudioClips;

    [Header("Sounds")]
    [SerializeField] AudioClip[] starAudioClips;
    [SerializeField] AudioSource starAudioSource;
    [SerializeField] float starPitchVariation;
    [SerializeField] float starPitchVariationTime;
    [SerializeField] float starMinDelay;
    [SerializeField] AudioSource flowerAudioSource;
    [SerializeField] AudioSource batsAudioSource;
    [SerializeField] AudioSource clickAudioSource;
    [SerializeField] AudioSource flowerBloomAudioSource;
    [SerializeField] AudioSource fallingRocksAudioSource;
    [SerializeField] AudioSource magnetActivationAudioSource;
    [SerializeField] AdvancedAudioSource powerJumpWindAudioSource;
    [SerializeField] AudioClip[] fallingRocksAudioClips;
    [SerializeField] AudioClip[] batsAudioClips;

    /// <summary>
    /// Trimmed name of the clip last picked, or empty when the list had none.
    /// </summary>
    [HideInInspector]
    public string currentMusic = string.Empty;

    // ---

    MusicState musicState;

    int fallingRocksIndex;
    int batsIndex;

    float baseStarPitch;
    float lastStarTime;
    int starsInRow;

    // ---
    // Unity
    // ---

    void Awake() {
        baseStarPitch = starAudioSource.pitch;

        MessageKit<bool>.addObserver(MessageType.SoundEnabledChanged, SoundEnabledChangedHandler);
        MessageKit<bool>.addObserver(MessageType.MusicEnabledChanged, MusicEnabledChangedHandler);
    }

    void OnDestroy() {
        MessageKit<bool>.removeObserver(MessageType.SoundEnabledChanged, SoundEnabledChangedHandler);
        MessageKit<bool>.removeObserver(MessageType.MusicEnabledChanged, MusicEnabledChangedHandler);
    }

    // ---
    // Music
    // ---

    public void PlayMenuMusic() {
        PlayMusic(MusicState.Menu, menuMusicAudioClips);
    }

    public void PlayGameMusic() {
        PlayMusic(MusicState.Game, gameMusicAudioClips);
    }

    void PlayMusic(MusicState state, List<AudioClip> audioClips) {
        // Asking for the music already playing does nothing, so it isn't restarted with a new
        // random clip.
        if (musicAudioSource.isPlaying && musicState == state) {
            return;
        }

        // Stored before the settings check so that enabling music later starts this state's
        // playlist.
        musicState = state;
        if (!CanPlayMusic()) {
            return;
        }

        AudioClip audioClip = GetRandomAudioClip(audioClips);
        currentMusic = audioClip == null ? string.Empty : audioClip.name.Trim();
        musicAudioSource.ChangeAndPlayClip(audioClip, 1);
    }

    public void StopMusic() {
        musicState = MusicState.Stopped;
        // Setting Stopped keeps UpdateSoundAndMusic from restarting music when settings change.
        musicAudioSource.Stop(1);
    }

    // ---
    // Sounds
    // ---

    public void PlayStarCollected() {
        // A star within starPitchVariationTime of the last played one extends the run, otherwise
        // the run restarts at 0; the count changes even for stars skipped below.
        if (lastStarTime + starPitchVariationTime > Time.time) {
            starsInRow++;
        } else {
            starsInRow = 0;
        }

        // Stars closer than starMinDelay to the last played one make no sound and leave
        // lastStarTime alone, so a rapid stream plays at most once per starMinDelay.
        if (lastStarTime + starMinDelay > Time.time) {
            return;
        }

        lastStarTime = Time.time;

        // With base pitch 1 and variation 0.1 the pitch lands anywhere from 0.9 to 1.1.
        float pitch = baseStarPitch * (1f + starPitchVariation * UnityEngine.Random.Range(-1f, 1f));
        starAudioSource.clip = starAudioClips[UnityEngine.Random.Range(0, starAudioClips.Length)];
        PlaySound(starAudioSource, pitch);
    }

    public void PlayFlowerCollected() {
        PlaySound(flowerAudioSource);
    }

    public void PlayBatsFlying(Vector3 position) {
        batsAudioSource.Stop();
        batsAudioSource.clip = batsAudioClips[batsIndex];
        batsAudioSource.transform.position = position;
        PlaySound(batsAudioSource);

        // Clips play in array order and then the last one repeats, since the index is clamped and
        // nothing in this class lowers it.
        batsIndex = Mathf.Clamp(batsIndex + 1, 0, batsAudioClips.Length - 1);
    }

    public void PlayMagnetActivation() {
        PlaySound(magnetActivationAudioSource);
    }

    public void PlayPowerJumpWind(float fadeIn) {
        // Only the start is gated; StopPowerJumpWind always fades out, so the wind can stop after
        // sound is turned off.
        if (!CanPlaySound()) {
            return;
        }
        powerJumpWindAudioSource.Play(fadeIn);
    }

    public void StopPowerJumpWind(float fadeOut) {
        powerJumpWindAudioSource.Stop(fadeOut);
    }

    public void PlayButtonClick() {
        PlaySound(clickAudioSource);
    }

    public void PlayFlowerBloom() {
        PlaySound(flowerBloomAudioSource);
    }

    public void PlayFallingRocks() {
        fallingRocksAudioSource.Stop();
        fallingRocksAudioSource.clip = fallingRocksAudioClips[fallingRocksIndex];
        PlaySound(fallingRocksAudioSource);

        fallingRocksIndex = Mathf.Clamp(fallingRocksIndex + 1, 0, fallingRocksAudioClips.Length - 1);
    }

    // ---

    public void SetNormalSound() {
        // Both snapshot changes blend over half a second.
        normalSnapshot.TransitionTo(.5f);
    }

    public void SetPausedSound() {
        pausedSnapshot.TransitionTo(.5f);
    }

    /// <summary>
    /// Each PlaySound overload returns silently when sound is off and stops the source first, so a
    /// sound still playing restarts from its beginning.
    /// </summary>
    void PlaySound(AudioSource audioSource, float pitch) {
        if (!CanPlaySound()) {
            return;
        }

        audioSource.Stop();
        audioSource.pitch = pitch;
        audioSource.Play();
    }

    void PlaySound(AudioSource audioSource) {
        if (!CanPlaySound()) {
            return;
        }
        audioSource.Stop();
        audioSource.Play();
    }

    /// <summary>
    /// Picks a random clip per play; an empty array gives a null clip.
    /// </summary>
    void PlaySound(AudioSource audioSource, AudioClip[] audioClips) {
        if (!CanPlaySound()) {
            return;
        }
        audioSource.Stop();
        audioSource.clip = GetRandomAudioClip(audioClips);
        audioSource.Play();
    }

    // ---
    // Internal
    // ---

    void SoundEnabledChangedHandler(bool soundEnabled) {
        UpdateSoundAndMusic();
    }

    void MusicEnabledChangedHandler(bool musicEnabled) {
        UpdateSoundAndMusic();
    }

    void UpdateSoundAndMusic() {
        if (Game.Settings.SoundEnabled) {
            mixer.SetFloat(MASTER_VOLUME, 0f);

            if (Game.Settings.MusicEnabled) {
                // Music that is already playing keeps going, and a Stopped state starts nothing.
                if (!musicAudioSource.isPlaying) {
                    if (musicState == MusicState.Menu) {
                        PlayMenuMusic();
                    } else if (musicState == MusicState.Game) {
                        PlayGameMusic();
                    }
                }
            } else {
                musicAudioSource.Stop();
            }
        } else {
            mixer.SetFloat(MASTER_VOLUME, -80f);
            // Music is stopped as well as muted, so it starts from a fresh random clip when sound
            // returns.
            musicAudioSource.Stop();
        }
    }

    // ---
    // Util
    // ---

    AudioClip GetRandomAudioClip(List<AudioClip> audioClips) {
        // An empty list gives null, which PlayMusic passes on as the clip to play.
        if (audioClips.Count == 0) {
            return null;
        }
        return audioClips[UnityEngine.Random.Range(0, audioClips.Count)];
    }

    AudioClip GetRandomAudioClip(AudioClip[] audioClips) {
        if (audioClips.Length == 0) {
            return null;
        }
        return audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
    }

    bool CanPlaySound() {
        return Game.Settings.SoundEnabled;
    }

    /// <summary>
    /// Music needs both settings, while sound effects need only SoundEnabled.
    /// </summary>
    bool CanPlayMusic() {
        return Game.Settings.SoundEnabled && Game.Settings.MusicEnabled;
    }

    // ---

    enum MusicState {
        Stopped,
        Menu,
        Game
    }
}
