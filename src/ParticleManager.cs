/*
 * Drives three optional particle systems from the game controller's arrow state each frame. During
 * preparation, aiming and camera-return states it clears and deactivates them. During flight it
 * activates and plays them once either player model's fire animation has been played. Every helper
 * skips unassigned slots, so any subset of the three may be set.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {
	
	public ParticleSystem particleA;
	public ParticleSystem particleB;
	public ParticleSystem particleC;
	
	public GameController gameController;
	public PlayerAnimation playerFemaleAnimation;
	public PlayerAnimation playerMaleAnimation;
	
	int frameCount = 0;
	
	public void Clear() {
		if (particleA != null) {
			particleA.Clear();
		}
		if (particleB != null) {
			particleB.Clear();
		}
		if (particleC != null) {
			particleC.Clear();
		}
	}

	/// <summary>
	/// Reports activity from the first assigned system, checked in the order C, B, A. This assumes
	/// all assigned systems share one active state, which SetActive keeps.
	/// </summary>
	bool IsActive() {
		if (particleC != null) {
			return particleC.gameObject.active;
		}
		if (particleB != null) {
			return particleB.gameObject.active;
		}
		if (particleA != null) {
			return particleA.gameObject.active;
		}
		return false;
	}
		
	public void Play() {
		if (particleA != null) {
			particleA.Play();
		}
		if (particleB != null) {
			particleB.Play();
		}
		if (particleC != null) {
			particleC.Play();
		}
	}

	void SetActive(bool active) {
		if (particleA != null) {
			particleA.gameObject.SetActiveRecursively(active);
		}
		if (particleB != null) {
			particleB.gameObject.SetActiveRecursively(active);
		}
		if (particleC != null) {
			particleC.gameObject.SetActiveRecursively(active);
		}
	}
	
	public void SetColor(Color colora, Color colorb, Color colorc) {
		if (particleA != null) {
			particleA.startColor = colora;
		}
		if (particleB != null) {
			particleB.startColor = colorb;
		}
		if (particleC != null) {
			particleC.startColor = colorc;
		}
	}
	
	public void Stop() {
		if (particleA != null) {
			particleA.Stop();
		}
		if (particleB != null) {
			particleB.Stop();
		}
		if (particleC != null) {
			particleC.Stop();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (gameController != null) {
			switch(gameController.arrowState) {
			case GameState.Prepare:
			case GameState.Idle:
			case GameState.StartTouching:
			case GameState.Touching:
			case GameState.CameraMoveBack:
				Clear();
				SetActive(false);
				// Resetting the counter makes the next flight wait again before showing the
				// particles.
				frameCount = 0;
				break;
			case GameState.Flying:
				if ((playerMaleAnimation.gameObject.active && playerMaleAnimation.IsFireAnimationPlayed())
				  	|| (playerFemaleAnimation.gameObject.active && playerFemaleAnimation.IsFireAnimationPlayed())) {
				  	// Only frames where the systems are still inactive are counted. Activation
				  	// happens on the third such frame (frameCount 3), after which IsActive is true
				  	// and counting stops.
				  	if (!IsActive()) {
				  		frameCount++;
				  		if (frameCount > 2) {
				  			SetActive(true);
							Play();
						}
				  	}
				}
				break;
			}
		}	
	}
}
