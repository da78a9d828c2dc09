/*
 * Exercises framework helpers one call at a time and prints each call's text beside its result.
 * Main first points EngineHost.PrefsFolder at a fresh temporary folder. It then either hands off
 * to TranslationSync or works through path and glob matching, URL coding, a prefab pool, local
 * leaderboards, Arabic rendering, and string, color, time and list helpers. Every result goes out
 * through Print, and the process exit code is Main's return value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVDAFEN;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Calls the framework's public calls that the game itself does not reach and prints each call
	/// with what it returns. With the argument "sync" it runs the translation sync (TranslationSync).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] pArguments)
		{
			// The local leaderboards keep their scores in PlayerPrefs: a fresh folder gives the same output every run.
			EngineHost.PrefsFolder = Path.Combine(Path.GetTempPath(), "example-prefs-" + Guid.NewGuid().ToString("N"));
			// Only the first argument is checked, and the length test keeps a run with no
			// arguments from indexing past the end. The sync run's return value becomes the exit
			// code, and none of the calls below run.
			if (pArguments.Length > 0 && pArguments[0] == "sync")
			{
				return TranslationSync.Run();
			}

			Print("PathPattern.Matches(\"Resources/**/*.txt\", \"Resources/Languages/en.txt\")", PathPattern.Matches("Resources/**/*.txt", "Resources/Languages/en.txt"));
			Print("new PathPattern(\"Resources/Languages/\").Matches(\"Resources/Prefabs/UI/Alert.prefab.json\")", new PathPattern("Resources/Languages/").Matches("Resources/Prefabs/UI/Alert.prefab.json"));
			Print("Match.Glob(\"level1?-*\", \"level1b-12\")", Match.Glob("level1?-*", "level1b-12"));

			Print("\"Level 1/Dé?\".UrlEncode()", "Level 1/Dé?".UrlEncode());
			Print("\"Level%201%2fD%c3%a9%3f\".UrlDecode()", "Level%201%2fD%c3%a9%3f".UrlDecode());
			Print("Http.MakeUrl(\"https://api.playhub.example/scores\", {board: level1/easy, name: Ann Lee})", Http.MakeUrl("https://api.playhub.example/scores", new Dictionary<string, string> { { "board", "level1/easy" }, { "name", "Ann Lee" } }));
			Print("Http.URLDecodeParameters(\"board=level1%2feasy&name=Ann+Lee\")", string.Join(", ", Http.URLDecodeParameters("board=level1%2feasy&name=Ann+Lee").Select(pPair => pPair.Key + ": " + pPair.Value)));

			// Count and Balance are printed after both Take and Recycle, so each output line shows
			// the pool's state after that step.
			PrefabPool pool = new PrefabPool(new GameObject("Orb").transform, 2);
			Component orb = pool.Take();
			Print("new PrefabPool(Orb, 2).Take()", orb.name + " (active: " + orb.gameObject.activeSelf + "; in pool: " + pool.Count + ", balance: " + pool.Balance + ")");
			pool.Recycle(orb);
			Print("pool.Recycle(orb)", "active: " + orb.gameObject.activeSelf + "; in pool: " + pool.Count + ", balance: " + pool.Balance);

			LocalLeaderboardsService leaderboards = new LocalLeaderboardsService { DefaultPlayerName = "Player" };
			// Initialize is called before any submit, and its Async result is not awaited or read.
			leaderboards.Initialize();
			Print("leaderboards.SubmitScoreForLevel(\"stars\", 3, 120)  (as Player)", leaderboards.SubmitScoreForLevel("stars", 3, 120).Result);
			// The name changes between the two submissions, so the same level holds one score
			// under "Player" and one under "Ann".
			leaderboards.LocalPlayerName = "Ann";
			Print("leaderboards.SubmitScoreForLevel(\"stars\", 3, 150)  (as Ann)", leaderboards.SubmitScoreForLevel("stars", 3, 150).Result);
			Print("leaderboards.GetScoresForLevel(\"stars\", 3, 10)", string.Join(", ", leaderboards.GetScoresForLevel("stars", 3, 10).Result.Select(pEntry => pEntry.UserName + " " + pEntry.Score)));
			Print("leaderboards.GetLocalPlayerBestPositionForLevel(\"stars\", 3)", leaderboards.GetLocalPlayerBestPositionForLevel("stars", 3).Result);

			// Set before both conversions, so they run with Arabic as the primary language.
			LocalizationManager.Instance.PrimaryLanguageId = "ar";
			Print("LocalizationManager.Instance.ConvertForRendering(\"ابدأ اللعب\")  (language ar)", LocalizationManager.Instance.ConvertForRendering("ابدأ اللعب"));
			Print("LocalizationManager.Instance.ConvertArabicForRendering(\"المستوى 12\", true)", LocalizationManager.Instance.ConvertArabicForRendering("المستوى 12", true));

			Print("1994.ToRomanNumerals()", 1994.ToRomanNumerals());
			// The newlines are shown as the text "\n", so the wrapped result stays on one printed
			// line.
			Print("\"the quick brown fox jumps\".WordWrap(10)", "the quick brown fox jumps".WordWrap(10).Replace("\n", "\\n"));
			Print("\"abc\".MD5()", "abc".MD5());
			Print("\"message\".HMACSHA256(\"secret\")", "message".HMACSHA256("secret"));
			Print("ColorUtilities.FromHex(\"#ff8000\").ToHexString()", ColorUtilities.FromHex("#ff8000").ToHexString());
			// DateTimeKind.Utc pins the date to UTC, so the printed value does not depend on the
			// machine's time zone.
			Print("new DateTime(2020, 1, 1, UTC).ToUnixTime()", new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToUnixTime());
			Print("100.RoundUpToNextPowerOfTwo()", 100.RoundUpToNextPowerOfTwo());
			List<string> levels = new List<string> { "a", "b", "c" };
			levels.Swap(0, 2);
			Print("[a, b, c].Swap(0, 2)", string.Join(", ", levels));
			// The leading newline starts the generated block on its own line after "=>", since the
			// block itself spans several lines.
			Print("new SourceStringBuilder().Append(\"class A\").OpenBlock().AppendLine(\"int b;\").CloseBlock()", "\n" + new SourceStringBuilder().Append("class A").OpenBlock().AppendLine("int b;").CloseBlock());
			// Reaching here means every call ran, and 0 is the exit code for that case.
			return 0;
		}

		static void Print(string pCall, object pResult)
		{
			// Concatenation turns a null result into empty text, so Print prints "    => " with
			// nothing after it instead of throwing.
			Console.WriteLine(pCall + "\n    => " + pResult);
		}
	}
}
