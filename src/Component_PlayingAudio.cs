/*
 * Plays one sound, loop or music track on its AudioSource and records its progress in AudioState.
 * Fades run frame by frame in Update, moving from the volume captured by SetFadeTimer toward
 * m_fadeToVolume. Each finished fade-out calls MusicManager.Event_FadeOutComplete, which is how a
 * queued music track gets started. Non-music sources end in Invokable_AudioDone, which reports to
 * AudioManager and destroys the source's GameObject; music returns early, so the same player is
 * reused.
 */
using UnityEngine;

public class Component_PlayingAudio : MonoBehaviour {
	public AudioSource m_source;
	public AudioStateID AudioState;

	private GameObject m_attachedTo;
	private bool m_autoKillIfParentDies;

	/// <summary>
	/// m_clipLoopID is k_NONE for one-shots, k_MUSIC for music and the caller's id for loops, so
	/// IsLooped is also true for music.
	/// </summary>
	private const int k_MUSIC = -2;
	private const int k_NONE = -1;
	public int m_clipLoopID = k_NONE;
	public bool m_isMusic;
	public Timer m_fadeTimer;
	public float m_baselineVolume;
	public float m_fadeFromVolume;
	public float m_fadeToVolume;
	public bool m_fadeToPause;
	/// <summary>
	/// Static: every instance's Awake overwrites it with its own source volume, so SharedInit
	/// scales from whichever instance woke last.
	/// </summary>
	private static float k_MASTER_BASELINE_VOLUME;

	public bool IsLooped {
		get { return (m_clipLoopID != k_NONE); }
	}

	private void Awake() {
		k_MASTER_BASELINE_VOLUME = m_source.volume;
	}

	public Component_PlayingAudio Init(AudioClip clip, GameObject sourceObject, float percentOfBaselineVolume = 1f) {
		transform.parent = sourceObject.transform;
		m_attachedTo = sourceObject;
		SharedInit(clip, percentOfBaselineVolume);
		return this;
	}

	public Component_PlayingAudio Init(AudioClip clip, Vector3 location, float percentOfBaselineVolume = 1f) {
		transform.position = location;
		SharedInit(clip, percentOfBaselineVolume);
		return this;
	}

	/// <summary>
	/// Parenting to sourceObject, when one is given, lets the loop follow it and lets Update stop
	/// the loop once that object is destroyed.
	/// </summary>
	public Component_PlayingAudio InitLoop(AudioClip clip, GameObject sourceObject, Vector3 location, int clipLoopID, bool autoKillIfParentDies) {
		if (sourceObject != null) {
			transform.parent = sourceObject.transform;
			m_attachedTo = sourceObject;
		}
		else {
			transform.position = location;
		}
		transform.position = location;
		SharedInit(clip, true, clipLoopID, autoKillIfParentDies);
		return this;
	}

	private void SharedInit(AudioClip clip, float percentOfBaselineVolume = 1f) {
		SharedInit(clip, false, k_NONE, false, percentOfBaselineVolume );
	}

	/// <summary>
	/// Loops are set as the source clip and played with loop = true, and they never schedule
	/// Invokable_AudioDone; they end only through KillAudioManually.
	/// </summary>
	private void SharedInit(AudioClip clip, bool loop, int clipLoopID, bool autoKillIfParentDies, float percentOfBaselineVolume = 1f) {
		// Example: a master volume of 0.8 with percentOfBaselineVolume 0.5 plays at 0.4.
		m_source.volume = k_MASTER_BASELINE_VOLUME * percentOfBaselineVolume;
		if (loop) {
			m_clipLoopID = clipLoopID;
			m_autoKillIfParentDies = autoKillIfParentDies;
			m_source.clip = clip;
			m_source.loop = true;
			m_source.Play();
		}
		else {
			m_source.PlayOneShot(clip);
			// One-shots clean up after the clip's length; for example, a 2.5 s clip triggers
			// Invokable_AudioDone at 2.5 s.
			Invoke("Invokable_AudioDone", clip.length);
		}
		AudioState = AudioStateID.PlayingNormally;
	}

