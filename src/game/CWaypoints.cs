/*
 * Gathers every Point below it, inactive ones too, once at Awake, and finds the one closest to a
 * given position.
 */
using System.Linq;
using UnityEngine;

namespace game
{
	/// <summary>Holds the level's waypoints as its children.</summary>
	public class CWaypoints : MonoBehaviour
	{
		public static CWaypoints Instance { get; private set; }
		private Point[] Points;

		private void Awake()
		{
			Instance = this;
			Points = GetComponentsInChildren<Point>(true);
		}

		public Point GetNearPoint(Vector3 position)
		{
			// Throws when no points were found.
			return Points.OrderBy(p => Vector3.Distance(p.transform.position, position)).First();
		}
	}
}
