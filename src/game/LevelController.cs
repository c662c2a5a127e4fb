using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	/// <summary>
	/// The level's settings, money, bonuses and stock, and the level flow: every free table gets a
	/// visit until the level's number of groups has come.
	/// </summary>
	public class LevelController : MonoBehaviour
	{
		public static LevelController Instance { get; private set; }

		public ClientPlace[] Places;
		public List<ClientAnimationSet> ClientAnimationSets;
		public int ClientGroups = 10;
		public int OrderSize = 1;
		public Sprite[] Stock;
		public int[] StockCounts;
		public Sprite PhotoSprite;
		public Sprite PayoffSprite;
		public ParticleSystem ClientClickFX;
		/// <summary>Calls of a bonus check closer than this many seconds grow its stack.</summary>
		public float StackTime = 5f;
		public int StackBonus = 5;

		public int Money { get; private set; }
		public int Bonus { get; private set; }
		public int AllClientCount { get; set; }
		public int InGameClientCount { get; set; }
		public bool IsEndLevel => AllClientCount >= ClientGroups;

		private IEnumerator<Sprite[]> Orders;
		private int FoodStack, MoneyStack;
		private float FoodTime = float.MinValue, MoneyTime = float.MinValue;

		private void Awake()
		{
			Instance = this;
			Orders = NextOrder();
		}

		private void Update()
		{
			foreach (ClientPlace place in Places)
			{
				if (!IsEndLevel && place.IsFree())
				{
					place.SetOrder(new ClientPlace.State[]
					{
						new ClientPlace.NotEndLevelReset(),
						new ClientPlace.AddAndWaitClient(ClientAnimationSets),
						new ClientPlace.Occupied(),
						new ClientPlace.ShowOrder(Orders),
						new ClientPlace.Eat(),
						new ClientPlace.HeroPayoff(false),
						new ClientPlace.Free()
					});
				}
			}
		}

		/// <summary>Each order takes OrderSize different items of the level's stock at random.</summary>
		private IEnumerator<Sprite[]> NextOrder()
		{
			while (true)
			{
				yield return Stock.OrderBy(s => Random.value).Take(OrderSize).ToArray();
			}
		}

		public void AddMoney(string reason, int amount, Vector3 position)
		{
			Money += amount;
		}

		public void AddBonus(string reason, Vector3 position)
		{
			Bonus++;
		}

		public void CheckFoodBonus(string reason, Vector3 position)
		{
			CheckStack(ref FoodStack, ref FoodTime, reason, position);
		}

		public void CheckMoneyBonus(string reason, Vector3 position)
		{
			CheckStack(ref MoneyStack, ref MoneyTime, reason, position);
		}

		/// <summary>A call within StackTime of the last grows the stack and pays StackBonus for each call on it.</summary>
		private void CheckStack(ref int stack, ref float lastTime, string reason, Vector3 position)
		{
			stack = Time.time - lastTime < StackTime ? stack + 1 : 0;
			lastTime = Time.time;
			if (stack > 0)
			{
				AddMoney(reason, stack * StackBonus, position);
			}
		}

		public bool IsExistResourse(Sprite resource)
		{
			return System.Array.IndexOf(Stock, resource) >= 0;
		}

		/// <summary>Changes the stock by count, unless that would take it below zero.</summary>
		public bool AddResource(Sprite resource, int count)
		{
			int i = System.Array.IndexOf(Stock, resource);
			if (i < 0 || StockCounts[i] + count < 0)
			{
				return false;
			}

			StockCounts[i] += count;
			return true;
		}
	}
}
