extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
	// One player's run, as a job test drives it: the server stand-in in-process on a free loopback port, the start
	// with its scene table from scene 0, and taps at the places that the screen listing shows.
	public sealed class GameRun : IDisposable
	{
		public readonly server::GameServer.Server Server;
		public readonly Settings Settings;
		private readonly bool mbOwnServer;

		public GameRun(string sDeviceId = "device-test", string sPlatform = "None", server::GameServer.Server shared = null)
		{
			mbOwnServer = shared == null;
			Server = shared ?? new server::GameServer.Server();
			if (mbOwnServer)
			{
				Server.Start(0);
			}
			Settings = new Settings
			{
				Port = Server.Port,
				Platform = sPlatform,
				DeviceId = sDeviceId,
				DataPath = Path.Combine(Path.GetTempPath(), "GameRun-" + Guid.NewGuid().ToString("N")),
			};
			PlayerLoop.LogWriter = TextWriter.Null;
			Player.Start(Settings);
		}

		public List<ScreenItem> Screen
		{
			get { return Player.Screen(); }
		}

		public int Scene
		{
			get { return PlayerLoop.LoadedScene; }
		}

		// The first text or image on screen whose text or atlas name contains the given part.
		public ScreenItem Find(string sPart)
		{
			return Screen.LastOrDefault(i => i.Name != null && i.Name.Contains(sPart));
		}

		public bool Shows(string sPart)
		{
			return Find(sPart) != null;
		}

		// Runs frames until the condition holds (at most nMaxFrames, 1/30 s each); fails the test with the screen otherwise.
		public void WaitFor(Func<bool> condition, string sWhat, int nMaxFrames = 900)
		{
			for (int i = 0; i < nMaxFrames; i++)
			{
				if (condition())
				{
					return;
				}
				Player.Frames(1);
			}
			Assert.Fail("waited in vain for " + sWhat + "; errors: " + string.Join("\n", PlayerLoop.Errors) + "\nscreen:\n" +
				string.Join("\n", Screen.Select(i => i.ToString())));
		}

		public void WaitForText(string sPart, int nMaxFrames = 900)
		{
			WaitFor(() => Shows(sPart), "'" + sPart + "' on screen", nMaxFrames);
		}

		public void WaitForScene(int nScene, int nMaxFrames = 900)
		{
			WaitFor(() => Scene == nScene && PlayerLoop.FrameCount > 0, "scene " + nScene, nMaxFrames);
		}

		// Taps the middle of what shows the given text or image name (waiting for it first).
		public void Tap(string sPart)
		{
			WaitForText(sPart);
			ScreenItem item = Find(sPart);
			Player.Tap(item.CenterX, item.CenterY);
		}

		public void Tap(float x, float y)
		{
			Player.Tap(x, y);
		}

		public void Type(string sText)
		{
			Player.Type(sText);
		}

		public void Frames(int n)
		{
			Player.Frames(n);
		}

		public void NoErrors()
		{
			Assert.True(PlayerLoop.Errors.Count == 0, string.Join("\n", PlayerLoop.Errors));
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			if (mbOwnServer)
			{
				Server.Stop();
			}
		}
	}
}
