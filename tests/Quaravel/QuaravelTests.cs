using System;
using System.Collections.Generic;
using System.IO;
using EVDAFEN.JSON;
using Quaravel;
using Servers;
using UnityEngine;
using Xunit;

namespace Tests.Quaravel
{
	using LeaderboardEntry = global::Quaravel.LeaderboardEntry;

	/// <summary>
	/// The Quaravel SDK through Connect, against the server stand-in started in-process.
	/// </summary>
	public class QuaravelTests : IDisposable
	{
		private const Connect.Options TestOptions = Connect.Options.MessageAuthentication | Connect.Options.NoSavedCredentials;

		private readonly QuaravelServer _server;
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "quaravel-tests-" + Guid.NewGuid());

		public QuaravelTests()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.slnx")))
			{
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			}
			string resources = Path.Combine(root, "001_EVDAFEN", "Resources");

			EngineHost.Reset();
			EngineHost.ResourceFolders = new[] { resources };
			EngineHost.PrefsFolder = Path.Combine(_folder, "prefs");
			_server = QuaravelServer.FromSettingsFile(Path.Combine(resources, "SoldeNoSettings.json"));
			string address = "127.0.0.1:" + _server.Start(0);
			EngineHost.Hosts = new Dictionary<string, string> { { "dev.playhub.example", address }, { "api.playhub.example", address } };
			Directory.CreateDirectory(_folder);
			EditorAuthorization.CredentialsFilePath = Path.Combine(_folder, ".quaravelEditorCredentials");
		}

		public void Dispose()
		{
			_server.Stop();
			EditorAuthorization.CredentialsFilePath = ".quaravelEditorCredentials";
		}

		private static T Wait<T>(Async<T> pAsync)
		{
			for (int frame = 0; frame < 600 && !pAsync.IsCompleted; frame++)
			{
				EngineHost.Step();
			}
			Assert.True(pAsync.IsCompleted);
			return pAsync.Result;
		}

		/// <summary>
		/// A new Connect that signs in with the credentials file "name:hash" and lets the sign-in's
		/// follow-up requests (score and achievement syncs) finish.
		/// </summary>
		private Connect SignIn(string pCredentials, AuthorizationResult pExpected, Action<Connect> pBeforeSignIn = null)
		{
			File.WriteAllText(EditorAuthorization.CredentialsFilePath, pCredentials);
			Connect connect = new Connect(HostConfiguration.DevelopmentHost, TestOptions);
			if (pBeforeSignIn != null)
			{
				pBeforeSignIn(connect);
			}
			Assert.Equal(pExpected, Wait(connect.Authorize()));
			EngineHost.Run(0.5f);
			return connect;
		}

		[Fact]
		public void SignInIsGrantedWithTheCredentialsFileAndDeniedWithAnotherHash()
		{
			Connect connect = SignIn("ann:5f4dcc3b", AuthorizationResult.Granted);
			Assert.True(connect.IsAuthorized);

			Connect intruder = SignIn("ann:0badc0de", AuthorizationResult.Denied);
			Assert.False(intruder.IsAuthorized);
		}

		[Fact]
		public void ScoresAreRankedLowestFirstWithAScoreQueuedWhileSignedOut()
		{
			Connect bob = SignIn("bob:b0b", AuthorizationResult.Granted);
			Assert.Equal(SubmitScoreResult.ResultStatus.Completed, Wait(bob.GetLeaderboard("level5/hard").SubmitScore(500000)).Status);

			Connect ann = SignIn("ann:a22", AuthorizationResult.Granted, delegate(Connect pConnect) {
				Assert.Equal(SubmitScoreResult.ResultStatus.Pending, Wait(pConnect.GetLeaderboard("level5/hard").SubmitScore(400000)).Status);
			});

			List<LeaderboardEntry> scores = Wait(ann.GetLeaderboard("level5/hard").GetScores(LeaderboardViewType.Alltime, 0, 50));
			Assert.Equal(new[] { "ann 1 400000", "bob 2 500000" }, scores.ConvertAll(x => x.User.Nickname + " " + x.Rank + " " + x.Score));
			LeaderboardEntry own = Wait(bob.GetLeaderboard("level5/hard").GetLocalPlayer(LeaderboardViewType.Weekly));
			Assert.Equal("bob 2 level5/hard", own.User.Nickname + " " + own.Rank + " " + own.LeaderboardId);
		}

		[Fact]
		public void AnAchievementAwardedWhileSignedOutIsListedAfterSignIn()
		{
			Connect connect = SignIn("cat:c4t", AuthorizationResult.Granted, delegate(Connect pConnect) {
				pConnect.AwardAchievement(1002);
			});

			Assert.Equal(new List<int> { 1002 }, Wait(connect.Backend.GetAchievements()));
		}

		[Fact]
		public void UserDataIsKeptAcrossANewConnect()
		{
			Connect connect = new Connect(HostConfiguration.DevelopmentHost, TestOptions);
			connect.UserData.StoreCustomData("LevelStar3-False", "2");
			connect.UserData.StoreCustomData("BestTime3-False", 41.5f);
			connect.UserData.StoreCustomData("HCSpawnChance", 7);

			Connect again = new Connect(HostConfiguration.DevelopmentHost, TestOptions);
			Assert.Equal("2", again.UserData.GetCustomData("LevelStar3-False"));
			Assert.Equal(41.5f, again.UserData.GetCustomFloat("BestTime3-False"));
			Assert.Equal(7, again.UserData.GetCustomInteger("HCSpawnChance"));
		}

		[Fact]
		public void AReplyWhoseMacDoesNotMatchIsRefused()
		{
			Connect connect = SignIn("dan:d4n", AuthorizationResult.Granted);
			Async<RemoteResponse> reply = connect.Remote.FetchAuthenticated("resource/subscriber/" + connect.AccessToken.TokenString);
			// The reply is signed for the session's token; checked against another token its MAC cannot match.
			connect.Remote.AccessToken = new AccessToken(JValue.Parse("{\"access_token\": \"other\", \"expires_in\": 60}"));

			Assert.False(Wait(reply).IsSuccessful);
		}
	}
}
