using System.Collections.Generic;
using UnityEngine;

namespace game
{
	/// <summary>A waypoint; the first neighbour is the spot where one stands beside it.</summary>
	public class Point : MonoBehaviour
	{
		public List<Point> neighbours = new List<Point>();
	}
}
