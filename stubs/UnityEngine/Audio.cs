// Stand-in for the game engine's audio: AudioClip (a blank clip lasts one second),
// AudioSource (plays nothing; keeps clip, volume, loop, mute and reports isPlaying while the clip's length of
// game time has not passed, or forever when looping), UnityEngine.Audio.AudioMixer.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; } = 1f;
	}

	public abstract class AudioBehaviour : Behaviour { }

	public sealed class AudioSource : AudioBehaviour
	{
		bool m_playing, m_paused, m_played;
		float m_startTime, m_pausedAt;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		float Elapsed => (m_paused ? m_pausedAt : Time.time) - m_startTime;
		float Length => clip != null ? clip.length / Math.Max(0.01f, Math.Abs(pitch)) : 0f;
		public bool isPlaying { get { CheckAutoPlay(); return m_playing && !m_paused && (loop ? clip != null : Elapsed < Length); } }
		public float time
		{
			get { float e = Math.Max(0f, Elapsed) * Math.Abs(pitch); return clip == null || !m_playing ? 0f : loop && clip.length > 0 ? e % clip.length : Math.Min(e, clip.length); }
			set { m_startTime = Time.time - value / Math.Max(0.01f, Math.Abs(pitch)); }
		}

		// The engine plays a play-on-awake source when its object first becomes active.
		void CheckAutoPlay() { if (!m_played && playOnAwake && clip != null && (object)gameObject != null && gameObject.activeInHierarchy) Play(); }

		public void Play() { m_played = m_playing = true; m_paused = false; m_startTime = Time.time; }
		public void PlayDelayed(float delay) { Play(); m_startTime = Time.time + delay; }
		public void PlayOneShot(AudioClip oneShotClip) { }
		public void PlayOneShot(AudioClip oneShotClip, float volumeScale) { }
		public void Stop() { m_playing = m_paused = false; m_played = true; }
		public void Pause() { if (m_playing && !m_paused) { m_paused = true; m_pausedAt = Time.time; } }
		public void UnPause() { if (m_paused) { m_paused = false; m_startTime += Time.time - m_pausedAt; } }
	}
}

namespace UnityEngine.Audio
{
	// Stand-in for the engine's audio mixer asset (holds its name only).
	public class AudioMixer : Object { }
}
