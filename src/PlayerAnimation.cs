/*
 * Drives the player's Animator bools. Each Update picks walking or idle from the NavMeshAgent's
 * speed and remaining distance, unless PlayFadedAnimation or PlayFadeAnimation has suspended it;
 * PlayWakingUpAnimation lifts that suspension. The two completion checks poll the base layer's
 * state by name, so callers can wait for a clip to finish.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour {

	private const string WALKING_ANIMATION_PARAMETER = "isWalking";
	private const string IDLE_ANIMATION_PARAMETER = "isIdle";
	private const string FADE_ANIMATION_PARAMETER = "Fade";
	private const string FADED_ANIMATION_PARAMETER = "isFaded";
	private const string WAKE_UP_ANIMATION_PARAMETER = "shouldWake";
	
	private NavMeshAgent agent;
	private Animator animator;

	public float minimumWalkingVelocity = 0.5f;

	/// <summary>
	/// While true, Update leaves the walking and idle bools untouched.
	/// </summary>
	private bool isInSpecialAnimationState;
	
	void Awake () {
		animator = GetComponent<Animator>();
		// Missing components are only warned about; the methods below use animator and agent
		// without null checks.
		if(animator == null){
			Debug.LogWarning("Missing animator controller");
		}
		agent = GetComponent<NavMeshAgent>();
		if(agent == null){
			Debug.LogWarning("Missing nav mesh agent");
		}
	}

	public void PlayFadedAnimation(){
		isInSpecialAnimationState = true;

		animator.SetBool(FADED_ANIMATION_PARAMETER, true);
		animator.SetBool(IDLE_ANIMATION_PARAMETER, false);
	}

	public void PlayWakingUpAnimation(){
		isInSpecialAnimationState = false;

		animator.SetBool(FADED_ANIMATION_PARAMETER, false);
		animator.SetBool(WAKE_UP_ANIMATION_PARAMETER, true);
	}

	public bool isWakingUpCompleted(){
		AnimatorStateInfo currentStateInfo	= animator.GetCurrentAnimatorStateInfo(0);
		bool isInWakingUpState    			= currentStateInfo.IsName("WakingUp");
		// normalizedTime above 1 means the clip has played through at least once; for example 1.2
		// is one full pass plus 20%.
		bool hasAnimationBeenPlayed			= currentStateInfo.normalizedTime > 1;
		
		bool isWakingUpCompleted 			= isInWakingUpState && hasAnimationBeenPlayed;
		return isWakingUpCompleted;
	}

	public void PlayFadeAnimation(){
		isInSpecialAnimationState = true;

		animator.SetBool(WALKING_ANIMATION_PARAMETER, false);
		animator.SetBool(IDLE_ANIMATION_PARAMETER, false);
		animator.SetBool(FADE_ANIMATION_PARAMETER, true);
	}

	public bool isFadingCompleted (){
		AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		bool isInFadingState 			   = currentStateInfo.IsName("Fading");
		bool hasAnimationBeenPlayed		   = currentStateInfo.normalizedTime > 1;

		bool isFadingCompleted   = isInFadingState && hasAnimationBeenPlayed;

		return isFadingCompleted;
	}
	
	void Update () {
		if(isInSpecialAnimationState){
			return;
		}

		// Example: speed 0.8 beats the 0.5 minimum, but a remaining distance of 0.2 under a radius
		// of 0.3 still gives idle, so a nearly arrived agent stops walking.
		bool walkingAnimation 		= agent.velocity.magnitude > minimumWalkingVelocity && agent.remainingDistance > agent.radius;

		if(walkingAnimation){
			animator.SetBool(WALKING_ANIMATION_PARAMETER, true);
			animator.SetBool(IDLE_ANIMATION_PARAMETER, false);
		}
		else{
			animator.SetBool(WALKING_ANIMATION_PARAMETER, false);
			animator.SetBool(IDLE_ANIMATION_PARAMETER, true);
		}
	}
}
