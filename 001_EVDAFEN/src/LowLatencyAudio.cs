using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Low latency audio - Uses AudioSource.bypassEffects to play on low latency channel
/// </summary>
public class LowLatencyAudio:MonoBehaviour
{
	/// <summary>
	/// Each registered name owns its own GameObject and AudioSource. The source is held paused and
	/// resumed from time 0 on Play.
	/// </summary>
	private AudioSource 		_audioSource;
	private string				_name;
	/// <summary>
	/// Static registry keyed by sound name, shared by every instance.
	/// </summary>
	private static Dictionary<string, LowLatencyAudio> _audioList = new Dictionary<string, LowLatencyAudio>();
	
	/// <summary>
	/// Init the specified pName and pClip.
	/// </summary>
	/// <param name='pName'>
	/// P name.
	/// </param>
	/// <param name='pClip'>
	/// P clip.
	/// </param>
	public void Init(string pName, AudioClip pClip)
	{			
		_name = pName;
		
		_audioSource = gameObject.AddComponent<AudioSource>();
		
		//AudioSource component settings
		_audioSource.clip = pClip;
		// Looping with a pause just before the end keeps the source loaded between plays.
		_audioSource.loop = true;	
		
		_audioSource.playOnAwake = true;
		// In Unity a lower number means a more important source. 64 ranks above the default of
		// 128.
		_audioSource.priority = 64;
		_audioSource.bypassEffects = true;
		
		_audioSource.Pause();		

		// Dictionary.Add throws on a name already present. Register checks for this first; a
		// direct Init call does not.
		_audioList.Add(_name, this);
	}
	
	/// <summary>
	/// Play
	/// </summary>
	public void Play()
	{
		_audioSource.time = 0;
		_audioSource.Play();
		
		CancelInvoke("Off");
		// CancelInvoke first, so a replay restarts the timer instead of being cut short by the
		// earlier one. A 0.5 s clip pauses at 0.4 s, before the loop wraps.
		Invoke("Off", _audioSource.clip.length - 0.1f);
	}
	
	/// <summary>
	/// Off this instance.
	/// </summary>
	private void Off()
	{
		_audioSource.time = 0;
		_audioSource.Pause();
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		// After this, Play with this name logs "Sound not found", and Register accepts the name
		// again.
		_audioList.Remove(_name);
	}
	
	/// <summary>
	/// Register the specified pName and pClip.
	/// </summary>
	/// <param name='pName'>
	/// P name.
	/// </param>
	/// <param name='pClip'>
	/// P clip.
	/// </param>
	public static void Register(string pName, AudioClip pClip)
	{
		// Registering a name that already exists is ignored, even if the clip is different.
		if(_audioList.ContainsKey(pName)) return;
		
		GameObject lAudioGO = new GameObject("_AudioSourceGO_" + pName);
		LowLatencyAudio lAudio = lAudioGO.AddComponent<LowLatencyAudio>();
		lAudio.Init(pName, pClip);
	}
	
	/// <summary>
	/// Play the specified pName.
	/// </summary>
	/// <param name='pName'>
	/// P name.
	/// </param>
	public static void Play(string pName)
	{
		if(_audioList.ContainsKey(pName) == false)
		{
			Debug.Log("Sound not found " + pName);
			return;
		}

		_audioList[pName].Play();
	}
}
