/*
 * Plays background music and pooled sound effects from clips loaded in Awake from a Resources
 * "Audios" folder, keyed by clip name. The static methods share one state: the clip table, one
 * looping background AudioSource added in Awake, a map from effect name to the source last used
 * for it, and per-name start counters that Update clears every AudioEffectDetalTime seconds to
 * limit how often a clip can start. Awake must run before any play call, since both the clip table
 * and the background source are filled there. Effect sources are extra AudioSource components on
 * the manager's own GameObject and are reused once idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Sound {

    public class SoundManager : Singleton<SoundManager> {

        /// <summary>
        /// Per-name limit: once a clip name's counter reaches this within one counting window,
        /// further play requests for that name return without playing.
        /// </summary>
        public static int AudioEffectMaxCount = 3;

        /// <summary>
        /// Length in seconds of the counting window; Update clears every counter once tempTime
        /// passes it.
        /// </summary>
        public float AudioEffectDetalTime = 1f;

        /// <summary>
        /// Seconds added up since the counters were last cleared.
        /// </summary>
        private float tempTime;

        /// <summary>
        /// Every clip under Resources/Audios, by name; Add in Awake throws if two clips share a
        /// name.
        /// </summary>
        private static readonly Dictionary<string, AudioClip> SoundDictionary = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Effect name to the source that last played it; GetAudioSource reuses idle entries, and
        /// the stop, play-all, clean and volume methods act on these sources.
        /// </summary>
        private static Dictionary<string, AudioSource> _soundDic = new Dictionary<string, AudioSource>();

        /// <summary>
        /// Created in Awake; until then it is null and PlayBgAudio returns early.
        /// </summary>
        private static AudioSource _bgAudioSource;

        private static float _volume = 0.5f;

        private static float _sevolume = 1f;

        /// <summary>
        /// Current background clip name, read by PlayMusic; StopBgAudio empties it.
        /// </summary>
        private static string _audioName = string.Empty;

        /// <summary>
        /// Start counts per clip name within the current window, shared by pooled and 3D effects.
        /// </summary>
        private static Dictionary<string, int> _audioEffectCountDictionary = new Dictionary<string, int>();

        /// <summary>
        /// Sources paused by PauseAllMusic, restarted and cleared by ResumeAllMusic.
        /// </summary>
        private static List<AudioSource> _currentPlayingAudioSources = new List<AudioSource>();

        /// <summary>
        /// A stored PlayerBGMusicFlag of 1 disables music; any other value, including the 0 read
        /// when the key is absent, allows it. If a track is playing, DisBgAudio mutes it at once
        /// and swaps clips after delayTime; otherwise the new clip starts immediately.
        /// </summary>
        public static void PlayBgAudio(string audioName, float delayTime = 0.5f) {
            int musicFlag = PlayerPrefs.GetInt("PlayerBGMusicFlag");
            if (musicFlag == 1) { return; }

            if (SoundDictionary.ContainsKey(audioName)) {
                _audioName = audioName;
                EDebug.Log("Now is Playing:" + _audioName);
                if (_bgAudioSource == null) {
                    return;
                }
                if (_bgAudioSource.isPlaying) {
                    Instance.StartCoroutine(DisBgAudio(delayTime));
                } else {
                    PlayMusic(delayTime);
                }
            } else {
                EDebug.LogWarning("=========> 没有找到背景音乐：" + audioName + " <==========");
            }
        }

        public static void StopBgAudio() {
            _audioName = string.Empty;
            if (_bgAudioSource != null) {
                _bgAudioSource.Stop();
            }
        }

        /// <summary>
        /// Unknown names only log a warning, and names at the limit are dropped. The clip is still
        /// assigned, registered and counted when PlayerSoundEffectFlag is nonzero and nothing
        /// plays.
        /// </summary>
        public static void PlayAudioEffect(string audioEffectName) {
            if (SoundDictionary.ContainsKey(audioEffectName)) {
                if (_audioEffectCountDictionary.ContainsKey(audioEffectName) &&
                    _audioEffectCountDictionary[audioEffectName] >= AudioEffectMaxCount) {
                    return;
                }
                // An idle registered source, or a newly added component.
                AudioSource audioSource = GetAudioSource();
                audioSource.clip = SoundDictionary[audioEffectName];
                audioSource.volume = _sevolume;
                int soundEffectFlag = PlayerPrefs.GetInt("PlayerSoundEffectFlag");
                if (soundEffectFlag == 0) { audioSource.Play(); }
                if (_soundDic.ContainsKey(audioEffectName)) {
                    _soundDic[audioEffectName] = audioSource;
                } else {
                    _soundDic.Add(audioEffectName, audioSource);
                }
                if (_audioEffectCountDictionary.ContainsKey(audioEffectName)) {
                    _audioEffectCountDictionary[audioEffectName] += _audioEffectCountDictionary[audioEffectName];
                } else {
                    _audioEffectCountDictionary.Add(audioEffectName, 1);
                }
            } else {
                EDebug.LogWarning("=========> 没有找到音效：" + audioEffectName + " <==========");
            }
        }

        /// <summary>
        /// Plays a caller-owned source under the same per-clip-name limit; a setVolume of 0 or less
        /// uses the effect volume, so the default -1 gives the global setting while 0.8 gives 0.8.
        /// The source is not registered in _soundDic, so the stop-all and volume methods do not
        /// reach it.
        /// </summary>
        public static void Play3DAudioEffect(AudioSource audioSource, float setVolume = -1) {
            if (audioSource == null) {
                return;
            }
            if (audioSource.clip == null) {
                return;
            }
            if (_audioEffectCountDictionary.ContainsKey(audioSource.clip.name) &&
                _audioEffectCountDictionary[audioSource.clip.name] >= AudioEffectMaxCount) {
                return;
            }
            audioSource.volume = setVolume > 0 ? setVolume : _sevolume;
            audioSource.Play();
            if (_audioEffectCountDictionary.ContainsKey(audioSource.clip.name)) {
                _audioEffectCountDictionary[audioSource.clip.name] +=
                    _audioEffectCountDictionary[audioSource.clip.name];
            } else {
                _audioEffectCountDictionary.Add(audioSource.clip.name, 1);
            }
        }

        public static void Stop3DAudioEffect(AudioSource audioSource) {
            if (audioSource == null) {
                return;
            }
            if (audioSource.clip == null) {
                return;
            }
            // Looks up the pooled source registered under the clip's name and stops that one.
            StopEffectAudio(audioSource.clip.name);
        }

        public static void StopAllEffectAudio() {
            foreach (KeyValuePair<string, AudioSource> kp in _soundDic) {
                kp.Value.Stop();
            }
        }

        /// <summary>
        /// Play starts every registered source from its clip, including ones that had finished.
        /// </summary>
        public static void PlayAllEffectAudio() {
            foreach (KeyValuePair<string, AudioSource> kp in _soundDic) {
                kp.Value.Play();
            }
        }

        public static void StopEffectAudio(string audioName) {
            if (!_soundDic.ContainsKey(audioName) || _soundDic[audioName] == null) {
                return;
            }
            _soundDic[audioName].Stop();
        }

        /// <summary>
        ///     Clean all effect component.
        /// </summary>
        public static void CleanAllEffectComponent() {
            // In this class only Awake fills the clip table, so afterwards play calls just log
            // warnings.
            SoundDictionary.Clear();
            StopAllEffectAudio();
            foreach (KeyValuePair<string, AudioSource> kp in _soundDic) {
                // Destroys the AudioSource components, not the GameObject, so the manager itself
                // survives.
                Destroy(kp.Value);
            }
            _soundDic.Clear();
        }

        public static void SetBgmVolume(float bgmvalue, float delayTime = 0f) {
            // Stored so the next PlayMusic applies it even if the source is replaced.
            _volume = bgmvalue;
            if (_bgAudioSource != null) {
                _bgAudioSource.volume = _volume;
            }
        }

        /// <summary>
        /// Each registered effect is stopped before the new level is applied, so changing the
        /// volume cuts off effects in progress.
        /// </summary>
        public static void SetSeVolume(float value, float delayTime) {
            _sevolume = value;
            foreach (KeyValuePair<string, AudioSource> kp in _soundDic) {
                kp.Value.Stop();
                kp.Value.volume = _sevolume;
            }
        }

        public static float GetBgmVolume() {
            return _volume;
        }

        public static float GetSeVolume() {
            return _sevolume;
        }

        public static void PauseAllMusic() {
            // Finds every active AudioSource in the loaded scenes, background source included, and
            // records only those playing so ResumeAllMusic restarts exactly them.
            AudioSource[] auds = FindObjectsOfType<AudioSource>();
            foreach (AudioSource aud in auds) {
                if (aud.isPlaying) {
                    _currentPlayingAudioSources.Add(aud);
                    aud.Pause();
                }
            }
        }

        public static void ResumeAllMusic() {
            foreach (AudioSource aud in _currentPlayingAudioSources) {
                // Sources destroyed while paused compare equal to null in Unity and are skipped.
                if (aud == null) {
                    continue;
                }
                aud.Play();
            }
            _currentPlayingAudioSources.Clear();
        }

        protected override void Awake() {
            // A second SoundManager throws here instead of being quietly discarded.
            if (InstanceField != null) {
                throw new Exception("InstanceField must have only one");
            }
            base.Awake();
            AudioClip[] clips = Resources.LoadAll<AudioClip>("Audios");
            _bgAudioSource = gameObject.AddComponent<AudioSource>();
            _bgAudioSource.loop = true;
            foreach (AudioClip clip in clips) {
                SoundDictionary.Add(clip.name, clip);
            }
        }

        /// <summary>
        /// Example with a 1 s window at 60 fps: tempTime passes 1 after about 61 frames; that frame
        /// resets it to 0 and clears every counter instead of adding time.
        /// </summary>
        private void Update() {
            if (tempTime <= AudioEffectDetalTime) {
                tempTime += Time.deltaTime;
            } else {
                tempTime = 0;
                _audioEffectCountDictionary.Clear();
            }
        }

        /// <summary>
        /// First idle source in the dictionary; a playing source is never handed out, so
        /// overlapping effects each get their own component.
        /// </summary>
        private static AudioSource GetAudioSource() {
            foreach (KeyValuePair<string, AudioSource> keyValuePair in _soundDic
                .Where(tmp => !tmp.Value.isPlaying)) {
                return keyValuePair.Value;
            }
            AudioSource audioSource2 = Instance.gameObject.AddComponent<AudioSource>();
            return audioSource2;
        }

        /// <summary>
        /// The old track keeps playing muted during the wait; if PlayBgAudio is called again
        /// meanwhile, PlayMusic plays the latest requested name.
        /// </summary>
        private static IEnumerator DisBgAudio(float delayTime) {
            _bgAudioSource.volume = 0;

            yield return new WaitForSeconds(delayTime);
            PlayMusic(delayTime);
        }

        /// <summary>
        /// Reads _audioName, not a parameter, so the clip played is the one most recently
        /// requested; resetting volume to _volume undoes the mute set by DisBgAudio.
        /// </summary>
        private static void PlayMusic(float delayTime) {
            _bgAudioSource.clip = SoundDictionary[_audioName];
            _bgAudioSource.Play();
            _bgAudioSource.volume = 0;
            _bgAudioSource.volume = _volume;
        }
    }
}
