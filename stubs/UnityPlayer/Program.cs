// The start's console: `dotnet run --project stubs/UnityPlayer -- [--server HOST:PORT] [--platform None|UCSDK|MYSDK|360SDK]
// [--device ID] [--data DIR] [--scene N|UIEditMain|SpriteGroupPreview]`, then commands on stdin, one a line:
// tap X Y, drag X1 Y1 X2 Y2 [X3 Y3 ...], type TEXT, key escape, wait N, screen, quit.
using System;

namespace UnityPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Settings settings = new Settings();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				string value = args[i + 1];
				switch (args[i])
				{
				case "--server":
					string[] hp = value.Split(':');
					settings.Host = hp[0];
					if (hp.Length > 1)
					{
						settings.Port = int.Parse(hp[1]);
					}
					break;
				case "--platform":
					settings.Platform = value;
					break;
				case "--device":
					settings.DeviceId = value;
					break;
				case "--data":
					settings.DataPath = value;
					break;
				case "--scene":
					settings.Scene = value;
					break;
				default:
					Console.Error.WriteLine("unknown setting " + args[i]);
					return 2;
				}
			}
			Player.Start(settings);
			Player.Frames(1);
			string line;
			while (!UnityEngine.PlayerLoop.IsQuit && (line = Console.ReadLine()) != null)
			{
				Console.Write(Player.Execute(line));
				Console.Out.Flush();
			}
			return 0;
		}
	}
}
