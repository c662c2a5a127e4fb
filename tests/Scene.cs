using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The host's objects are static (the client pool, the singletons): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and, where it needs one, the example's level.</summary>
public abstract class Scene
{
	protected Level level;
	protected ClientPlace table => level.Tables[0];
	protected int Money => level.Controller.Money;
	protected static Client[] Clients => Object.FindObjectsOfType<Client>();

	protected Scene()
	{
		Host.Clear();
	}

	/// <summary>The example's level; without flow the test hands the visits itself.</summary>
	protected void Build(int tables = 1, bool flow = true)
	{
		level = Level.Build(tables, 1);
		level.Controller.enabled = flow;
		level.Play(0.1f);
	}

	protected static IEnumerator<Sprite[]> Orders(params Sprite[] order) => new List<Sprite[]> { order }.GetEnumerator();
	protected int Progress(string award) => level.Awards.Progress.GetValueOrDefault(award);
	protected int Seated => table.GetComponentsInChildren<SitClient>().Length;
	protected static bool Plays(Worker worker, string state) => worker.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	protected GameObject Heart(int index, string part) => table.transform.Find("Order").GetChild(0).GetChild(0).GetChild(index).Find(part).gameObject;

	/// <summary>A root switched off, so that fields are filled before anything wakes, as a saved scene does.</summary>
	protected static Transform Inactive()
	{
		var root = new GameObject("Scene");
		root.SetActive(false);
		return root.transform;
	}

	protected static void Run(float seconds)
	{
		for (int i = 0; i < seconds * 10 - 0.5f; i++)
		{
			Host.Frame(0.1f);
		}
	}
}
