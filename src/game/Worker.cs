using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Serves the places clicked for its type in turn: walks to each, lets the place's state work,
	/// and goes home when none is left.
	/// </summary>
	public class Worker : People
	{
		private static List<Worker> Workers = new List<Worker>();

		/// <summary>
		/// Queues the place behind the work of the least busy worker of that type; with once, a place
		/// already queued there is not queued again.
		/// </summary>
		public static void AddTarget(IWorkerInteraction place, WorkerType type, bool once)
		{
			Worker worker = Workers.Where(w => w.Type == type).OrderBy(w => w.Targets.Count).FirstOrDefault();
			if (worker == null || once && worker.Targets.Contains(place))
			{
				return;
			}

			worker.Targets.Add(place);
			if (worker.Targets.Count == 1)
			{
				place.AssignWorker(worker);
			}
		}

		public WorkerType Type = WorkerType.WAITER;
		private List<IWorkerInteraction> Targets = new List<IWorkerInteraction>();

		private void Awake()
		{
			base.Awake();
			Workers.RemoveAll(w => !w);
			Workers.Add(this);
		}

		public void MoveWorkTo(Point point)
		{
			MoveTo(point);
		}

		public void SetWorkAnimation(string animationName)
		{
			Figure.Play(animationName);
		}

		public void StopWorking(IWorkerInteraction place)
		{
			Targets.Remove(place);
			if (Targets.Count > 0)
			{
				Targets[0].AssignWorker(this);
			}
			else
			{
				MoveTo(homePoint);
			}
		}

		protected override void Arrived()
		{
			if (Targets.Count > 0)
			{
				Targets[0].ArrivedWorker(this);
			}
		}
	}
}
