/*
 * Pools walking customer characters. A static list of clients is reused and topped up with copies
 * of the first instance, which acts as the prefab. AddTarget places each client at a start point,
 * gives it an animator controller and hands it to an IClientPlace, which sends it on with
 * MoveClientTo. On arrival the client reports to its place; if MoveClientHome cleared the target,
 * it instead resets its animation and becomes free again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
	public class Client : People
	{
		/// <summary>
		/// Free clients are reused first, and copies are made only for the shortfall. IsFree turns
		/// false only in MoveClientTo, which ClientPlace.AssignClient calls.
		/// </summary>
		public static void AddTarget(Point StartPosition, IClientPlace target, int clientCount, ClientAnimationSet animationSet)
		{
			List<Client> clients = Clients.FindAll(c => c.IsFree);
			for (int i = clients.Count; i < clientCount; i++)
			{
				var client = Instantiate(ClientPrefab);
				clients.Add(client);
				Clients.Add(client);
			}
			
			List<RuntimeAnimatorController> animatorControllers = animationSet.GetRandomAnimationControllers(clientCount);

			for (int i= 0; i < clientCount; i++)
			{
				Client client = clients[i];
				client.SetCurrentPosition(StartPosition);
				client.SetController(animatorControllers[i]);
				target.AssignClient(client, i);
			}
		}

		[SerializeField] private float RunSpeed = 2f;
		public bool IsFree { get; private set; } = true;

		public AnimatorStateInfo GetCurrentStateInfo()
		{
			return StateMachine.GetCurrentAnimatorStateInfo(0);
		}

		/// <summary>
		/// Turning the animator's object off and on around the swap makes the new controller start
		/// afresh.
		/// </summary>
		private void SetController(RuntimeAnimatorController runtimeAnimatorController)
		{
			StateMachine.gameObject.SetActive(false);
			StateMachine.runtimeAnimatorController = runtimeAnimatorController;
			StateMachine.gameObject.SetActive(true);
		}

		public void SetStateTrigger(int t)
		{
			StateMachine.SetTrigger(t);
		}

		private void Awake()
		{
			base.Awake();
			// The first Client to wake becomes the prefab and empties the pool. Later ones, such
			// as copies made in AddTarget, set themselves up at once.
			if (!ClientPrefab)
			{
				Clients.Clear();
				ClientPrefab = this;
			}
			else
			{
				Start();
				StateMachine.enabled = true;
			}
		}

		public override float speed
		{
			set
			{
				base.speed = value;
				StateMachine.SetFloat(floatSpeed, speed);
			}

			get => base.speed;
		}

		protected void Start()
		{
			// Returns once homePoint is set, so the direct call from Awake and Unity's own call to
			// Start do not set the client up twice.
			if (homePoint != null)
			{
				return;
			}

			StateMachine = GetComponentInChildren<Animator>();
			audioSorce = gameObject.AddComponent<AudioSource>();
			StartCoroutine(base.Start());
			NextDirection(transform.position + Vector3.back);
			speed = 1e-07f;
		}

		public void MoveClientTo(IClientPlace _target, Point clientPlase,float timeDelay)
		{
			IsFree = false;
			Target = _target;
			speed = RunSpeed;
			if (timeDelay > 0f)
			{
				StartCoroutine(CommonIncludes.DoAfterSeconds(timeDelay, () => MoveTo(clientPlase)));
			}
			else
			{
				MoveTo(clientPlase);
			}
		}

		public void MoveClientHome(Point home)
		{
			SetVisibility(true);
			Target = null;
			speed = RunSpeed;
			MoveTo(home);
		}

		public void SetWorkAnimation(string animationName)
		{
			SetVisibility(false);
		}

		protected override void Arrived()
		{
			speed = 1e-07f;
			// A target means the client reached a seat. No target means MoveClientHome sent it
			// back, so it resets and rejoins the pool.
			if (Target != null)
			{
				Target.ArrivalClient(this);
			}
			else
			{
				StateMachine.Play("ResetAnimation");
				IsFree = true;
			}
		}

		private IClientPlace Target;
		private Animator StateMachine;
		private AudioSource audioSorce;


		public static readonly int floatSpeed = Animator.StringToHash("Speed");
		public static readonly int floatDirectionX = Animator.StringToHash("DirectionX");
		public static readonly int floatDirectionY = Animator.StringToHash("DirectionY");
		public static readonly int boolPortal = Animator.StringToHash("isPortal");

		/// <summary>
		/// Only the sign of the dominant axis reaches the animator. An offset of (3, -5) gives
		/// DirectionX 0 and DirectionY -1, and ties go to y.
		/// </summary>
		public override void NextDirection(Vector3 nextPosition)
		{
			Vector3 sub = nextPosition - transform.position;
			Vector2 sign = Vector2.zero;

			if (Mathf.Abs(sub.x) > Mathf.Abs(sub.y))
			{
				sign.x = Mathf.Sign(sub.x);
			}
			else
			{
				sign.y = Mathf.Sign(sub.y);
			}

			StateMachine.SetFloat(floatDirectionX, sign.x);
			StateMachine.SetFloat(floatDirectionY, sign.y);
		}

		internal RuntimeAnimatorController GetAnimatorController()
		{
			return StateMachine.runtimeAnimatorController;
		}


		private static List<Client> Clients = new List<Client>();
		static Client ClientPrefab;
	}
}
