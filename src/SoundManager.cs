/*
 * Adds three AudioSources to one singleton object: looping music, one-shot sounds and a looping
 * sound. Muting sound covers both sound sources.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	private AudioSource _music;
	private AudioSource _sound;
	private AudioSource _soundLoop;

	void Awake()
	{
		_music = gameObject.AddComponent<AudioSource>();
		_music.loop = true;
		_sound = gameObject.AddComponent<AudioSource>();
		_soundLoop = gameObject.AddComponent<AudioSource>();
		_soundLoop.loop = true;
	}

	public void PlayMusic(AudioClip clip)
	{
		// A clip that is already playing is not restarted. A different clip, or a stopped source,
		// starts from the beginning.
		if (_music.clip != clip || !_music.isPlaying)
		{
			_music.clip = clip;
			_music.Play();
		}
	}

	public void PlaySound(AudioClip clip, float volume = 1f)
	{
		// Null clips are skipped. PlayOneShot lets several sounds overlap on the one source.
		if (clip != null)
		{
			_sound.PlayOneShot(clip, volume);
		}
	}

	public void PlaySoundLoop(AudioClip clip)
	{
		_soundLoop.clip = clip;
		_soundLoop.Play();
	}

	public void StopSoundLoop()
	{
		_soundLoop.Stop();
	}

	public void SetMusicMute(bool mute)
	{
		_music.mute = mute;
	}

	public void SetSoundMute(bool mute)
	{
		_sound.mute = mute;
		_soundLoop.mute = mute;
	}
}
