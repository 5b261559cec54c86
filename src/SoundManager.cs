/*
 * Plays looping clips looked up by key in the game's sound list, one AudioSource per SOUND_KIND,
 * all added in Awake. PlayBGM replaces what that kind was playing and records the key; StopBGM
 * stops the source only when given the key recorded for that kind.
 */
using UnityEngine;

/// <summary>
/// Plays the clips of GameControllerBase.SoundList by key, one AudioSource per kind.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SOUND_KIND
	{
		BGM_00,
		MAX_NUM,
	}

	private AudioSource[] m_AudioSources = new AudioSource[(int)SOUND_KIND.MAX_NUM];
	private string[] m_PlayingKey = new string[(int)SOUND_KIND.MAX_NUM];

	void Awake()
	{
		for (int i = 0; i < m_AudioSources.Length; i++)
		{
			m_AudioSources[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	public void PlayBGM(string key, float volume, SOUND_KIND kind)
	{
		SoundList.InnerClass param = App.GameControl.SoundList.GetParam(key);
		// An unknown key leaves whatever is playing untouched.
		if (param == null)
		{
			Debug.LogWarning("SoundManager: no sound " + key);
			return;
		}

		AudioSource source = m_AudioSources[(int)kind];
		source.clip = Resources.Load(param.FileName, typeof(AudioClip)) as AudioClip;
		source.volume = volume;
		source.loop = true;
		source.Play();
		m_PlayingKey[(int)kind] = key;
	}

	public void StopBGM(string key, float volume, SOUND_KIND kind)
	{
		if (m_PlayingKey[(int)kind] != key)
		{
			return;
		}

		m_AudioSources[(int)kind].Stop();
		m_PlayingKey[(int)kind] = null;
	}
}
