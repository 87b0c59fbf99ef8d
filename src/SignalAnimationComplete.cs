/*
 * Animator state behaviour that reports once per entry into a state when the state's normalized
 * time reaches 1, by logging and sending Signal_OnAnimationComplete to the animator's GameObject.
 */
namespace BeastBreaker
{
	using UnityEngine;
	
	public class SignalAnimationComplete : StateMachineBehaviour
	{
		bool signaled = false;

		/// <summary>
		/// Entry clears the flag, so a looping state, whose normalized time keeps rising past 1,
		/// signals only once until it is entered again. Exit repeats the update check if no signal
		/// has fired yet.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { signaled = false; }
		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { if (!signaled && stateInfo.normalizedTime >= 1f) Signal(animator, layerIndex); }
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { if (!signaled && stateInfo.normalizedTime >= 1f) Signal(animator, layerIndex); }

		void Signal(Animator animator, int layerIndex)
		{
			if (animator == null)
			{
				GameManager.Log("Animation complete, but animator is null.", LogFilter.Animation, animator);
				return;
			}

			string animationName = "Animation_Name_Not_Found";

			// If the layer has no clip info, indexing throws and the placeholder name is kept.
			try { animationName = animator.GetCurrentAnimatorClipInfo(layerIndex)[0].clip.name; }
			catch { }

			GameManager.Log(animator.name + ": Animation Complete (" + animationName + ")", LogFilter.Animation, animator);

			animator.gameObject.SendMessage("Signal_OnAnimationComplete");

			signaled = true;
		}
	}
}
