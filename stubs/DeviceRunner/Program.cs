// Stand-in for the Android host: the device runner. Starts the app and reads a person's actions from
// stdin, printing the screen after each one.
using System;
using System.IO;
using System.Linq;

namespace DeviceRunner
{
	/// <summary>
	/// Reads the options, starts a Phone, then turns each stdin line into one Phone call. It prints
	/// the screen that call returns and the device events added since the last print. A failing
	/// command prints its message and the loop goes on.
	/// </summary>
	public static class Program
	{
		const string Help = "commands: type <id> <text> | tap <id|text> | go <id> | item <list id> <n> | longitem <list id> <n> | menu <item id> | back | ok | cancel | answer <text> | pick <file> | finger ok|fail | net off|on | screen | quit";

		public static int Main(string[] args)
		{
			string data = Path.Combine(Path.GetTempPath(), "fenlefen-device"), endpoint = null;
			var fingerprint = false;
			for (var i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": data = args[++i]; break;
					case "--endpoint": endpoint = args[++i]; break;
					case "--fingerprint": fingerprint = true; break;
					default: Console.Error.WriteLine("usage: DeviceRunner [--data <folder>] [--endpoint <url>] [--fingerprint]"); return 2;
				}
			}
			Directory.CreateDirectory(data);
			var phone = Phone.Start(data, endpoint, fingerprint);
			Console.WriteLine(phone.Screenshot);
			Console.WriteLine(Help);
			string line;
			var seen = 0;
			while ((line = Console.ReadLine()) != null)
			{
				var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				string Rest(int from) => string.Join(" ", words, from, words.Length - from);
				try
				{
					var screen = words[0] switch
					{
						"type" => phone.Type(words[1], words.Length > 2 ? words[2] : ""),
						"tap" => phone.Tap(Rest(1)),
						"go" => phone.Editor(words[1]),
						"item" => phone.Item(words[1], int.Parse(words[2])),
						"longitem" => phone.LongItem(words[1], int.Parse(words[2])),
						"menu" => phone.Menu(words[1]),
						"back" => phone.Back(),
						"ok" => phone.Ok(),
						"cancel" => phone.Cancel(),
						"answer" => phone.Answer(Rest(1)),
						"pick" => phone.Pick(Rest(1)),
						"finger" => phone.Finger(words[1] == "ok"),
						"net" => phone.Net(words[1] == "on"),
						"screen" => phone.Screenshot,
						"quit" => null,
						_ => Help
					};
					if (screen == null)
						return 0;
					Console.WriteLine(screen);
					// What the device showed outside the app meanwhile (toast, opened file, share, ...).
					lock (FenleFen.Stubs.Device.Events)
					{
						foreach (var shown in FenleFen.Stubs.Device.Events.Skip(seen))
							Console.WriteLine("device: " + shown);
						seen = FenleFen.Stubs.Device.Events.Count;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + e.Message);
				}
			}
			return 0;
		}
	}
}
