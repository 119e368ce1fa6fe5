/*
 * Plays sound effects through a pool of AudioSources on a host MonoBehaviour, following a
 * sound-or-mute mode kept in PlayerPrefs. Initialize runs once, storing the host and config and
 * resetting the pool to the single recycled source. Each Play call takes an idle source or adds a
 * new one to the host, and it schedules the callback after the clip through
 * AppController.WaitAction; when muted, some overloads call the callback straight away. Fades run
 * as coroutines on the same host.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MelvoVel.Foundation
{
	public sealed class SoundManager
	{
		private const string SOUND_MODE_KEY = "sound_mode";
		public const float BG_SOUND_MAX_VOL = .5f;
		public const float BG_SOUND_FADE_DURATION = 1f;

		/// <summary>
		/// This is a public field, not an event, so assigning to it replaces every handler.
		/// </summary>
		public static Action<SoundMode> OnChangeMode = delegate { };

		private static bool isInit = false;
		private static SoundConfig config;
		private static SoundMode _soundMode;
		public static SoundMode soundMode { get { return _soundMode; } }
		private static MonoBehaviour mono;

		public static bool IsInitialized()
		{
			return isInit;
		}

		public static void Initialize(MonoBehaviour _mono, SoundConfig _config)
		{
			if (isInit) {
				return;
			}

			mono = _mono;
			isInit = true;
			config = _config;
			// The pool is reset to the one configured source; more are added on demand.
			config.sources.Clear();
			config.sources.Add(config.sourceToRecycle);

			InitSoundMode();
		}

		static AudioSource getFreeAudioSource()
		{
			// A source counts as free when it is not playing. The pool grows when all are busy and
			// never shrinks.
			for (int i = 0; i < config.sources.Count; i++)
			{
				if (!config.sources[i].isPlaying)
				{
					return config.sources[i];
				}
			}
			var x = mono.gameObject.AddComponent<AudioSource>();
			x.playOnAwake = false;
			config.sources.Add(x);
			return x;
		}

		public static void Play(SoundName soundType, Action callback = null)
		{
			if (_soundMode == SoundMode.Sound)
			{
				AudioSource src = getFreeAudioSource();
				// Clips are indexed by the enum's number, so SoundName order must match the order
				// of the clips list.
				src.clip = config.clips[(int)soundType].clip;
				Play(src, callback);
			}
			else
			{
				// When muted, the callback runs at once so that code waiting for the sound still
				// goes on.
				if (callback != null) callback();
			}
		}

		public static void Play(AudioSource audioSource, Action callback = null)
		{
			// When muted, this overload neither plays nor calls the callback.
			if (_soundMode == SoundMode.Sound)
			{
				audioSource.Play();
				if (callback != null)
					AppController.WaitAction(callback, audioSource.clip.length + 0.1f);
			}
		}

		public static void Play(AudioClip audioClip, Action callback = null)
		{
			if (_soundMode == SoundMode.Sound)
			{
				AudioSource src = getFreeAudioSource();
				src.clip = audioClip;
				Play(src, callback);
			}
			else
			{
				if (callback != null) callback();
			}
		}

		public static AudioClip audioClip(SoundName soundType)
		{
			return config.clips[(int)soundType].clip;
		}

		public static void Toggle()
		{
			// Only Sound and Mute switch; any other mode is left unchanged.
			if (_soundMode == SoundMode.Sound)
			{
				SetMode(SoundMode.Mute);
			}
			else if (_soundMode == SoundMode.Mute)
			{
				SetMode(SoundMode.Sound);
			}
		}

		private static void InitSoundMode()
		{
			if (PlayerPrefs.HasKey(SOUND_MODE_KEY))
			{
				_soundMode = (SoundMode)PlayerPrefs.GetInt(SOUND_MODE_KEY);
			}
			else
			{
				_soundMode = config.defaultMode;
				// On first run the default is saved without raising OnChangeMode.
				SetMode(_soundMode, false);
			}
		}

		private static void SetMode(SoundMode mode, bool raiseEvents = true)
		{
			_soundMode = mode;
			PlayerPrefs.SetInt(SOUND_MODE_KEY, (int)mode);
			if(raiseEvents)
			{
				OnChangeMode(mode);
			}
		}

		public static void PlayWithFade(AudioSource _audioSource, float duration, float startVol, float endVol, Action callback = null)
		{
			// When muted, nothing starts and the callback is not called.
			if (soundMode == SoundMode.Sound)
				mono.StartCoroutine(IFadeSound(_audioSource, duration, startVol, endVol, callback));
		}

		public static void StopWithFade(AudioSource _audioSource, float duration, float startVol, float endVol, Action callback = null)
		{
			if(_audioSource.isPlaying)
				mono.StartCoroutine(IFadeSoundStop(_audioSource, duration, startVol, endVol, callback));
		}

		private static IEnumerator IFadeSoundStop(AudioSource _audioSource, float duration, float startVol, float endVol, Action callback = null)
		{
			float i = 0;

			// Each frame adds deltaTime / duration, so a 1-second fade at 60 fps takes about 60
			// steps. Afterwards the volume is set exactly to endVol.
			while (i < 1)
			{
				_audioSource.volume = Mathf.Lerp(startVol, endVol, i);
				yield return null;
				i += Time.deltaTime / duration;
			}
			_audioSource.volume = endVol;

			// The callback runs before the source is stopped.
			if (callback != null) callback();

			if(_audioSource.isPlaying)
				_audioSource.Stop();
		}

		private static IEnumerator IFadeSound(AudioSource _audioSource, float duration, float startVol, float endVol, Action callback = null)
		{
			if (!_audioSource.isPlaying)
				_audioSource.Play();

			float i = 0;

			while (i < 1)
			{
				_audioSource.volume = Mathf.Lerp(startVol, endVol, i);
				yield return null;
				i += Time.deltaTime / duration;
			}
			_audioSource.volume = endVol;

			if (callback != null) callback();
		}
	}

	[System.Serializable]
	public class SoundClip
	{
		public string name;
		public AudioClip clip;
	}
	
	[System.Serializable]
	public class SoundConfig
	{
		public SoundMode defaultMode;
		public List<SoundClip> clips;
		public AudioSource sourceToRecycle;
		/// <summary>
		/// Hidden in the Inspector, but still serialized.
		/// </summary>
		[HideInInspector] public bool clipExpanded;
		public List<AudioSource> sources = new List<AudioSource>();
	}
}
