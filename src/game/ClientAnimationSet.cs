/*
 * Asset holding the animator controllers that clients are dressed in, handed out in batches of a
 * requested size.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/SpawnClientAnimationSet", order = 1)]
	public class ClientAnimationSet : ScriptableObject
	{
		[SerializeField] protected List<RuntimeAnimatorController> CharacterAnimationControllers = new List<RuntimeAnimatorController>();

		/// <summary>
		/// Whole copies of the list come first, then a random distinct subset fills the remainder.
		/// With three controllers and count 7, all three are added twice and one more is picked at
		/// random.
		/// </summary>
		public List<RuntimeAnimatorController> GetRandomAnimationControllers(int count)
		{
			List<RuntimeAnimatorController> runtimeAnimatorControllers = new List<RuntimeAnimatorController>(count);

			for (; count >= CharacterAnimationControllers.Count; count -= CharacterAnimationControllers.Count)
			{
				runtimeAnimatorControllers.AddRange(CharacterAnimationControllers);
			}

			if (count > 0)
			{
				runtimeAnimatorControllers.AddRange(CharacterAnimationControllers.OrderBy(x => UnityEngine.Random.Range(0f, 1f)).Take(count));
			}

			return runtimeAnimatorControllers;
		}

		internal void Add(RuntimeAnimatorController clientAnimator)
		{
			CharacterAnimationControllers.Add(clientAnimator);
		}
	}
}
