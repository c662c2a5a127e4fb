// Plays Unity's part: builds the level, runs it until the last group has gone home, and prints what happens.
using System;
using UnityEngine;

Level level = Level.Build();
while (!level.Controller.IsEndLevel || level.Controller.InGameClientCount > 0)
{
	level.Play(1f, true, Console.WriteLine);
}
level.Play(6f, true, Console.WriteLine);
Console.WriteLine($"Level over: {level.Controller.AllClientCount} groups served, money {level.Controller.Money}, bonuses {level.Controller.Bonus}, stock left: Coffee {level.Controller.StockCounts[0]}, Cake {level.Controller.StockCounts[1]}");
