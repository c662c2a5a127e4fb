// The host's part: one small level built in code, as a saved scene would hold it, and the player's
// clicks. The level flow itself is the game's (LevelController).
using System;
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.UI;

public class Level
{
	public GameObject Root;
	public LevelController Controller;
	public AwardController Awards;
	public ClientPlace[] Tables;
	public Worker Waiter, Brother;
	public CTutorialControl Tutorial;
	public Sprite Coffee = new Sprite { name = "Coffee" }, Cake = new Sprite { name = "Cake" };
	public ClientAnimationSet Looks = new ClientAnimationSet();
	private readonly Dictionary<string, string> Shown = new Dictionary<string, string>();

	public static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
	{
		var gameObject = new GameObject(name, components.Where(typeof(Transform).IsAssignableFrom).ToArray());
		gameObject.transform.SetParent(parent);
		gameObject.transform.localPosition = new Vector3(x, y);
		foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
		{
			gameObject.AddComponent(type);
		}
		return gameObject;
	}

	static Point MakePoint(string name, Transform parent, float x, float y, params Point[] neighbours)
	{
		Point point = Make(name, parent, x, y, typeof(Point)).GetComponent<Point>();
		foreach (Point neighbour in neighbours)
		{
			point.neighbours.Add(neighbour);
			neighbour.neighbours.Add(point);
		}
		return point;
	}

	/// <summary>
	/// A door, a kitchen and a hall of waypoints, tables of two seats along the hall, a waiter and a
	/// photographer (BROTHER) in the kitchen, one client at the door that becomes the prefab, and a
	/// tutorial of two hints. The root is switched on last.
	/// </summary>
	public static Level Build(int tables = 2, int groups = 4)
	{
		var level = new Level { Root = new GameObject("Level") };
		level.Root.SetActive(false);
		Transform root = level.Root.transform;
		Host.Set(level.Looks, "CharacterAnimationControllers", "Girl Boy Granny".Split(' ').Select(n => new RuntimeAnimatorController { name = n }).ToList());

		Transform waypoints = Make("Waypoints", root, 0, 0, typeof(CWaypoints)).transform;
		Point door = MakePoint("Door", waypoints, 0, 0);
		Point hall = MakePoint("Lobby", waypoints, 0, 3, door);
		MakePoint("Kitchen", waypoints, -3, 3, hall);

		level.Tables = new ClientPlace[tables];
		for (int i = 0; i < tables; i++)
		{
			float x = 3 + 4 * i;
			hall = MakePoint("Hall " + (i + 1), waypoints, x, 3, hall);
			// The marks near the table and its seats lead one way to the spot beside them.
			MakePoint("Table mark " + (i + 1), waypoints, x, 5).neighbours.Add(MakePoint("Waiter spot " + (i + 1), waypoints, x, 4, hall));
			MakePoint("Seat mark " + (i + 1) + "L", waypoints, x - 1, 5.5f).neighbours.Add(MakePoint("Seat " + (i + 1) + "L", waypoints, x - 1, 4, hall));
			MakePoint("Seat mark " + (i + 1) + "R", waypoints, x + 1, 5.5f).neighbours.Add(MakePoint("Seat " + (i + 1) + "R", waypoints, x + 1, 4, hall));
			level.Tables[i] = MakeTable("Table " + (i + 1), root, x).GetComponent<ClientPlace>();
		}

		level.Waiter = MakePeople("Waiter", root, -3, 3, typeof(Worker)).GetComponent<Worker>();
		level.Brother = MakePeople("Brother", root, -3, 3, typeof(Worker)).GetComponent<Worker>();
		level.Brother.Type = WorkerType.BROTHER;
		MakePeople("Client", root, 0, 0, typeof(Client));

		level.Tutorial = Make("Tutorial", root, 0, 0, typeof(CTutorialControl)).GetComponent<CTutorialControl>();
		Make("Hint 1", level.Tutorial.transform, 0, 0).SetActive(false);
		Make("Hint 2", level.Tutorial.transform, 0, 0).SetActive(false);

		level.Awards = Make("Awards", root, 0, 0, typeof(AwardController)).GetComponent<AwardController>();
		level.Controller = Make("Level controller", root, 0, 0, typeof(LevelController)).GetComponent<LevelController>();
		level.Controller.Places = level.Tables;
		level.Controller.ClientAnimationSets = new List<ClientAnimationSet> { level.Looks };
		level.Controller.ClientGroups = groups;
		level.Controller.Stock = new[] { level.Coffee, level.Cake };
		level.Controller.StockCounts = new[] { 5, 5 };
		level.Controller.PhotoSprite = new Sprite { name = "Photo" };
		level.Controller.PayoffSprite = new Sprite { name = "Payoff" };
		level.Controller.ClientClickFX = Make("ClickFx", level.Controller.transform, 0, 0, typeof(ParticleSystem), typeof(ClipPlayer)).GetComponent<ParticleSystem>();

		level.Root.SetActive(true);
		return level;
	}

