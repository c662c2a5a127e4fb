using UnityEngine;

namespace game
{
	/// <summary>The seated figure of one seat; ClientPlace shows it while a client sits there.</summary>
	public class SitClient : MonoBehaviour
	{
		public static readonly int triggerNext = Animator.StringToHash("Next");
		public Point Seat { get; private set; }
		private Animator StateMachine;

		public void Instantiate(Point seat)
		{
			Seat = seat;
			StateMachine = GetComponentInChildren<Animator>(true);
			gameObject.SetActive(false);
		}

		public void Play(RuntimeAnimatorController controller, string state)
		{
			gameObject.SetActive(true);
			StateMachine.runtimeAnimatorController = controller;
			StateMachine.Play(state);
		}

		/// <summary>The seated animation's next step: an order shows, eating starts.</summary>
		public void Next()
		{
			StateMachine.SetTrigger(triggerNext);
		}

		public void Stop()
		{
			gameObject.SetActive(false);
		}
	}
}
