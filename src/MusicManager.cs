/*
 * Drives one audio source, swapping between a menu clip and a gameplay clip only while music is
 * enabled. Music is switched on or off by GameDB's sound-setting event, which is joined in Awake
 * and left in OnDestroy.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	[Header("Audio Source")]
	public AudioSource audioSource;

	[Header("Main Clip")]
	public AudioClip mainClip;
	public AudioClip gamePlayClip;

	/// <summary>
	/// Stays false until the event reports music on, so both Open methods do nothing before then.
	/// </summary>
	bool musicStatus;
	/// <summary>
	/// 0 means the main clip is loaded and 1 the gameplay clip. Playback restarts only when the
	/// clip actually changes.
	/// </summary>
	int stichSound;

	private void Awake()
    {
		GameDB._OnChangeSoundSetting += GameDB__OnChangeSoundSetting;
		audioSource.clip = mainClip;
	}
	private void OnDestroy()
	{
		GameDB._OnChangeSoundSetting -= GameDB__OnChangeSoundSetting;
	}

	public void OpenGamePlay()
    {
        if (musicStatus)
        {
			if(stichSound == 0)
            {
				stichSound = 1;
				audioSource.Stop();
				audioSource.clip = gamePlayClip;
				audioSource.Play();
			}
			else
            {
				if (!audioSource.isPlaying)
					audioSource.Play();
            }	
		}
    }

	public void OpenMainMenu()
    {
		if (musicStatus)
		{
			if (stichSound == 1)
			{
				stichSound = 0;
				audioSource.Stop();
				audioSource.clip = mainClip;
				audioSource.Play();
			}
			else
			{
				if (!audioSource.isPlaying)
					audioSource.Play();
			}
		}
	}

	#region Event
	private void GameDB__OnChangeSoundSetting(int music_sound, bool val)
	{
		Debug.Log("MUSIC " + val);
		if (music_sound == 1)
		{
			musicStatus = val;
			if (val)
			{
				audioSource.Play();
			}
			else
			{
				audioSource.Stop();
			}
		}
	}
    #endregion
}