	static GameObject MakePeople(string name, Transform parent, float x, float y, Type type)
	{
		GameObject people = Make(name, parent, x, y, type);
		Make("Figure", people.transform, 0, 0, typeof(Animator));
		return people;
	}

	/// <summary>A table with its seats, where the clients come from, a dish and the order panel.</summary>
	static GameObject MakeTable(string name, Transform parent, float x)
	{
		GameObject table = Make(name, parent, x, 5, typeof(Collider2D), typeof(ClientPlace));
		Host.Set(table.GetComponent<ClientPlace>(), "ClientCount", 2);
		Transform seats = Make("Clients", table.transform, 0, 0).transform;
		Make("Seat L", seats, -1, 0.5f, typeof(Animator));
		Make("Seat R", seats, 1, 0.5f, typeof(Animator));
		Transform positions = Make("ClientPositions", table.transform, 0, 0).transform;
		Make("Spawn", positions, -x, -5);
		Make("Left", positions, -1, 0.5f);
		Make("Right", positions, 1, 0.5f);
		Make("Dish", table.transform, 0, 0);

		Transform panel = Make("Panel", Make("Order", table.transform, 0, 1, typeof(RectTransform), typeof(ClientPlaceOrder)).transform, 0, 0, typeof(RectTransform)).transform;
		Transform hearts = Make("Hearts", panel, 0, 0, typeof(RectTransform)).transform;
		for (int i = 0; i < 3; i++)
		{
			Transform heart = Make("Heart " + i, hearts, i, 0, typeof(RectTransform)).transform;
			Make("Fill", Make("Normal", heart, 0, 0, typeof(RectTransform), typeof(Image)).transform, 0, 0, typeof(RectTransform), typeof(Image));
			Make("Fill", Make("Golden", heart, 0, 0, typeof(RectTransform), typeof(Image)).transform, 0, 0, typeof(RectTransform), typeof(Image));
		}
		for (int i = 1; i <= 2; i++)
		{
			Make("Slot " + i, panel, i, 1, typeof(RectTransform), typeof(Image));
		}
		return table;
	}

	/// <summary>The items a table's order panel shows, or "" while it is hidden.</summary>
	public static string Order(ClientPlace table)
	{
		Transform panel = table.GetComponentInChildren<ClientPlaceOrder>(true).transform.GetChild(0);
		return !panel.gameObject.activeSelf ? "" : string.Join(" ", Enumerable.Range(1, panel.childCount - 1).Select(panel.GetChild)
			.Where(s => s.gameObject.activeSelf).Select(s => s.GetComponent<Image>().sprite?.name)).Trim();
	}

	/// <summary>
	/// Runs frames of 0.1 s for that long. With click, the player clicks a table once each time its
	/// order panel shows something new. Each line that changed goes to print.
	/// </summary>
	public void Play(float seconds, bool click = true, Action<string> print = null)
	{
		for (float end = Time.time + seconds; Time.time < end;)
		{
			Host.Frame(0.1f);
			var lines = new List<string> { $"Money: {Controller.Money}, bonuses {Controller.Bonus}" };
			foreach (ClientPlace table in Tables)
			{
				string order = Order(table);
				if (click && order != "" && Shown.GetValueOrDefault("order " + table.name) != order)
				{
					print?.Invoke($"{Time.time,6:0.0}  the player clicks {table.name}");
					Host.Mouse(table.gameObject, "OnMouseDown");
				}
				Shown["order " + table.name] = order;
				lines.Add($"{table.name}: {table.GetComponentsInChildren<SitClient>().Length} seated" + (order == "" ? "" : ", waits for " + order));
			}
			lines.AddRange(new[] { Waiter, Brother }.Where(w => w.transform.position == w.nextRoadPoint.transform.position).Select(w => $"{w.name}: stands at {w.nextRoadPoint.name}"));
			foreach (var line in lines.Select(l => (key: l.Split(':')[0], text: l)).Where(l => Shown.GetValueOrDefault(l.key) != l.text))
			{
				print?.Invoke($"{Time.time,6:0.0}  {line.text}");
				Shown[line.key] = line.text;
			}
		}
	}
}
