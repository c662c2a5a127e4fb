/*
 * Draws a table's order bubble: item sprites in the slots of its first child, and three hearts
 * whose fill shows remaining patience split into the spans in HeartsTimeScales.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class ClientPlaceOrder : MonoBehaviour
	{
		public float[] HeartsTimeScales = { 40, 30, 30 };
		private readonly float[] DefaultHeartsTimeScales = { 40, 30, 30 };

		private Image[] Hearts;
		private Image[] ActiveHearts = new Image[3];

		void Start()
		{
			Hearts = transform.GetChild(0).GetChild(0).GetComponentsInChildren<Image>();
			SetGoldenHeartsCount(0);
		}

		public void ResetHeartsTimeScales()
		{
			HeartsTimeScales = new float[DefaultHeartsTimeScales.Length];

			for (int i = 0; i < HeartsTimeScales.Length; i++)
			{
				HeartsTimeScales[i] = DefaultHeartsTimeScales[i];
			}
		}

		public void SetGoldenHeartsCount(int count)
		{
			const int range = 4;
			// Images come in groups of four per heart. Walking back from the last group, the first
			// count groups turn golden by showing offset 2 instead of 0, and the fill at offset 3
			// or 1 becomes the active heart, so with twelve images and count 1 only the last heart
			// is golden.
			for (int i = Hearts.Length - range; i >= 0; i -= range)
			{
				Hearts[i].gameObject.SetActive(count <= 0);
				Hearts[i + 2].gameObject.SetActive(count > 0);
				ActiveHearts[i / range] = Hearts[i + (count > 0 ? 3 : 1)];
				count--;
			}
		}

		public void SetAngryTime(float time)
		{
			// Each heart uses up its span in turn. With default scales and 55 left, the first
			// heart is full, the second half full and the third hidden; a span of zero or less
			// hides its heart without using time.
			for (int i = 0; i < ActiveHearts.Length; i++)
			{
				if (HeartsTimeScales[i] <= 0f)
				{
					ActiveHearts[i].transform.parent.gameObject.SetActive(false);
				}
				else
				{
					ActiveHearts[i].fillAmount = time / HeartsTimeScales[i];
					ActiveHearts[i].transform.parent.gameObject.SetActive(time > 0);
					time -= HeartsTimeScales[i];
				}
			}
		}

		public void ShowOrder(List<Sprite> res)
		{
			bool show = res != null && res.Count > 0;
			transform.GetChild(0).gameObject.SetActive(show);

			if (!show)
			{
				return;
			}

			// Slot 0 holds the hearts, so slot i from 1 on shows res[i-1], and sprites beyond the
			// last slot are not shown.
			for (int i = 1; i < transform.GetChild(0).childCount; i++)
			{
				Image image = transform.GetChild(0).GetChild(i).GetComponent<Image>();
				image.gameObject.SetActive(i <= res.Count);
				if (i <= res.Count)
				{
					image.sprite = res[i - 1];
				}
			}
		}
	}
}
