using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Anyone who walks the waypoints: clients and workers. Start stands it on the nearest point,
	/// then every frame walks it along the path that MoveTo found.
	/// </summary>
	public abstract class People : MonoBehaviour
	{
		public virtual float speed { get; set; } = 3f;
		[System.NonSerialized] public Point nextRoadPoint;
		protected Point homePoint;
		protected Animator Figure;
		private List<Point> Path = new List<Point>();
		private bool Walking;

		protected void Awake()
		{
			Figure = GetComponentInChildren<Animator>(true);
		}

		protected IEnumerator Start()
		{
			homePoint = CWaypoints.Instance.GetNearPoint(transform.position);
			SetCurrentPosition(homePoint);

			while (true)
			{
				yield return null;
				if (Walking)
				{
					transform.position = Vector3.MoveTowards(transform.position, nextRoadPoint.transform.position, speed * Time.deltaTime);
					if (transform.position == nextRoadPoint.transform.position)
					{
						NextPoint();
					}
				}
			}
		}

		public void SetCurrentPosition(Point point)
		{
			transform.position = point.transform.position;
			nextRoadPoint = point;
			Path.Clear();
			Walking = false;
		}

		/// <summary>
		/// Takes the shortest way along the neighbours from the point it stands on or walks to;
		/// standing on the destination already, it arrives at once.
		/// </summary>
		public void MoveTo(Point target)
		{
			var distance = new Dictionary<Point, float> { { nextRoadPoint, 0f } };
			var previous = new Dictionary<Point, Point>();
			var open = new List<Point> { nextRoadPoint };
			while (open.Count > 0)
			{
				Point point = open.OrderBy(p => distance[p]).First();
				open.Remove(point);
				foreach (Point neighbour in point.neighbours)
				{
					float d = distance[point] + Vector3.Distance(point.transform.position, neighbour.transform.position);
					if (!distance.ContainsKey(neighbour) || d < distance[neighbour])
					{
						distance[neighbour] = d;
						previous[neighbour] = point;
						open.Add(neighbour);
					}
				}
			}

			Path.Clear();
			for (Point point = target; point != nextRoadPoint; point = previous[point])
			{
				Path.Insert(0, point);
			}

			Walking = true;
			if (transform.position == nextRoadPoint.transform.position)
			{
				NextPoint();
			}
		}

		private void NextPoint()
		{
			if (Path.Count == 0)
			{
				Walking = false;
				Arrived();
				return;
			}

			nextRoadPoint = Path[0];
			Path.RemoveAt(0);
			NextDirection(nextRoadPoint.transform.position);
		}

		public void SetVisibility(bool visible)
		{
			Figure.gameObject.SetActive(visible);
		}

		protected abstract void Arrived();

		/// <summary>Faces the figure toward the given point.</summary>
		public virtual void NextDirection(Vector3 nextPosition)
		{
			Vector3 direction = nextPosition - transform.position;
			Figure.SetFloat(Client.floatDirectionX, direction.x);
			Figure.SetFloat(Client.floatDirectionY, direction.y);
		}
	}
}
