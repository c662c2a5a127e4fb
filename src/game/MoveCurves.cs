using System.Collections;
using UnityEngine;

namespace game
{
	/// <summary>Coroutines that move a transform onto a target at a speed in units a second.</summary>
	public static class MoveCurves
	{
		public static IEnumerator Line(Transform transform, Vector3 target, float speed)
		{
			while (transform.position != target)
			{
				yield return null;
				transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
			}
		}

		/// <summary>A jump along an arc a quarter of its length high; up: true arcs above the straight line, false below it.</summary>
		public static IEnumerator Parabola(Transform transform, Vector3 target, float speed, bool up)
		{
			Vector3 start = transform.position;
			float length = Vector3.Distance(start, target);
			for (float t = 0f; t < 1f;)
			{
				yield return null;
				t = length > 0f ? Mathf.Min(1f, t + speed * Time.deltaTime / length) : 1f;
				transform.position = Vector3.Lerp(start, target, t) + Vector3.up * ((up ? 1f : -1f) * t * (1f - t) * length);
			}
		}
	}
}