	public AudioSource InitMusic(AudioClip clip, float volume, float delay = 0f, bool fadeIn = false, float fadeInTime = 1f) {
		m_source.clip = clip;
		// Sets both the current and the baseline volume, so later fades and ResetVolume return to
		// this value.
		SetCurrentVolume(volume, true);
		m_isMusic = true;
		m_clipLoopID = k_MUSIC;
		m_autoKillIfParentDies = false;

		m_source.mute = Singleton<MusicManager>.Instance.IsMusicOff;

		AudioState = AudioStateID.PlayingNormally;
		// The delay comes from MusicManager's pause between tracks, and the state already reads
		// PlayingNormally while playback waits.
		m_source.PlayDelayed(delay);

		// forceToNoVolumeFirst zeroes the volume, so the fade rises from silence to the baseline.
		if(fadeIn) FadeIn(fadeInTime, true);
			
		return m_source;
	}

	public void SetBaseVolume(float newVolume) {
		m_baselineVolume = newVolume;
		// Negative volumes are clamped to 0.
		if (m_baselineVolume < 0f) m_baselineVolume = 0f;
	}

	public void SetCurrentVolume(float newVolume, bool makeThisNewBaselineVolume) {
		m_source.volume = newVolume;
		if(makeThisNewBaselineVolume) SetBaseVolume(newVolume);
	}

	public void ResetVolume() {
		m_source.volume = m_baselineVolume;
	}

	public void Pause(bool fadeOut = false) {
		if (m_source == null) return;
		if (fadeOut) {
			// Fades to 0 over one second; FadeComplete then pauses the source because
			// pauseAfterFade is true.
			FadeOut(1f, 0f, true);
		}
		else{
			m_source.Pause();
			AudioState = AudioStateID.Paused;
		} 
	}

	public void UnPause(bool fadeIn = false) {
		if (m_source == null) return;
		if (fadeIn) {
			// On a paused source, FadeIn zeroes the volume, starts playback and sets FadingIn, so
			// the volume ramps back up to the baseline.
			FadeIn(1f);
			m_source.Play();
		}
		else { 
			m_source.Play();
			AudioState = AudioStateID.PlayingNormally;
		} 
	}

	private void Update() {
		if (AudioState == AudioStateID.FadingIn) {
			Update_FadeIn();
		}
		else if (AudioState == AudioStateID.FadingOut) {
			Update_FadeOut();
		}

		// Only loops created with autoKillIfParentDies set this flag. A destroyed Unity object
		// compares equal to null, so the loop stops once its parent is gone.
		if(m_autoKillIfParentDies && m_attachedTo == null) {
			KillAudioManually();
		}
	}

	private void Update_FadeIn() {
		m_fadeTimer.Update(Time.deltaTime);
		float fadeVolumeRangeToTravel = m_fadeToVolume - m_fadeFromVolume;
		// Linear ramp: fading from 0.1 to 0.5 at 50% elapsed gives 0.1 + 0.5 * 0.4 = 0.3.
		float toAdd = m_fadeTimer.PercentElapsed * fadeVolumeRangeToTravel;
		m_source.volume = m_fadeFromVolume + (toAdd);
		// The fade ends when the target is reached or the timer is done, and the volume snaps
		// exactly to the target.
		if (m_source.volume >= m_fadeToVolume || m_fadeTimer.Done) {
			m_source.volume = m_fadeToVolume;
			AudioState = AudioStateID.PlayingNormally;
		}
	}

	private void Update_FadeOut() {
		m_fadeTimer.Update(Time.deltaTime);
		float fadeVolumeRangeToTravel = m_fadeFromVolume - m_fadeToVolume;
		// Example: fading from 0.6 to 0.15 at 40% elapsed subtracts 0.4 * 0.45 = 0.18, giving
		// 0.42.
		float toSubtract = m_fadeTimer.PercentElapsed * fadeVolumeRangeToTravel;
		m_source.volume = m_fadeFromVolume - (toSubtract);
		if (m_source.volume <= m_fadeToVolume || m_fadeTimer.Done) {
			FadeComplete();
		}
	}

