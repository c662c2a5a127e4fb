/*
 * Each test runs a table's visit through its states, either by the level flow after Build or by
 * handing SetOrder an array of states with the flow switched off. It then checks money, bonus,
 * award progress, stock, seated clients and the client pool. Time passes through level.Play, but
 * some checks follow SetOrder with no time passed.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using Xunit;
using static game.ClientPlace;

public class TableTests : Scene
{
	/// <summary>
	/// Collects the given states, in order, into the array that SetOrder takes.
	/// </summary>
	static State[] Visit(params State[] states) => states;

	/// <summary>
	/// Builds new state objects on each call, so each table given a visit gets its own; the visit
	/// orders a single coffee.
	/// </summary>
	State[] LevelVisit() => Visit(new NotEndLevelReset(), new AddAndWaitClient(level.Controller.ClientAnimationSets),
		new Occupied(), new ShowOrder(Orders(level.Coffee)), new Eat(), new HeroPayoff(false), new Free());

	[Fact]
	public void ServedVisit()
	{
		Build();
		level.Play(8);
		Assert.Equal(2, Seated);
		level.Play(32);
		Assert.Equal(9, level.Controller.StockCounts.Sum());
		// Order 50 with patience above both thresholds, Fast 10 and FullOrder 5; a lone visit grows no stack.
		Assert.Equal(65, Money);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { "guests", "watches", "full_order" }.Select(Progress));
		Assert.True(table.IsFree());
		Assert.Equal(0, Seated);
		Assert.Equal(3, Clients.Length);
		Assert.All(Clients, c => Assert.True(c.IsFree && c.nextRoadPoint.name == "Door"));
	}

	[Fact]
	public void PatienceRunsOut()
	{
		Build();
		level.Play(125, click: false);
		Assert.Equal(0, Money);
		Assert.Empty(level.Awards.Progress);
		Assert.True(table.IsFree());
		Assert.All(Clients, c => Assert.True(c.IsFree && c.nextRoadPoint.name == "Door"));
	}

	[Fact]
	public void PhotoNeedsTheBrother()
	{
		Build(flow: false);
		table.SetOrder(Visit(new Reset(), new ShowPhotoOrder(), new Free()));
		level.Play(8);
		Assert.True(Plays(level.Brother, "Photo"));
		Assert.False(Plays(level.Waiter, "Photo"));
		Assert.Equal(1, level.Controller.Bonus);
		Assert.Equal(1, Progress("photo"));
		// The heart scales 40, 30 and 30 add up to the 100 seconds of AngryTime.
		Assert.Equal(new float[] { 40, 30, 30 }, table.GetComponentInChildren<ClientPlaceOrder>(true).HeartsTimeScales);
		Assert.Equal(100f, table.AngryTime);
		// Nobody takes the photo: no bonus when its time runs out.
		table.SetOrder(Visit(new Reset(), new ShowPhotoOrder(), new Free()));
		level.Play(25, click: false);
		Assert.Equal(1, level.Controller.Bonus);
		Assert.Equal(1, Progress("photo"));
	}

	[Fact]
	public void PayoffWithoutWorkerPaysByPatience()
	{
		Build(flow: false);
		table.SetOrder(Visit(new Reset(20), new Payoff(true), new Reset(50), new Payoff(true),
			new Reset(75), new Payoff(true)));
		// No time passes, because the states run inside SetOrder. Payoff(true) pays 30 after
		// Reset(20), 40 after Reset(50) and 50 after Reset(75), and the third heart turns golden.
		Assert.Equal(30 + 40 + 50, Money);
		Assert.Equal(1, level.Controller.Bonus);
		Assert.True(Heart(2, "Golden").activeSelf);
		table.SetOrder(Visit(new Reset(75), new Payoff(false)));
		Assert.Equal(170, Money);
		Assert.Equal(1, level.Controller.Bonus);
		Assert.False(Heart(2, "Golden").activeSelf);
	}

	[Fact]
	public void TutorialShowsTheNextHint()
	{
		Build(flow: false);
		table.SetOrder(new[] { new TutorialMoover() });
		level.Play(0.2f);
		table.SetOrder(new[] { new TutorialMoover() });
		// The second TutorialMoover, 0.2 s after the first, hides the first hint and shows the
		// second.
		Assert.Equal(new[] { false, true }, new[] { 0, 1 }.Select(i => level.Tutorial.transform.GetChild(i).gameObject.activeSelf));
	}

	[Fact]
	public void EndOfLevelSkipsVisits()
	{
		Build();
		level.Play(40);
		// Once the level's one client has come, a further full visit earns nothing: money and
		// guests stay at 65 and 1.
		Assert.Equal(1, level.Controller.AllClientCount);
		table.SetOrder(LevelVisit());
		level.Play(40);
		Assert.Equal(65, Money);
		Assert.Equal(1, Progress("guests"));
		Assert.True(table.IsFree());
	}

	[Fact]
	public void ClientPoolReusesFreeClients()
	{
		Build(2, flow: false);
		table.SetOrder(LevelVisit());
		Assert.Equal(3, Clients.Length);
		float first = WhenSeated(1);
		// Seating is polled in 0.1 s steps, so the second client, seated about a second after the
		// first, is checked within that slack.
		Assert.InRange(WhenSeated(2) - first, 0.95f, 1.05f);
		Assert.All(Clients.Skip(1), c => Assert.Contains(c.GetComponentInChildren<Animator>(true).runtimeAnimatorController.name, new[] { "Girl", "Boy", "Granny" }));
		level.Play(40);
		foreach (ClientPlace place in level.Tables)
		{
			place.SetOrder(LevelVisit());
		}
		// Two of the four come from the pool.
		Assert.Equal(5, Clients.Length);
	}

	/// <summary>
	/// Steps 0.1 s at a time until enough clients sit, then returns the clock, so the result is
	/// accurate to one step.
	/// </summary>
	float WhenSeated(int count)
	{
		while (Seated < count)
		{
			level.Play(0.1f);
		}
		return Time.time;
	}

	[Fact]
	public void AnimationSetPicksWholeCopiesThenDistinct()
	{
		Build(flow: false);
		List<RuntimeAnimatorController> seven = level.Looks.GetRandomAnimationControllers(7);
		// Seven looks drawn from three: each look twice makes 6, plus one more, giving counts of
		// 2, 2 and 3.
		Assert.Equal(new[] { 2, 2, 3 }, seven.GroupBy(c => c).Select(g => g.Count()).OrderBy(n => n));
		Assert.Equal(2, level.Looks.GetRandomAnimationControllers(2).Distinct().Count());
	}

	[Fact]
	public void WaiterServesClickedTablesInTurn()
	{
		Build(2, flow: false);
		foreach (ClientPlace place in level.Tables)
		{
			place.SetOrder(Visit(new Reset(), new ShowOrder(Orders(level.Coffee)), new Free()));
		}
		level.Play(3);
		// After 3 s the first table no longer shows its order, while the second still shows
		// coffee.
		Assert.Equal(new[] { "", "Coffee" }, level.Tables.Select(Level.Order));
		level.Play(3);
		Assert.Equal(3, level.Controller.StockCounts[0]);
		// Fast 10 and FullOrder 5 each, and 5 from the food stack: the second serving follows the first closely.
		Assert.Equal(35, Money);
		level.Play(5);
		Assert.True(level.Waiter.transform.position == new Vector3(-3, 3));
	}

	[Fact]
	public void OutOfStockItemStaysOpen()
	{
		Build(flow: false);
		level.Controller.StockCounts = new[] { 0, 5 };
		table.SetOrder(Visit(new Reset(), new ShowOrder(Orders(level.Coffee, level.Cake)), new Free()));
		// With no coffee in stock only the cake is served: cake stock drops from 5 to 4, and the
		// coffee stays on show.
		level.Play(4);
		Assert.Equal("Coffee", Level.Order(table));
		Assert.Equal(new[] { 0, 4 }, level.Controller.StockCounts);
		level.Controller.AddResource(level.Coffee, 1);
		// The added coffee is served after the click, so the counts return to 0 and 4.
		Host.Mouse(table.gameObject, "OnMouseDown");
		level.Play(4);
		Assert.Equal(new[] { 0, 4 }, level.Controller.StockCounts);
		Assert.Equal(0, Progress("full_order"));
		table.SetOrder(Visit(new Reset(), new ShowOrder(Orders(level.Cake)), new Free()));
		level.Play(4);
		Assert.Equal(1, Progress("full_order"));
	}

	[Fact]
	public void OrderPanelHeartsAndSlots()
	{
		Build(flow: false);
		ClientPlaceOrder panel = table.GetComponentInChildren<ClientPlaceOrder>(true);
		panel.SetAngryTime(50);
		Assert.Equal(new[] { 1.25f, 1 / 3f }, new[] { 0, 1 }.Select(i => Heart(i, "Normal").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount));
		Assert.False(Heart(2, "Normal").activeSelf);
		panel.SetGoldenHeartsCount(1);
		// One golden heart replaces the last one: heart 2 switches from normal to golden, while
		// heart 1 stays normal.
		Assert.Equal(new[] { true, false, false, true }, new[] { Heart(1, "Normal"), Heart(1, "Golden"), Heart(2, "Normal"), Heart(2, "Golden") }.Select(h => h.activeSelf));
		panel.ShowOrder(new List<Sprite> { level.Cake });
		Assert.Equal("Cake", Level.Order(table));
		panel.ShowOrder(new List<Sprite>());
		Assert.Equal("", Level.Order(table));
	}
}
