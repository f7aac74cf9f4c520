/*
 * Keeps one persistent GameObject with a music AudioSource and a sound AudioSource, created once
 * by Init and held in static fields. Mute settings are loaded from and saved to AY_Data. Each mute
 * change is applied to its source, tracked through AY_GTA and broadcast by AY_EventDispatcher,
 * while volumes live only in memory. Clips come from Resources under Audios/. Init must run before
 * the music methods and StopSound, which use the sources directly.
 */
using UnityEngine;
using System.Collections;
using RalbeVex.Private;


namespace RalbeVex.Public
{
	public class AY_AudioMgr : MonoBehaviour {
		static string audioNameFormat = "Audios/{0}";

		static AY_AudioMgr instance;
		static AudioSource musicSource;
		static AudioSource soundSource;

		static bool initialized;

		static float _musicVolume = 0.5f;
		static float _soundVolume = 1f;
		static bool _musicMute;
		static bool _soundMute;

		/// <summary>
		/// Repeat calls do nothing. An AudioListener is added only when the scene has none.
		/// </summary>
		public static void Init() {
			if (!initialized) {
				_musicMute = AY_Data.GetBool("apprecorder", "music");
				_soundMute = AY_Data.GetBool("apprecorder", "sound");
				
				var go = new GameObject(typeof(AY_AudioMgr).ToString(), typeof(AY_AudioMgr));
				instance = go.GetComponent<AY_AudioMgr>();
				musicSource = go.AddComponent<AudioSource>();
				soundSource = go.AddComponent<AudioSource>();
				DontDestroyOnLoad(go);
				if (FindObjectOfType<AudioListener>() == null) {
					go.AddComponent<AudioListener>();
				}

				musicSource.volume = musicVolume;
				musicSource.mute = musicMute;

				soundSource.volume = soundVolume;
				soundSource.mute = soundMute;

				initialized = true;
			}
		}

		public static float musicVolume {
			get { return _musicVolume; }
			set {
				_musicVolume = value;
				if (musicSource != null) {
					musicSource.volume = value;
				}
			}
		}

		public static float soundVolume {
			get { return _soundVolume; }
			set {
				_soundVolume = value;
				if (soundSource != null) {
					soundSource.volume = value;
				}
			}
		}

		public static bool musicMute {
			get { return _musicMute; }
			set {
				// Setting the current value does nothing. A real change persists the flag, updates
				// the source, records on or off, and dispatches MusicMuteChange with the new
				// value.
				if (_musicMute != value) {
					_musicMute = value;
					AY_Data.SetBool("apprecorder", "music", value, true);
					if (musicSource != null) {
						musicSource.mute = value;
					}

					if(!value){
						AY_GTA.TrackeventSetMusicOn();
					}else{
						AY_GTA.TrackeventSetMusicOff();
					}

					AY_EventDispatcher.Instance.Dispatch(AY_EventType.MusicMuteChange, value);
				}

			}
		}

		public static bool soundMute {
			get { return _soundMute; }
			set {
				// Same pattern as musicMute, for the sound key and SoundMuteChange.
				if (_soundMute != value) {
					_soundMute = value;
					AY_Data.SetBool("apprecorder", "sound", value, true);
					if (soundSource != null) {
						soundSource.mute = value;
					}

					if(!value){
						AY_GTA.TrackeventSetSoundOn();
					}else{
						AY_GTA.TrackeventSetSoundOff();
					}

					AY_EventDispatcher.Instance.Dispatch(AY_EventType.SoundMuteChange, value);
				}
			}
		}

		static string GetAudioPath(string audioName) {
			return string.Format(audioNameFormat, audioName);
		}

		public static void PlayMusic(string musicName, bool loop = true) {
			var audioClip = Resources.Load<AudioClip>(GetAudioPath(musicName));
			musicSource.loop = loop;
			musicSource.clip = audioClip;
			musicSource.Play();
		}

		/// <summary>
		/// Sets the new clip to loop and runs the crossfade on the manager's instance, which only
		/// Init creates.
		/// </summary>
		public static void PlayMusicFadein(string musicName) {
			var audioClip = Resources.Load<AudioClip>(GetAudioPath(musicName));
			musicSource.loop = true;
			instance.StartCoroutine(PlayMusicFadeinEnumerator(audioClip));
		}

		/// <summary>
		/// If a clip is already set, the volume ramps from half of musicVolume down to zero over
		/// 0.5 seconds. The clip is then swapped, and the volume ramps from zero up to musicVolume
		/// over 0.5 seconds (delay * 2); for example, musicVolume 0.8 at delay 0.25 gives 0.4.
		/// Unscaled time keeps the fade running when Time.timeScale is 0.
		/// </summary>
		static IEnumerator PlayMusicFadeinEnumerator(AudioClip clip) {
			float delay = 0.5f;
			if (musicSource.clip != null) {
				while (delay > 0) {
					musicSource.volume = delay * musicVolume;
					delay -= Time.unscaledDeltaTime;
					yield return 1;
				}
			}
			musicSource.clip = clip;
			if (!musicSource.isPlaying) {
				musicSource.Play();
			}
			delay = 0;
			while (delay < 0.5f) {
				musicSource.volume = delay * 2f * musicVolume;
				delay += Time.unscaledDeltaTime;
				yield return 1;
			}
			musicSource.volume = musicVolume;
		}

		public static void StopMusic() {
			musicSource.Stop();
		}

		public static void PauseMusic() {
			musicSource.Pause();
		}

		public static void ResumeMusic() {
			musicSource.UnPause();
		}

		/// <summary>
		/// Plays through AY_Android.PlaySound with the Resources path, not through soundSource, and
		/// checks only the mute flag.
		/// </summary>
		public static void PlaySound(string soundName) {
			if (!_soundMute) {
				AY_Android.PlaySound(GetAudioPath(soundName));
			}
		}

		public static void StopSound() {
			soundSource.Stop();
		}
	}
}
