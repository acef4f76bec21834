/*
 * Lets a shot bottle or balloon report the hit and remove itself. Init has to run before any hit
 * so that the aiming and sound references are set. ShootReward reports the object's UniqueIds id
 * to PlayerAiming and plays a crash sound. It then spawns the particle prefab that matches the
 * object's tag, lives one second, and destroys the object. Shoot does the same for a balloon after
 * a 0.05 second delay, but destroys the parent object instead.
 */
using UnityEngine;
using System.Collections;

public class DestroyByContract : MonoBehaviour {

	public const int COLOR_RED = 0;
	public const int COLOR_YELLOW = 1;
	public const int COLOR_GREEN = 2;

	private PlayerAiming playerAiming;
	private SoundManager soundManager;
  	private UniqueIds ids;
	public  GameObject particalsGreen;
	public  GameObject particalsRed;
	public  GameObject particalsYellow;

	/// <summary>
	/// Holds the instance that woke most recently; each Awake overwrites it, so with several such
	/// objects it refers only to the last one.
	/// </summary>
	static DestroyByContract _instance = null;
  	public static DestroyByContract instance {
      get { return _instance; }
    }

    void Awake () {
        ids = GetComponent<UniqueIds>();
        _instance = this;
    }

    public void Init (PlayerAiming playerAiming, SoundManager soundManager) {
        this.playerAiming = playerAiming;
        this.soundManager = soundManager;
    }
	
  	void OnTriggerEnter(Collider other) 
	{
	}
	public void ShootReward()
	{
		
		if (playerAiming != null && ids != null)
		{
			playerAiming.BalloonShoot (ids.id);
		}
		
		if ( soundManager != null )
		{
			soundManager.PlaySound(SoundIds.SOUND_CRASH_BOTTLE);
		}
		
		// An object with none of the three tags is still reported and sounded, but it is not
		// destroyed.
		if (transform.gameObject.CompareTag("bottleGreen")) 
		{
					GameObject particle = Instantiate(particalsGreen, transform.position, transform.rotation) as GameObject;
					Destroy(particle, 1);
					DestroyImmediate(transform.gameObject);
		}
		else if (transform.gameObject.CompareTag("bottlePink")) 
		{
			GameObject particle = Instantiate(particalsRed, transform.position, transform.rotation) as GameObject;
			Destroy(particle, 1);
			DestroyImmediate(transform.gameObject);
		} 
		else if (transform.gameObject.CompareTag("bottleYellow")) 
		{
			GameObject particle = Instantiate(particalsYellow, transform.position, transform.rotation) as GameObject;
			Destroy(particle, 1);
			DestroyImmediate(transform.gameObject);
		} 
	}
	IEnumerator Shoot()
	{
		yield return new WaitForSeconds(0.05f);

		if (playerAiming != null && ids != null)
		{
			playerAiming.BalloonShoot (ids.id);
		}
		
		if ( soundManager != null )
		{
			soundManager.PlaySound(SoundIds.SOUND_BALLOON);
		}
		
        // Destroying the parent also removes this object with it.
        DestroyImmediate(transform.parent.gameObject);
	}
}
