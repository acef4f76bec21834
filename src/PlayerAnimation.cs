/*
 * Drives the character's legacy Animation component once per LateUpdate from
 * gameController.arrowState. Prepare crossfades to the idle clip. Idle parks the lagong clip at
 * speed 0, or plays it backwards while it is still running. StartTouching plays the lagong sound
 * and clip forward once, then moves the controller to Touching when the clip stops. Flying plays
 * shejian once at 1.8 speed, then returns to idle. The played and finished flags are cleared by
 * earlier states, so each clip fires once per cycle.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
	public GameController gameController;
	
	public static string animation_prepare = "huxi";
	public static string animation_idle = "huxi";
	public static string animation_lagong = "lagong";
	public static string animation_fire = "shejian";
	
	public static float TIME_LAGONG = 0.25f;
	
	private void Awake()
	{
		if (animation[animation_lagong] != null)
		{
			// The derived time is the clip length over the absolute speed; for example, a 0.5 s
			// clip at 0.8 gives 0.625 s. The value stays 0.25 when the clip is missing, and
			// because it is static the last Awake sets it.
			TIME_LAGONG = animation[animation_lagong].length / Mathf.Abs(speedLagong);
		}
	}
	
	bool animation_lagong_played = false;
	
	bool animation_fire_animation_played = false;
	bool animation_fire_animation_finished = false;
	
	public bool IsFireAnimationPlayed()
	{
		// This reports the finished flag rather than the played flag, so it turns true only after
		// shejian has stopped during Flying.
		return animation_fire_animation_finished;
	}
	
	/// <summary>
	/// Idle negates this value to rewind the clip, and Awake divides by its absolute value.
	/// </summary>
	public float speedLagong = 0.8f;
	
	public bool IsPlaying(string animationName)
	{
		return animation.IsPlaying(animationName);
	}
	
	private void LateUpdate()
	{
		switch (gameController.arrowState)
		{
		case GameState.Prepare:
		{
			if (!animation.IsPlaying(animation_prepare) && !animation.IsPlaying(animation_idle))
			{
				animation.CrossFade(animation_idle);
			}
			
			animation_lagong_played = false;
			
			break;
		}
		
		case GameState.Idle:
		{
			if (!animation.IsPlaying(animation_lagong))
			{
				if (animation[animation_lagong] != null)
				{
					// Play starts the clip, and speed 0 then holds it on that frame, so the pose
					// stays still.
					animation.Play(animation_lagong);
					animation[animation_lagong].speed = 0;
				}
			}
			else
			{
				// While the clip is still running, a negative speed rewinds it. Once it stops, the
				// branch above freezes it again at speed 0.
				animation[animation_lagong].speed = -speedLagong;
			}
			
			animation_lagong_played = false;
			animation_fire_animation_played = false;
			animation_fire_animation_finished = false;
			
			break;
		}
		
		case GameState.StartTouching:
		{
			// The guard makes the sound and the clip start only once per StartTouching entry;
			// Prepare and Idle clear the flag.
			if (!animation_lagong_played)
			{
				gameController.soundManager.PlaySound(SoundIds.SOUND_LAGONG);
			
				animation_lagong_played = true;
				
				if (animation[animation_lagong] != null)
				{
					animation[animation_lagong].speed = speedLagong;
					animation.Play(animation_lagong);
				}
			}
			
			// A missing clip is never playing, so the state moves to Touching in the same frame.
			if (!animation.IsPlaying(animation_lagong))
			{
				gameController.ChangeState(GameState.Touching);
			}
			
			animation_fire_animation_played = false;
			animation_fire_animation_finished = false;
			
			break;
		}
		
		case GameState.Touching:
		{
			animation_fire_animation_played = false;
			animation_fire_animation_finished = false;
			
			break;
		}
		
		case GameState.Flying:
		{
			if (!animation_fire_animation_played)
			{
				animation_fire_animation_played = true;
				
				if (animation[animation_fire] != null)
				{
					animation[animation_fire].speed = 1.8f;
					animation.Play(animation_fire);
				}
			}
			
			// Playing is set before Play, so a missing shejian clip marks the animation finished
			// at once.
			if (!(animation.IsPlaying(animation_fire)))
			{
				animation_fire_animation_finished = true;
			}
			
			if (animation_fire_animation_finished && !(animation.IsPlaying(animation_idle)))
			{
				animation.Play(animation_idle);
			}
			
			break;
		}
		
		case GameState.Dead:
		{
			break;
		}
		
		case GameState.CameraMoveBack:
		{
			// This repeats every frame in this state and has no null check on the clip.
			animation.Play(animation_lagong);
			animation[animation_lagong].speed = 0;
			
			break;
		}
		}
	}
	
	public void PlayAnimation(string animationName)
	{
		// The check keeps repeated calls from restarting a clip that is already playing.
		if (!(animation.IsPlaying(animationName)))
		{
			animation.Play(animationName);
		}
	}
}
