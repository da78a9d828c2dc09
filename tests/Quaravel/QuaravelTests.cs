/*
 * Runs Connect against a QuaravelServer started in this process on a port the system picks, with
 * both host names mapped to it through EngineHost.Hosts. The constructor walks up to the folder
 * holding Game.slnx for the game's resources and points the credentials file into a temp folder.
 * Dispose stops the server and sets the path back. Wait turns an Async into its result by stepping
 * engine frames until it completes.
 */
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
			// If no parent folder holds Game.slnx, GetDirectoryName reaches null and Path.Combine
			// throws, failing the constructor.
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
			Directory.Delete(_folder, true);
		}

		private static T Wait<T>(Async<T> pAsync)
		{
			// Stops after 600 frames, and the assertion then fails the test instead of reading the
			// result of an unfinished call.
			for (int frame = 0; frame < 600 && !pAsync.IsCompleted; frame++)
			{
				EngineHost.Step();
			}
			Assert.True(pAsync.IsCompleted);
			return pAsync.Result;
		}

		[Fact]
		public void AReplyWhoseMacDoesNotMatchIsRefused()
		{
			File.WriteAllText(EditorAuthorization.CredentialsFilePath, "dan:d4n");
			Connect connect = new Connect(HostConfiguration.DevelopmentHost, TestOptions);
			Assert.Equal(AuthorizationResult.Granted, Wait(connect.Authorize()));
			// Lets the sign-in's follow-up requests (score and achievement syncs) finish.
			EngineHost.Run(0.5f);
			Async<RemoteResponse> reply = connect.Remote.FetchAuthenticated("resource/subscriber/" + connect.AccessToken.TokenString);
			// The reply is signed for the session's token; checked against another token its MAC cannot match.
			connect.Remote.AccessToken = new AccessToken(JValue.Parse("{\"access_token\": \"other\", \"expires_in\": 60}"));

			// Frames are stepped only here, after the token swap, so the reply arrives and is
			// checked under the other token.
			Assert.False(Wait(reply).IsSuccessful);
		}

		[Fact]
		public void SettingsThatAreNotValidJsonGiveTheDefaultBundleVersion()
		{
			// The settings file is cut off mid-value, and the resource folders hold only this
			// folder, so ProjectMetaData reads this file and falls back to 0.1.
			File.WriteAllText(Path.Combine(_folder, "SoldeNoSettings.json"), "{\"BundleVersion\": ");
			EngineHost.ResourceFolders = new[] { _folder };

			Assert.Equal("0.1", new ProjectMetaData().BundleVersion);
		}
	}
}
