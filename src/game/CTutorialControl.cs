using UnityEngine;

namespace game
{
	/// <summary>Shows the tutorial's hints, its children, one after another.</summary>
	public class CTutorialControl : MonoBehaviour
	{
		private int Current = -1;

		public void ShowNextHint()
		{
			if (Current >= 0)
			{
				transform.GetChild(Current).gameObject.SetActive(false);
			}

			if (++Current < transform.childCount)
			{
				transform.GetChild(Current).gameObject.SetActive(true);
			}
		}
	}
}
