/*
 * Keeps a running total for each award name; Awake makes the last instance woken the shared
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
	/// <summary>The progress of the player's awards, by name.</summary>
	public class AwardController : MonoBehaviour
	{
		public static AwardController Instance { get; private set; }
		public Dictionary<string, int> Progress { get; } = new Dictionary<string, int>();

		private void Awake()
		{
			Instance = this;
		}

		public void AddProgress(string award, int amount)
		{
			// An award not seen yet reads as 0, so a first AddProgress of 3 stores 3.
			Progress.TryGetValue(award, out int progress);
			Progress[award] = progress + amount;
		}
	}
}
