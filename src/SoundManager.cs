/*
 * Plays each AudioSource whose position in soundIds holds the requested id, but only while sound
 * is on.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public SoundIds[] soundIds;
	public AudioSource[] audioSources;
	
	
	public void PlaySound(SoundIds SOUND_ID)
	{
		if(GameVar.GetSoundOn() && audioSources!=null && soundIds!=null)
		{
			for(int i=0;i<soundIds.Length;i++)
			{
				if(soundIds[i]==SOUND_ID && i<audioSources.Length)
				{
					audioSources[i].Play();
				}
			}
		}
		
	}
}
