// Stand-in for the audio toolkit's AudioController: the device's sound, which only logs what would play.
using UnityEngine;

public static class AudioController
{
	public static void Play(string audioID)
	{
		Debug.Log("#AUDIO: play " + audioID);
	}

	public static void Stop(string audioID)
	{
		Debug.Log("#AUDIO: stop " + audioID);
	}
}
