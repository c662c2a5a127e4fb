/*
 * Runs one table as a scripted sequence of State objects. SetOrder starts LiveCycle, which calls
 * Start on every state and then runs each Execute coroutine in turn, with CurrentState pointing at
 * the running one. AngryTime holds the guests' remaining patience; it drains only while
 * AwaiteCycle waits for an order, every change redraws the order panel's hearts, and a negative
 * value makes most later states skip their work. Clicks ask the current state for a worker, and
 * the worker's arrival goes back to that state. Arriving clients are shown on their seats through
 * SitClient objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	public class ClientPlace : MonoBehaviour, IWorkerInteraction, IClientPlace
	{
		/// <summary>
		/// Setting it redraws the hearts, so the per-frame drain in AwaiteCycle updates the panel
		/// each frame.
		/// </summary>
		public float AngryTime
		{
			get { return _angryTime; }
			set { _angryTime = value; OrderPanel.SetAngryTime(value); }
		}
		private float FullAngryTime = 100f;
		
		[SerializeField] private int ClientCount = 1;
		
		private Point ClientStartPoint;
		[SerializeField] private float TimeDelay = 1f;

		private List<Client> ArrivedClient = new List<Client>();
		[SerializeField] private string ArrivedAnimation = "Sit";

		private Dictionary<Point, SitClient> PositionToSitClients = new Dictionary<Point, SitClient>();
		private Point PlacePos;

		[SerializeField] private WorkerType HeroType = WorkerType.WAITER;
		[SerializeField] private WorkerType PayoffHeroType = WorkerType.WAITER;
		[SerializeField] private WorkerType DirtyHeroType = WorkerType.WAITER;
		private List<Sprite> NeedRes;
		
		[SerializeField] public float FoodTime = 5f;
		[SerializeField] public float ThinkTime = 5f;
		


		private Transform SitClients;

		private GameObject Dish;

		private ParticleSystem ClickFx;
		private ClientPlaceOrder OrderPanel;
		[SerializeField] private string PayOffWorkerAnimation = "Work";
		private float _angryTime;

		/// <summary>
		/// Counts worker visits during the current AwaiteCycle. ShowOrder pays the FullOrder bonus
		/// only when the order took at most one visit.
		/// </summary>
		private int _workerArrivedCount = 0;

		/// <summary>
		/// Default behaviour: the place is not free, Execute ends at once, clicks call nobody, and
		/// an arriving worker is sent off immediately.
		/// </summary>
		public abstract class State
		{
			public virtual void Start(ClientPlace clientPlace) { }
			public virtual bool IsFree() { return false; }
			public virtual System.Collections.IEnumerator Execute(ClientPlace clientPlace) { yield break; }
			public virtual void CallWorker(ClientPlace clientPlace) { }
			public virtual void WorkerArrived(ClientPlace clientPlace, Worker w) { w.StopWorking(clientPlace); }
		}

		public class Reset : State
		{
			private float FullAngryTime;

			public Reset(float _fullAngryTime = -1f)
			{
				FullAngryTime = _fullAngryTime;
			}

			/// <summary>
			/// A negative constructor argument falls back to the place's own FullAngryTime.
			/// </summary>
			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				clientPlace.AngryTime = FullAngryTime < 0f ? clientPlace.FullAngryTime : FullAngryTime;
				yield break;
			}
		}

		public class NotEndLevelReset : State
		{
			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				// At the end of the level, patience becomes -1, and the following states that
				// check for a negative AngryTime then skip their work.
				clientPlace.AngryTime = LevelController.Instance.IsEndLevel ? -1 : clientPlace.FullAngryTime;
				yield break;
			}
		}

		public class AddAndWaitClient : State
		{ 
			private List<ClientAnimationSet> clientAnimationSets;
			public AddAndWaitClient(List<ClientAnimationSet> _ClientAnimationSets)
			{
				clientAnimationSets = _ClientAnimationSets;
			}

			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				LevelController.Instance.AllClientCount++;
				LevelController.Instance.InGameClientCount++;

				// One animation set is chosen per group, so all clients of a visit draw their
				// controllers from the same set.
				int clientAnimationSetsIndex = Random.Range(0, clientAnimationSets.Count);
				Client.AddTarget(clientPlace.ClientStartPoint, clientPlace, clientPlace.ClientCount, clientAnimationSets[clientAnimationSetsIndex]);
				clientPlace.ArrivedClient.Clear();

				// Waits frame by frame until ClientCount clients have reported through
				// ArrivalClient.
				while (clientPlace.ArrivedClient.Count < clientPlace.ClientCount)
				{
					yield return null;
				}
			}
		}

		public class Occupied : State
		{
			private float ThinkTime;

			public Occupied(float _thinkTime = -1f)
			{
				ThinkTime = _thinkTime;
			}

			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				if (clientPlace.AngryTime < 0f)
				{
					yield break;
				}

				// A negative ThinkTime falls back to the place's ThinkTime. This wait does not
				// drain patience.
				yield return new WaitForSeconds(ThinkTime >= 0 ? ThinkTime : clientPlace.ThinkTime);
			}
		}

		public class ShowOrder : State
		{
			private IEnumerator<Sprite[]> GetOrder;
			private WorkerType HeroType;

			public ShowOrder(IEnumerator<Sprite[]> _GetOrder, WorkerType _heroType = WorkerType.CLICK)
			{
				this.GetOrder = _GetOrder;
				HeroType = _heroType;
			}

			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				// The order source advances before the patience check, so a skipped order is still
				// consumed.
				GetOrder.MoveNext();

				if (clientPlace.AngryTime < 0)
				{
					yield break;
				}

				Sprite[] resourses = GetOrder.Current;
				if (resourses == null || resourses.Length == 0)
				{
					yield break;
				}

				yield return clientPlace.AwaiteCycle(new List<Sprite>(resourses));
				if (clientPlace.AngryTime < 0)
				{
					yield break;
				}

				// This is the patience used so far, measured from FullAngryTime. With 100 full and
				// 93 left, 7 is under 10, so the fast bonus is paid.
				if(clientPlace.FullAngryTime - clientPlace.AngryTime < 10f)
				{
					LevelController.Instance.AddMoney("Fast", 10, clientPlace.transform.position + Vector3.up);
					AwardController.Instance.AddProgress("watches", 1);
				}

				if(clientPlace._workerArrivedCount <= 1)
				{
					LevelController.Instance.AddMoney("FullOrder", 5, clientPlace.transform.position + Vector3.up);
					AwardController.Instance.AddProgress("full_order", 1);
				}
			}

			public override void CallWorker(ClientPlace clientPlace)
			{
				// A HeroType of CLICK means the place's own HeroType is used.
				Worker.AddTarget(clientPlace, (HeroType != WorkerType.CLICK ? HeroType : clientPlace.HeroType), true);
			}

			public override void WorkerArrived(ClientPlace clientPlace, Worker w)
			{
				// A positive count means this visit removed at least one item from the order.
				if (clientPlace.GetNeedResourses() > 0)
				{
					LevelController.Instance.CheckFoodBonus("PayoffStack", clientPlace.transform.position + Vector3.up);
				}

				clientPlace.StartCoroutine(clientPlace.WorkingPlace(w, "Work", 0.4f));
			}
		}

		public class ShowPhotoOrder : State
		{
			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				if (clientPlace.AngryTime < 0)
				{
					yield break;
				}

				// The photo gets its own 20-second patience. The first heart's scale of 0 hides it
				// and takes no time, the second heart spans the 20 seconds, and the earlier
				// patience and default scales are restored afterwards.
				float savedAngryTime = clientPlace.AngryTime;
				clientPlace.AngryTime = 20f;
				clientPlace.OrderPanel.HeartsTimeScales[0] = 0f;
				clientPlace.OrderPanel.HeartsTimeScales[1] = clientPlace.AngryTime;
				clientPlace.OrderPanel.SetGoldenHeartsCount(3);

				yield return clientPlace.AwaiteCycle(new List<Sprite> { LevelController.Instance.PhotoSprite });
				yield return new WaitForSeconds(3f);
				// Patience left means the photo was taken before its time ran out.
				if (clientPlace.AngryTime > 0f)
				{
					LevelController.Instance.AddBonus("FromPhoto", clientPlace.transform.position + Vector3.up);
					AwardController.Instance.AddProgress("photo", 1);
				}

				clientPlace.OrderPanel.ResetHeartsTimeScales();
				clientPlace.OrderPanel.SetGoldenHeartsCount(0);

				clientPlace.AngryTime = savedAngryTime;
			}

			public override void CallWorker(ClientPlace clientPlace)
			{
				Worker.AddTarget(clientPlace, WorkerType.BROTHER, true);
			}

			public override void WorkerArrived(ClientPlace clientPlace, Worker w)
			{
				clientPlace.GetNeedResourses();
				clientPlace.StartCoroutine(clientPlace.WorkingPlace(w, "Photo", 3.1f));
			}
		}

		public class Eat : State
		{
			private float FoodTime;

			public Eat(float _foodTime = -1f)
			{
				FoodTime = _foodTime;
			}

			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				// The seated clients' animation advances unless the level has ended and patience
				// is already negative.
				if (!LevelController.Instance.IsEndLevel || clientPlace.AngryTime >= 0)
				{
					clientPlace.ClientNextAnimation();
				}

				if (clientPlace.AngryTime < 0)
				{
					yield break;
				}

				clientPlace.Dish?.SetActive(true);
				// A non-negative FoodTime is seconds, and a negative one scales the place's
				// FoodTime. Eat(-2) with FoodTime 5 waits 10 seconds, and the default -1 waits 5.
				yield return new WaitForSeconds(FoodTime >= 0 ? FoodTime : -FoodTime * clientPlace.FoodTime);
			}
		}

		public class Payoff : State
		{
			private bool isBonus;

			public Payoff(bool _isBonus)
			{
				isBonus = _isBonus;
			}

			public override void Start(ClientPlace clientPlace)
			{
				// Runs in LiveCycle's first pass, so a bonus payoff's golden heart shows before
				// any state executes.
				clientPlace.OrderPanel.SetGoldenHeartsCount(isBonus ? 1 : 0);
			}

			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				if (clientPlace.AngryTime < 0)
				{
					yield break;
				}

				// Base pay is 30, plus 10 for each heart threshold the remaining patience still
				// exceeds. With default scales of 40 and 30, 75 left pays 50 (plus a bonus when
				// isBonus is set), and 50 left pays 40.
				int reward = 30;
				if (clientPlace.AngryTime > clientPlace.OrderPanel.HeartsTimeScales[0])
				{
					reward += 10;
				}

				if (clientPlace.AngryTime > clientPlace.OrderPanel.HeartsTimeScales[0] + clientPlace.OrderPanel.HeartsTimeScales[1])
				{
					reward += 10;

					if (isBonus)
					{
						LevelController.Instance.AddBonus("FromClient", clientPlace.transform.position + Vector3.up);
					}
				}

				LevelController.Instance.AddMoney("Order", reward, clientPlace.transform.position + Vector3.up);

				yield break;
			}
		}

		public class HeroPayoff : Payoff
		{
			private bool isBonus;
			private WorkerType HeroType;

			public HeroPayoff(bool _isBonus, WorkerType _heroType = WorkerType.CLICK) : base(_isBonus)
			{
				HeroType = _heroType;
			}

			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				if (clientPlace.AngryTime < 0)
				{
					yield break;
				}

				AwardController.Instance.AddProgress("guests", 1);

				// The guests first wait for the payoff item, then the base class computes the
				// reward from the patience left at that point.
				yield return clientPlace.AwaiteCycle(new Sprite[] { LevelController.Instance.PayoffSprite }.ToList());
				yield return base.Execute(clientPlace);
			}

			public override void CallWorker(ClientPlace clientPlace)
			{
				Worker.AddTarget(clientPlace, (HeroType != WorkerType.CLICK ? HeroType : clientPlace.PayoffHeroType), false);
			}

			public override void WorkerArrived(ClientPlace clientPlace, Worker w)
			{
				clientPlace.GetNeedResourses();
				clientPlace.Dish?.SetActive(false);
				LevelController.Instance.CheckMoneyBonus("OrderStack", clientPlace.transform.position + Vector3.up);
				clientPlace.StartCoroutine(clientPlace.WorkingPlace(w, clientPlace.PayOffWorkerAnimation));
			}
		}

		public class Free : State
		{
			public override bool IsFree()
			{
				return true;
			}

			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				// Balances the increment made in AddAndWaitClient.
				LevelController.Instance.InGameClientCount--;
				clientPlace.FreePlace();
				yield break;
			}
		}

		public class TutorialMoover : State
		{
			public override System.Collections.IEnumerator Execute(ClientPlace clientPlace)
			{
				Component.FindObjectOfType<CTutorialControl>().ShowNextHint();
				yield return null;
			}
		}


		/// <summary>
		/// A new place starts free, with no cycle running.
		/// </summary>
		private State CurrentState = new Free();
		

		void Start()
		{
			ClickFx = transform.Find("ClickFx")?.GetComponent<ParticleSystem>();
			if(ClickFx == null)
            {
				ClickFx = Instantiate(LevelController.Instance.ClientClickFX, transform);
			}

			ClickFx.transform.localPosition += new Vector3(0, 0.5f, -1.5f);
			// Clicks stay off until SetOrder starts a cycle.
			GetComponent<Collider2D>().enabled = false;
			// Workers stand at the first neighbour of the waypoint nearest the table.
			PlacePos = CWaypoints.Instance.GetNearPoint(transform.position).neighbours[0];
			SitClients = transform.Find("Clients");
			SitClients.gameObject.SetActive(true);
			OrderPanel = GetComponentInChildren<ClientPlaceOrder>(true);
			Dish = transform.Find("Dish")?.gameObject;
			Dish?.SetActive(false);


			// Child 0 is where clients appear and where they walk back to. Each child i from 1 on
			// is the seat paired with child i-1 of Clients, keyed by the first neighbour of its
			// nearest waypoint, so two seats on the same point make Add throw.
			Transform st = transform.Find("ClientPositions");
			ClientStartPoint = CWaypoints.Instance.GetNearPoint(st.GetChild(0).position);
			for (int i = 1; i < st.childCount; i++)
			{
				Point pos = CWaypoints.Instance.GetNearPoint(st.GetChild(i).position).neighbours[0];
				SitClient client = SitClients.GetChild(i - 1).gameObject.AddComponent<SitClient>();
				client.Instantiate( pos);
				PositionToSitClients.Add(pos, client);
			}
		}

		public bool IsFree()
		{
			return CurrentState.IsFree();
		}

		public void SetOrder(IEnumerable<State> clientPlaceStates)
		{
			StartCoroutine(LiveCycle(clientPlaceStates));
		}

		private System.Collections.IEnumerator LiveCycle(IEnumerable<State> clientPlaceStates)
		{
			GetComponent<Collider2D>().enabled = true;

			// Every Start runs before any Execute, and the sequence is walked twice.
			foreach (State clientPlaceState in clientPlaceStates)
			{
				clientPlaceState.Start(this);
			}

			foreach (State clientPlaceState in clientPlaceStates)
			{
				CurrentState = clientPlaceState;
				yield return clientPlaceState.Execute(this);
			}
		}

		private System.Collections.IEnumerator AwaiteCycle(List<Sprite> res)
		{
			// Patience drains by frame time until every item is removed or it reaches zero. A null
			// list never empties, so it waits for patience to run out.
			_workerArrivedCount = 0;
			ClientNextAnimation();
			NeedRes = res;
			if (res != null)
			{
				OrderPanel.ShowOrder(res);
			}

			while ((res == null || res.Count > 0) && AngryTime > 0f)
			{
				AngryTime -= Time.deltaTime;
				yield return null;
			}
		}

		private void FreePlace()
		{
			FreeClients();
			NeedRes = null;
			// Passing null hides the order panel.
			OrderPanel.ShowOrder(NeedRes);
		}

		private void FreeClients()
		{
			foreach (var client in PositionToSitClients.Values)
			{
				client.Stop();
			}

			// Seated clients walk back to the start point. ArrivedClient is cleared only when the
			// next group is added.
			ArrivedClient.ForEach(c => c.MoveClientHome(ClientStartPoint));
		}

		public void AssignClient(Client client, int index)
		{
			// Client i takes the i-th seat key and leaves after TimeDelay times i seconds, so
			// index 2 with the default delay of 1 waits 2 seconds. The index must be below the
			// seat count, or First throws.
			client.MoveClientTo(this, PositionToSitClients.Keys.Skip(index).First(), TimeDelay * index);
		}

		public void OnMouseDown()
		{
			ClickFx.Play();
			ClickFx.GetComponent<ClipPlayer>().Play();
			// States without a CallWorker override ignore the click once the effects play.
			CurrentState.CallWorker(this);
		}

		public void AssignWorker(Worker worker)
		{
			worker.MoveWorkTo(PlacePos);
		}

		public void ArrivedWorker(Worker worker)
		{
			// The worker turns to face the table before the state decides what it does.
			worker.NextDirection(transform.position + Vector3.back);
			CurrentState.WorkerArrived(this, worker);
		}

		private int GetNeedResourses()
		{
			_workerArrivedCount++;

			// Removes items in two passes and returns both counts together: first those the level
			// does not have at all, then those that AddResource(r, -1) reports as taken.
			int Sum = NeedRes.RemoveAll(r => 
			{
				if(!LevelController.Instance.IsExistResourse(r))
				{
					return true;
				}
				return false;
			}) + NeedRes.RemoveAll(r => LevelController.Instance.AddResource(r, -1));

			OrderPanel.ShowOrder(NeedRes);


			return Sum;
		}

		public void ArrivalClient(Client client)
		{
			client.SetWorkAnimation("Invisible");
			ArrivedClient.Add(client);
			// The seat is found by the client's nextRoadPoint, which has to match the seat point
			// given in AssignClient.
			PositionToSitClients[client.nextRoadPoint].Play(client.GetAnimatorController(), ArrivedAnimation);
		}

		protected void ClientNextAnimation()
		{
			foreach (var client in PositionToSitClients.Values)
			{
				client.Next();
			}
		}

		/// <summary>
		/// t reaches 1 after workTime seconds, about 24 frames for 0.4 seconds at 60 frames per
		/// second. The worker is then released whatever state the place has reached.
		/// </summary>
		protected virtual System.Collections.IEnumerator WorkingPlace(Worker worker, string animation, float workTime = 0.4f)
		{
			worker.SetWorkAnimation(animation);
			float t = 0f;
			while (t < 1f)
			{
				yield return null;
				t += Time.deltaTime / workTime;
			}

			Debug.Log(name + " StopWorking");
			worker.StopWorking(this);
		}
	}
}