	private void FadeComplete() {
		m_source.volume = m_fadeToVolume;
		if (m_fadeToPause) {
			m_source.Pause();
			AudioState = AudioStateID.Paused;
		}
		else {
			AudioState = AudioStateID.PlayingNormally;
		}
		// Runs for every source, music or not; MusicManager starts a track here only when one is
		// queued.
		Singleton<MusicManager>.Instance.Event_FadeOutComplete();
	}

	public void FadeToSoft(float fadeSeconds = 1f) {
		// Drops to a quarter of the baseline and keeps playing.
		FadeOut(fadeSeconds, 0.25f, false);
	}

	public void FadeOut(float fadeSeconds = 1f, float percentOfBaselineVolumeToFadeTo = 0f, bool pauseAfterFade = false) {
		// With nothing audible left to fade, completion runs at once, so any queued music track
		// starts without waiting.
		if ( (AudioState == AudioStateID.FadingOut) || (AudioState == AudioStateID.NotStarted) || (AudioState == AudioStateID.Paused) ) {
			FadeComplete();
			return;
		}

		if(m_source.volume <= 0f) {
			FadeComplete();
			return;
		}

		// The target is a fraction of the baseline, e.g. 0.8 * 0.25 = 0.2. The timer is set last
		// so that it captures the current volume as the start.
		m_fadeToVolume = m_baselineVolume * percentOfBaselineVolumeToFadeTo;
		m_fadeToPause = pauseAfterFade;
		AudioState = AudioStateID.FadingOut;

		SetFadeTimer(fadeSeconds);
	}

	public void FadeIn(float fadeSeconds = 1f, bool forceToNoVolumeFirst = false) {
		if(AudioState == AudioStateID.FadingIn) return;

		// With nothing forced, the volume already at baseline and the source not paused, there is
		// nothing to fade in.
		if ((forceToNoVolumeFirst == false) && (m_source.volume == m_baselineVolume) && (AudioState != AudioStateID.Paused)) {
			return;
		}
		if (forceToNoVolumeFirst) {
			m_source.volume = 0f;
		}

		if(AudioState == AudioStateID.Paused) {
			m_source.volume = 0f;
			m_source.Play();
		}

		// A source louder than its baseline is faded down instead of up.
		if (m_source.volume > m_baselineVolume) {
			FadeOut(fadeSeconds, m_baselineVolume);
			return;
		}
		
		m_fadeToVolume = m_baselineVolume;
		AudioState = AudioStateID.FadingIn;

		SetFadeTimer(fadeSeconds);
	}

	private void SetFadeTimer(float fadeSeconds) {
		if (m_fadeTimer == null) {
			m_fadeTimer = new Timer(fadeSeconds);
		}
		else {
			m_fadeTimer.Set(fadeSeconds);
		}
		// The start volume is captured here, so callers must change the volume before calling
		// this.
		m_fadeFromVolume = m_source.volume;
	}

	public void KillAudioManually() {
		AudioState = AudioStateID.Finished;
		m_source.Stop();	
		// Runs the cleanup immediately rather than waiting for a scheduled call.
		Invokable_AudioDone();
	}

	private void Invokable_AudioDone() {
		AudioState = AudioStateID.Finished;

		if (m_isMusic) {
			// Music keeps its GameObject so MusicManager can reuse the player for the next track.
			return;
		}

		Singleton<AudioManager>.Instance.AudioStopped(this);

		if (m_source == null) {
			GuiManager.ErrorMessage("AudioManager is trying to destroy an audio clip that is null. Perhaps something else destroyed it first?");
		}
		else {
			Destroy(m_source.gameObject);
		}
	}
}
