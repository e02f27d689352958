/*
 * A singleton that persists across scene loads and plays sound effects and one looping music track
 * through two AudioSources on its own GameObject. Mute states are stored as 0 or 1 in PlayerPrefs
 * and applied in Init. Music volume is held in musicVolume, which tweens write and Update copies
 * to the source every frame. Fade-in, fade-out and pitch changes are DOTween tweens; the fade-out
 * carries the id "musicFadeOut" so that StartMusic can cancel it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace NORDETRO.Utils
{
    public class SoundManager : MonoBehaviour
    {

        [Range(0, 1)]
        public float initialMusicVolume = 0.25f;
        [Range(0, 1)]
        public float initialSoundVolume = 0.25f;

        public AudioClip gameMusic;
        public List<AudioClip> soundEffects;


        /// <summary>
        /// The intended music volume. Tweens change this field rather than the AudioSource, and
        /// Update applies it.
        /// </summary>
        private float musicVolume;
        private float soundVolume;

#pragma warning disable

        private AudioSource soundSource;
        private AudioSource musicSource;
        /// <summary>
        /// The first instance is kept; any later one destroys its whole GameObject in Awake.
        /// </summary>
        private static SoundManager instance = null;

        public static SoundManager GetInstance()
        {
            return instance;
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            /**
             * Persist between scenes.
             */
            DontDestroyOnLoad(gameObject);

            Init();
        }

        private void Init()
        {
            // The two sources are only added when the object has none. The first one added plays
            // effects and the second plays music. When ResetSoundManager runs again, the fields
            // keep the sources found earlier.
            if (this.gameObject.GetComponents<AudioSource>().Length == 0)
            {
                soundSource = this.gameObject.AddComponent<AudioSource>();
                musicSource = this.gameObject.AddComponent<AudioSource>();
            }

            musicSource.loop = true;

            int soundMuteStatus = PlayerPrefs.GetInt("soundMuteStatus", 0);
            soundSource.mute = soundMuteStatus == 1 ? true : false;

            int musicMuteStatus = PlayerPrefs.GetInt("musicMuteStatus", 0);
            musicSource.mute = musicMuteStatus == 1 ? true : false;

            // Re-running Init also restores both volumes to their initial values.
            musicVolume = initialMusicVolume;
            soundVolume = initialSoundVolume;
        }

        private void Reset()
        {
            gameObject.name = "soundManager";
        }

        public void ResetSoundManager()
        {
            Init();
        }

        void Update()
        {
            if (musicSource.volume != musicVolume)
            {
                musicSource.volume = musicVolume;
            }
        }

        public void ToggleSound()
        {
            int soundMuteStatus = PlayerPrefs.GetInt("soundMuteStatus", 0);
            // (x + 1) % 2 flips the stored flag between 0 and 1; for example, 1 becomes 0 and the
            // sound is unmuted.
            int newSoundMuteStatus = (soundMuteStatus + 1) % 2;

            soundSource.mute = newSoundMuteStatus == 1 ? true : false;
            PlayerPrefs.SetInt("soundMuteStatus", newSoundMuteStatus);
            PlayerPrefs.Save();
        }

        public void ToggleMusic()
        {
            int musicMuteStatus = PlayerPrefs.GetInt("musicMuteStatus", 0);
            int newMusicMuteStatus = (musicMuteStatus + 1) % 2;

            musicSource.mute = newMusicMuteStatus == 1 ? true : false;
            PlayerPrefs.SetInt("musicMuteStatus", newMusicMuteStatus);
            PlayerPrefs.Save();
        }

        public void StopSounds()
        {
            soundSource.Stop();
        }

        public void PlaySound(string soundName, float pitch = 1, float volume = -1)
        {
            // Every clip whose name matches is played, so duplicate names play together, and no
            // sound plays when nothing matches.
            soundEffects.ForEach((soundClip) =>
            {
                if (soundClip.name == soundName)
                {
                    PlaySound(soundClip, pitch, volume);
                }
            });
        }

        public void PlaySound(int soundIndex, float pitch = 1, float volume = -1)
        {
            // The index must be within soundEffects, or the List indexer throws
            // ArgumentOutOfRangeException.
            PlaySound(soundEffects[soundIndex], pitch, volume);
        }

        public void PlaySound(AudioClip soundClip, float pitch = 1, float volume = -1)
        {
            soundSource.pitch = pitch;
            // Any volume of 0 or below, including the default of -1, falls back to
            // initialSoundVolume. The pitch is set on the shared source, so it applies to every
            // later effect.
            soundSource.PlayOneShot(soundClip, volume > 0 ? volume : initialSoundVolume);
        }

        public void StartMusic(AudioClip musicClip = null, bool fadeIn = true)
        {
            // A fade-out still running ends now, so it cannot stop the music started here.
            DOTween.Kill("musicFadeOut");

            // A different clip, including null, replaces the current one. When the same clip is
            // already playing the call returns and the track is not restarted.
            if (musicClip != musicSource.clip)
            {
                musicSource.clip = musicClip;
            }
            else if (musicSource.isPlaying)
            {
                return;
            }

            // Resets the pitch, which a fade-out lowers toward 0.
            musicSource.pitch = 1;

            if (fadeIn == true)
            {
                // Ramps the volume from 0 to initialMusicVolume over 1 s with an InExpo ease and
                // starts playback when the tween starts.
                DOTween.To((value) => { musicVolume = value; }, 0, initialMusicVolume, 1).SetEase(Ease.InExpo).OnStart(musicSource.Play);
            }
            else
            {
                // Without a fade, playback starts at whatever musicVolume currently holds.
                musicSource.Play();
            }
        }

        public void StopMusic(bool fadeOut = true)
        {

            // Also completes tweens that target this GameObject, which are the pitch tweens from
            // ChangeMusicPitch; the fade-out tween has no target, so it is not affected.
            if (fadeOut == true)
            {
                // fade out music
                DOTween.To((value) => { musicSource.pitch = value; musicVolume = Mathf.Clamp01(value * 4); }, musicSource.pitch, 0, 1).SetEase(Ease.Linear).SetId("musicFadeOut").OnKill(() =>
                {
                    musicSource.Stop();
                    musicVolume = initialMusicVolume;
                });
            }
            else
            {
                musicSource.Stop();
            }

            // complete tweens targeting this object
            DOTween.Complete(gameObject, false);
        }

        public void ChangeMusicPitch(float targetValue, bool autoPilot = true, float duration = 1, float delay = 0)
        {
            if (autoPilot == true)
            {
                // Waits for the next multiple of 4 seconds of playback and then switches at once.
                // Example: at a time of 9.5, CeilToInt(2.375) = 3, so the delay is 12 − 9.5 = 2.5
                // s.
                delay = (Mathf.CeilToInt(musicSource.time / 4) * 4) - musicSource.time;
                duration = 0;
            }

            // Finishing earlier pitch tweens first snaps them to their end values, so only this
            // tween drives the pitch afterward.
            DOTween.Complete(gameObject, false);
            DOTween.To(SetMusicPitch, musicSource.pitch, targetValue, duration).SetTarget(gameObject).SetEase(Ease.Linear).SetDelay(delay);
        }

        public bool GetSoundMuteStatus()
        {
            // Reads the stored flag rather than the AudioSource, so the result reflects the last
            // toggle even before Init has applied it.
            int soundMuteStatus = PlayerPrefs.GetInt("soundMuteStatus", 0);
            return soundMuteStatus == 1 ? true : false;
        }

        public bool GetMusicMuteStatus()
        {
            int musicMuteStatus = PlayerPrefs.GetInt("musicMuteStatus", 0);
            return musicMuteStatus == 1 ? true : false;
        }

        public void SetMusicPitch(float value)
        {
            musicSource.pitch = value;
        }

        public float GetMusicPitch()
        {
            return musicSource.pitch;
        }

        public AudioClip GetMusicClip()
        {
            return musicSource.clip;
        }
    }
}
