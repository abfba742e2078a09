using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Utility audio functions.
/// </summary>
class AudioUtils
{
	/// <summary>
	/// Retreives a mixer group with the specified name from a mixer.
	/// </summary>
	/// <returns>The mixer group.</returns>
	/// <param name="mixerRoot">Mixer root.</param>
	/// <param name="mixerGroupName">Mixer group name.</param>
	public static AudioMixerGroup GetMixerGroup(AudioMixer mixerRoot, string mixerGroupName)
	{
		// The name match can return several groups, and only the first is used.
		AudioMixerGroup[] audioGroups = mixerRoot.FindMatchingGroups (mixerGroupName);
		if (audioGroups.Length == 0) {
			DebugWarning ("could not find audio group \"" + mixerGroupName + "\"");
			return null;
		}
		return audioGroups [0];
	}

	/// <summary>
	/// Sets the output mixer group of an audio source by retreiving a mixer group with the specified name from a mixer.
	/// </summary>
	/// <param name="audioSource">Audio source.</param>
	/// <param name="mixerRoot">Mixer root.</param>
	/// <param name="mixerGroupName">Mixer group name.</param>
	public static void SetMixerGroup(AudioSource audioSource, AudioMixer mixerRoot, string mixerGroupName)
	{
		// When the name is not found, this assigns null and routes the source to the default
		// output.
		audioSource.outputAudioMixerGroup = GetMixerGroup (mixerRoot, mixerGroupName);
	}

	/// <summary>
	/// Debugs a warning.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void DebugWarning(string message)
	{
		// This logs with Debug.Log, not LogWarning, so the messages do not appear as warnings.
		Debug.Log ("audio warning: " + message);
	}
}
