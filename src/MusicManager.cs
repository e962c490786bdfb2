/*
 * Chooses and sequences background music through the single m_audioPlayer. StartTrack picks a clip
 * and volume for the current area and hands them to RequestTrack, which stores them as the next
 * track. If a track is playing and a fade-out is requested, the new track waits until
 * Component_PlayingAudio calls Event_FadeOutComplete; otherwise the current track is killed and
 * BeginNextTrack runs at once. IsMusicOn drives mute on the current source.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

public class MusicManager : Singleton<MusicManager> {
	public AudioClip[] MUSIC_Home;
	public AudioClip[] MUSIC_Level;
	public AudioClip[] MUSIC_World;
	/// <summary>
	/// Each volume array is indexed in parallel with the matching MUSIC array.
	/// </summary>
	public float[] VOLUME_Home;
	public float[] VOLUME_Level;
	public float[] VOLUME_World;
	public Component_PlayingAudio m_audioPlayer;
	public static Component_PlayingAudio AudioPlayer { get { return Singleton<MusicManager>.Instance.m_audioPlayer; } }
	[HideInInspector] public bool IsMusicOn = true;
	public bool IsMusicOff { get { return !IsMusicOn; } }
	public AudioSource CurrentMusicSource;
	private AudioClip CurrentMusicTrack;
	private AudioClip m_nextTrack;
	private float m_nextTrackVolume = .5f;
	private float m_delayBetweenTracks;
	private bool m_fadeInNextTrack;
	private float m_fadeInNextTrackTime = 1f;

	public void MusicToggled(bool isOn) {
		IsMusicOn = isOn;
		UpdateMute();
	}

	private void UpdateMute() {
		CurrentMusicSource.mute = IsMusicOff;
	}

	public static bool Is(AudioStateID state) {
		return Singleton<MusicManager>.Instance.m_audioPlayer.AudioState == state;
	}
	
	public void StartTrack() {
		float volume = .5f;
		AudioClip track = null;

		if(Game.InAHomeArea && MUSIC_Home != null && MUSIC_Home.Length > 0) {
			int indexTrack = Globals.RandomInt(0, MUSIC_Home.Length - 1);
			track = MUSIC_Home[indexTrack];
			volume = VOLUME_Home[indexTrack];
			// With no active monsters, the home track starts at volume 0.
			if (Monster.ActiveMonsters.Count == 0) RequestTrack(track, 0f, true, 1f, 3f, false, 1f);
			else RequestTrack(track, volume, true, 1f, 3f, false, 1f);
		}
		else if (Game.InAwayLevel && MUSIC_Level != null && MUSIC_Level.Length > 0) {
			// Level music uses the level's configured index instead of a random pick.
			int indexTrack = Game.Instance.CurrentLevel.Data.MusicTrackIndex;
			track = MUSIC_Level[indexTrack];
			volume = VOLUME_Level[indexTrack];
			RequestTrack(track, volume, true, 1f, 3f, false, 1f);
		}
		else if(Game.InWorld && MUSIC_World != null && MUSIC_World.Length > 0) {
			int indexTrack = Globals.RandomInt(0, MUSIC_World.Length - 1);
			track = MUSIC_World[indexTrack];
			volume = VOLUME_World[indexTrack];
			// World music switches without a pause between tracks and fades in over 3 seconds.
			RequestTrack(track, volume, true, 1f, 0f, true, 3f);
		}
		else {
			GuiManager.ErrorMessage("Trying to start a music track from an unhandled scene in MusicManager.");
		}
	}

	public void TryStartOrContinueTrack() {
		// Resumes a paused track, starts a track if none has started, and fades back up a track
		// that is fading out or playing below its baseline.
		if (Is(AudioStateID.Paused)) {
			AudioPlayer.UnPause(true);
		}
		else if (Is(AudioStateID.NotStarted)) {
			StartTrack();
		}
		else if (Is(AudioStateID.FadingOut)) {
			AudioPlayer.FadeIn();
		}
		else if(Is(AudioStateID.PlayingNormally) && m_audioPlayer.m_source.volume < m_audioPlayer.m_baselineVolume) {
			AudioPlayer.FadeIn();
		}
	}
	
	public void RequestTrack(AudioClip requestedMusicTrack, float volume, bool fadeOutCurrentTrack = true, 
		float fadeOutTime = 1f, float pauseBetweenTracks = 3f, bool fadeInNextTrack = false, float fadeInTime = 1f) {

		if (requestedMusicTrack == null) {
			return;
		}
		else if(CurrentMusicTrack == requestedMusicTrack) {
			return;
		}

		// These are stored because with a fade-out the track begins later, in
		// Event_FadeOutComplete; pauseBetweenTracks becomes the PlayDelayed delay.
		m_nextTrack = requestedMusicTrack;
		m_nextTrackVolume = volume;
		m_delayBetweenTracks = pauseBetweenTracks;
		m_fadeInNextTrack = fadeInNextTrack;
		m_fadeInNextTrackTime = fadeInTime;

		if (fadeOutCurrentTrack && CurrentMusicTrack != null) {
			m_audioPlayer.FadeOut(fadeOutTime);
		}
		else {
			if (CurrentMusicTrack != null) m_audioPlayer.KillAudioManually();
			BeginNextTrack(fadeInNextTrack, fadeInTime);
		}
	}

	private void BeginNextTrack(bool fadeIn = false, float fadeInTime = 1f) {
		// Cleared first so that a failed start leaves no track marked as current.
		CurrentMusicTrack = null;

		if (m_nextTrack == null) {
			GuiManager.ErrorMessage("BeginNextTrack() in MusicManager cannot play next track because m_nextTrack is null.");
			return;
		}
		m_audioPlayer.InitMusic(m_nextTrack, m_nextTrackVolume, m_delayBetweenTracks, fadeIn, fadeInTime);
		CurrentMusicTrack = m_nextTrack;
		// Clearing the queue means later fade-out completions, such as those from pausing, don't
		// restart the music.
		m_nextTrack = null;
		// Reapplies the mute setting to the new source.
		UpdateMute();
	}

	public void Event_FadeOutComplete() {
		if (m_nextTrack != null) {
			BeginNextTrack(m_fadeInNextTrack, m_fadeInNextTrackTime);
		}
	}
}
