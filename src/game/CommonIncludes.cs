/*
 * A coroutine that waits the given seconds, then calls the action once.
 */
using System.Collections;
using UnityEngine;

namespace game
{
	public static class CommonIncludes
	{
		public static IEnumerator DoAfterSeconds(float seconds, System.Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}
}
