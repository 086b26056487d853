/*
 * Plays named clips on numbered channel objects. Play and IsPlaying look a clip up by Name in
 * soundsEffects, then drive the AudioSource of Channels[channel], while Mute sets every channel at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	private static AudioController instance;

	/// <summary>
	/// Each entry must have an AudioSource, reached through its audio shortcut; the channel
	/// argument indexes this array.
	/// </summary>
	public GameObject[] Channels;
	public List<AudioReference> soundsEffects = new List<AudioReference>();

	public static AudioController Instance
	{
		get
		{
			// Unity's null test also treats a destroyed controller as missing, so the lookup runs
			// again after it is gone.
			if (!instance)
			{
				instance = (AudioController)FindObjectOfType(typeof(AudioController));
			}
			return instance;
		}
	}

	public void Play(string audioName, int channel = 0)
	{
		Channels[channel].audio.clip = soundsEffects.Find((AudioReference item) => item.Name == audioName).Clip;
		Channels[channel].audio.Play();
	}

	public bool IsPlaying(string audioName, int channel = 0)
	{
		var audioClip = soundsEffects.Find((AudioReference item) => item.Name == audioName).Clip;

		// Clips are compared rather than names, so a channel playing a different clip reports
		// false.
		if (Channels[channel].audio.clip == audioClip)
		{
			return Channels[channel].audio.isPlaying;
		}

		return false;
	}

	public void Mute(bool mute)
	{
		for (int i = 0; i < Channels.Length; i++)
		{
			Channels[i].audio.mute = mute;
		}
	}
}
