using EVDAFEN;
using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
    /// <summary>
    /// Plays sounds from a pool of AudioUnits, at most one per id, and looks active units up by id.
    /// The id "_music_" is reserved for the current music track.
    /// </summary>
    public static class Audio
    {
        private const string AvailableUnitName = "(available)";

        private static IPool<AudioUnit> _availableAudioUnits;
        private static GameObject _audioContainer = null;
        private static Dictionary<string, AudioUnit> _activeAudioUnits = new Dictionary<string, AudioUnit>();
        private static bool _hasLoaded = false;
        private static bool _muteSound = false;
        private static bool _muteMusic = false;

        #region Properties

        private static GameObject AudioContainer
        {
            get
            {
                if (_audioContainer == null)
                {
                    // Reuses an existing "_Audio_" object by name before creating one. A created
                    // one survives scene loads, so pooled units parented to it do too.
                    _audioContainer = GameObject.Find("_Audio_");
                    if (_audioContainer == null)
                    {
                        _audioContainer = new GameObject("_Audio_");
                        UnityEngine.Object.DontDestroyOnLoad(_audioContainer);
                    }
                }

                return _audioContainer;
            }
        }

        public static bool IsSoundEffectsMuted
        {
            get 
            {
                // Mute flags are read from settings lazily, and only once.
                Load();
                return _muteSound;
            }

            set
            {
                _muteSound = value;
                // Persisted at once and applied to units already playing. New units pick up the
                // flag in Play.
                Storage.settings.Set("_muteSound", _muteSound, true);
                foreach (KeyValuePair<string, AudioUnit> item in _activeAudioUnits)
                {
                    if (item.Value.Type == AudioUnit.AudioType.SoundEffect)
                    {
                        item.Value.IsMute = _muteSound;
                    }
                }
            }
        }

        public static bool IsMusicMuted
        {
            get 
            {
                Load();
                return _muteMusic;
            }

            set
            {
                _muteMusic = value;
                Storage.settings.Set("_muteMusic", _muteMusic, true);
                foreach (KeyValuePair<string, AudioUnit> item in _activeAudioUnits)
                {
                    if (item.Value.Type == AudioUnit.AudioType.Music)
                    {
                        item.Value.IsMute = _muteMusic;
                    }
                }
            }
        }

        #endregion

        #region Persistence

        static void Load()
        {
            if (_hasLoaded)
            {
                return;
            }

            _muteSound = Storage.settings.GetBool("_muteSound");
            _muteMusic = Storage.settings.GetBool("_muteMusic");
            _hasLoaded = true;
        }

        #endregion Persistence

        #region Music

        public static void PlayMusicWithCrossFade(AudioClip pClip, float pVolume, float pCrossFadeTime = 1f, bool pLoop = false)
        {
            // While muted nothing starts, so unmuting later does not bring this track back by
            // itself.
            if (IsMusicMuted)
            {
                return;
            }

            // The same clip already playing is never restarted. Only a volume difference triggers
            // a fade back in, to the new volume.
            if (IsSameSoundPlaying("_music_", pClip))
            {
                if (GetAudioUnit("_music_").audio.volume != pVolume)
                {
                    SetMusicVolume(pVolume);
                    ResumeMusic(pCrossFadeTime);
                }

                return;
            }

            // When a different clip is playing, the old one fades out while the new one fades in.
            if (IsSoundPlaying("_music_"))
            {
                CrossFadeMusic(pCrossFadeTime, pClip, pVolume, pLoop);
                return;
            }

            // Play and fade in
            PlayMusic(pClip, pVolume, pLoop);
            ResumeMusic(pCrossFadeTime);
        }

        public static void PlayMusic(AudioClip pClip, float pVolume, bool pLoop = false)
        {
            if (IsMusicMuted)
            {
                return;
            }

            // Removed at once without a fade, because Play ignores an id that is still active.
            AudioUnit unit = GetAudioUnit("_music_");
            if (unit != null)
            {
                unit.Remove();
            }

            Play("_music_", pClip, Vector3.zero, null, AudioUnit.AudioType.Music, pLoop);
            SetMusicVolume(pVolume);

            unit = GetAudioUnit("_music_");
            if (unit != null && unit.AudioSource != null)
            {
                // Set after Play, which resets priority to 128. In Unity 0 is the highest
                // priority, so music keeps its voice when sources run short.
                unit.AudioSource.priority = 0;
            }
        }

        public static void StopMusic(float pFadeTime = 0f)
        {
            Stop("_music_", pFadeTime);
        }

        public static void SetMusicVolume(float pVolume)
        {
            SetVolume("_music_", pVolume);
        }

        public static void PauseMusic(float pFadeTime = 0f)
        {
            Pause("_music_", pFadeTime);
        }

        public static bool ResumeMusic(float pFadeTime = 0f)
        {
            if (IsMusicMuted)
            {
                return false;
            }

            return Resume("_music_", pFadeTime);
        }

        /// <summary>
        /// Replaces the current music with something else.
        /// </summary>
        /// <param name="pFadeTime">Fade time.</param>
        /// <param name="pMusic">New music clip to play.</param>
        /// <param name="pVolume">Volume for new music.</param>
        public static void CrossFadeMusic(float pFadeTime, AudioClip pMusic, float pVolume, bool pLoop = false)
        {
            AudioUnit unit = GetAudioUnit("_music_");
            if (unit != null)
            {
                // Move this audio source out of active sound effects.
                _activeAudioUnits.Remove(unit.Id);

                // Rename id so that we can easily lookup it up when fading out.
                unit.Id = "_music_crossfade_" + UnityEngine.Random.Range(0, int.MaxValue);
                unit.gameObject.name = unit.Id;
                _activeAudioUnits.Add(unit.Id, unit);

                // Start fading out.
                unit.Stop(pFadeTime);
            }

            // Play music and fade it in.
            PlayMusic(pMusic, pVolume, pLoop);
            // PlayMusic sets the volume, then Resume with a fade starts from 0 and rises to it.
            ResumeMusic(pFadeTime);
        }

        #endregion Music

        #region Command

        /// <summary>
        /// Pauses the sound with given id.
        /// </summary>
        /// <param name="pID">ID of the sound to pause</param>
        /// <param name="pFadeTime">Perform fade out in given time</param>
        public static void Pause(string pID, float pFadeTime = 0f)
        {
            // Ids with no active sound are ignored.
            if (!IsSoundPlaying(pID))
            {
                return;
            }
            
            AudioUnit unit = GetAudioUnit(pID);
            unit.Pause(pFadeTime);
        }

        /// <summary>
        /// Resumes the paused sound. If no sound is playing with given id nothing happens.
        /// </summary>
        /// <param name="pID">ID of the sound to resume</param>
        /// <param name="pFadeTime">Perform fade in effect in given time</param>
        public static bool Resume(string pID, float pFadeTime = 0f)
        {
            AudioUnit unit = GetAudioUnit(pID);
            if (unit == null)
            {
                // Returns false when no sound with this id is active.
                return false;
            }
            
            unit.Resume(pFadeTime);
            return true;
        }


        /// <summary>
        /// Play a random clip from the sent collection.
        /// </summary>
        /// <param name="pID">Name.</param>
        /// <param name="pClips">Clips.</param>
        public static void PlayRandom(string pID, AudioClip[] pClips)
        {
            Play(pID, GetRandomClip(pClips));
        }

        /// <summary>
        /// Plays a random audioclip from the given collection at pPosition
        /// </summary>
        /// <param name="pID">ID of the clip</param>
        /// <param name="pClips">Collection of clips to choose from</param>
        /// <param name="pPosition">World coordinates</param>
        public static void PlayRandom(string pID, AudioClip[] pClips, Vector3 pPosition)
        {
            Play(pID, GetRandomClip(pClips), pPosition);
        }

        /// <summary>
        /// Plays a random audioclip from the given collection on the sent transform.
        /// </summary>
        /// <param name="pID">ID of the clip</param>
        /// <param name="pClips">Collection of clips to choose from</param>
        /// <param name="pTransform">Transform to play sound from</param>
        public static void PlayRandom(string pID, AudioClip[] pClips, Transform pTransform)
        {
            Play(pID, GetRandomClip(pClips), pTransform);
        }

        /// <summary>
        /// Plays the audioclip in front of the camera.
        /// </summary>
        /// <param name="pID">ID of the clip</param>
        /// <param name="pClip">AudioClip to play</param>
        public static void Play(string pID, AudioClip pClip)
        {
            // Requires Camera.main, and places the sound 10 units in front of it.
            Play(pID, pClip, Camera.main.transform.position + Camera.main.transform.forward * 10);
        }

        /// <summary>
        /// Plays the audioclip at the given position.
        /// </summary>
        /// <param name="pID">ID of the clip</param>
        /// <param name="pClip">AudioClip to play</param>
        /// <param name="pPosition">World coordinates to play the clip from</param>
        public static void Play(string pID, AudioClip pClip, Vector3 pPosition)
        {
            Play(pID, pClip, pPosition, null);
        }

        /// <summary>
        /// Plays the audioclip and attaches it to the given transforms position
        /// </summary>
        /// <param name="pID">ID of the clip</param>
        /// <param name="pClip">AudioClip to play</param>
        /// <param name="pTransform">Transform reference</param>
        public static void Play(string pID, AudioClip pClip, Transform pTransform)
        {
            Play(pID, pClip, Vector3.zero, pTransform);
        }

        private static void Play(string pID, AudioClip pClip, Vector3 pPosition, Transform pTransform, 
            AudioUnit.AudioType pType = AudioUnit.AudioType.SoundEffect, bool pLoop = false)
        {
            if (IsSoundEffectsMuted && pType == AudioUnit.AudioType.SoundEffect)
            {
                return;
            }

            // Don't play same sound again
            if (IsSoundPlaying(pID))
            {
                return;
            }

            if (_availableAudioUnits == null)
            {
                _availableAudioUnits = new Pool<AudioUnit>(CreateAudioUnit, 8, true);
            }

            // Pooled units carry state from their last use, so every field is set again here.
            AudioUnit unit = _availableAudioUnits.Take();
            unit.gameObject.name = pID;
            unit.Id = pID;
            unit.Type = pType;
            unit.Volume = 1f;
            unit.IsMute = pType == AudioUnit.AudioType.Music ? IsMusicMuted : IsSoundEffectsMuted;
            unit.AudioSource.clip = pClip;
            unit.AudioSource.loop = pLoop;
            unit.AudioSource.playOnAwake = false;
            unit.AudioSource.priority = 128;
            unit.AudioSource.Play();
            // Arms the unit so a later Remove raises Removed and returns it to the pool.
            unit.Play();
            if (pTransform == null)
            {
                unit.transform.parent = AudioContainer.transform;
            }
            else
            {
                unit.transform.parent = pTransform;
            }

            // This is a local position, so when a transform is given, Vector3.zero puts the sound
            // on it.
            unit.transform.localPosition = pPosition;
            // Added last. Add throws on a duplicate key, which the IsSoundPlaying check above
            // rules out.
            _activeAudioUnits.Add(pID, unit);
        }

        private static AudioUnit CreateAudioUnit()
        {
            GameObject unitContainer = new GameObject();
            unitContainer.transform.parent = AudioContainer.transform;
            unitContainer.transform.localPosition = Vector3.zero;
            unitContainer.name = AvailableUnitName;

            AudioSource audioSource = unitContainer.AddComponent<AudioSource>();
            AudioUnit unit = unitContainer.AddComponent<AudioUnit>();
            unit.AudioSource = audioSource;
            // Subscribed once at creation, so reusing the unit from the pool never adds a second
            // handler.
            unit.Removed += OnAudioRemoved;

            return unit;
        }

        /// <summary>
        /// Plays the sent audioClip on loop.
        /// </summary>
        /// <param name="pID">Name.</param>
        /// <param name="pClip">Clip.</param>
        public static void PlayLoop(string pID, AudioClip pClip)
        {
            Play(pID, pClip, Camera.main.transform.position + Camera.main.transform.forward * 10, null, AudioUnit.AudioType.SoundEffect, true);
        }

        public static void Stop(string pID)
        {
            Stop(pID, 0f);
        }

        /// <summary>
        /// Stops the sound with given ID with given fade effect.
        /// </summary>
        /// <param name="pID">ID of the sound to stop</param>
        /// <param name="pFadeTime">Perform fade out in given time</param>
        public static void Stop(string pID, float pFadeTime)
        {
            if (!IsSoundPlaying(pID))
            {
                return;
            }

            AudioUnit unit = GetAudioUnit(pID);
            unit.Stop(pFadeTime);
        }

        /// <summary>
        /// Sets to volume of the sound with given ID.
        /// </summary>
        /// <param name="pID">ID of the sound</param>
        /// <param name="pVolume">Volume of the sound. Range [0..1]</param>
        public static void SetVolume(string pID, float pVolume)
        {
            if (!IsSoundPlaying(pID))
            {
                return;
            }

            AudioUnit unit = GetAudioUnit(pID);
            unit.Volume = pVolume;
        }

        /// <summary>
        /// Called when an audio is removed.
        /// </summary>
        private static void OnAudioRemoved(AudioUnit pUnit)
        {
            _activeAudioUnits.Remove(pUnit.Id);
            _availableAudioUnits.Recycle(pUnit);

            // Reparenting detaches the unit from any transform it followed, so destroying that
            // transform does not destroy the pooled unit.
            pUnit.transform.parent = AudioContainer.transform;
            pUnit.gameObject.name = AvailableUnitName;
        }

        #endregion Command

        #region Querying

        /// <summary>
        /// Is sound with given ID is currently playing?
        /// </summary>
        /// <param name="pID">ID of the sound</param>
        public static bool IsSoundPlaying(string pID)
        {
            return _activeAudioUnits.ContainsKey(pID);
        }

        /// <summary>
        /// Is the given clip currently playing with given ID?
        /// </summary>
        /// <param name="pID">ID of the sound</param>
        public static bool IsSameSoundPlaying(string pID, AudioClip sound)
        {
            AudioUnit voice;
            if (!_activeAudioUnits.TryGetValue(pID, out voice))
            {
                return false;
            }

            return voice.AudioSource.clip.Equals(sound);
        }

        /// <summary>
        /// Gets the audio unit. Null if sound with given
        /// ID is not currently playing.
        /// </summary>
        /// <param name="pID">ID of the sound.</param>
        /// <returns>The audio unit</returns>
        public static AudioUnit GetAudioUnit(string pID)
        {
            AudioUnit unit;
            if (_activeAudioUnits.TryGetValue(pID, out unit))
            {
                return unit;
            }

            return null;
        }

        #endregion Querying

        #region Helpers

        private static AudioClip GetRandomClip(AudioClip[] pClips)
        {
            // The integer Range excludes its maximum, so every index is valid. An empty array
            // throws.
            return pClips[UnityEngine.Random.Range(0, pClips.Length)];
        }

        #endregion Helpers
    }
}
