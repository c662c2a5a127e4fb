using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
	/// <summary>The game's texts by key, read once from Resources/Texts, one "key=text" a line.</summary>
	public static class TextReplaceController
	{
		private static List<KeyValuePair<string, string>> texts;

		private static List<KeyValuePair<string, string>> Texts => texts ??= Resources.Load<TextAsset>("Texts").text
			.Split('\n')
			.Where(line => line.Contains('='))
			.Select(line => line.Split('=', 2))
			.Select(pair => new KeyValuePair<string, string>(pair[0].Trim(), pair[1].Trim()))
			.ToList();

		public static string GetTextByKey(string key)
		{
			return Texts.FirstOrDefault(t => t.Key == key).Value;
		}

		/// <summary>The texts whose keys contain part, in file order.</summary>
		public static string[] GetStringsContains(string part)
		{
			return Texts.Where(t => t.Key.Contains(part)).Select(t => t.Value).ToArray();
		}
	}
}
