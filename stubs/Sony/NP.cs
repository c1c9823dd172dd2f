// Stand-in for Sony's NP toolkit plug-in (Sony.NP): the toolkit starts, registers the trophy pack
// (Resources/Trophies.txt, one trophy name a line, its line index the trophy id) and delivers the trophy
// details through Main.Update; awarded trophies are recorded in Trophies.Awarded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sony.NP
{
	public class Messages
	{
		public delegate void EventHandler(PluginMessage msg);

		public class PluginMessage
		{
			public string Text;
			public PluginMessage(string text) { Text = text; }
		}
	}

	public static class Main
	{
		public const int kNpToolkitCreate_CacheTrophyIcons = 1 << 0, kNpToolkitCreate_NoRanking = 1 << 1;
		public static bool enableInternalLogging;
		public static event Messages.EventHandler OnNPInitialized, OnLog, OnLogWarning, OnLogError;
		static readonly Queue<Action> pending_ = new Queue<Action>();

		internal static void Post(Action action) { pending_.Enqueue(action); }

		public static void Initialize(int create_flags)
		{
			Post(() => {
				OnNPInitialized?.Invoke(new Messages.PluginMessage("NP toolkit initialized, flags " + create_flags));
				Trophies.RegisterPack();
			});
		}

		// Delivers what was pending when the frame began; what the handlers post waits for the next Update.
		public static void Update()
		{
			for (int n = pending_.Count; n > 0; --n) pending_.Dequeue()();
		}

		internal static void Log(string text, int level)
		{
			if (!enableInternalLogging) return;
			var msg = new Messages.PluginMessage(text);
			(level == 0 ? OnLog : level == 1 ? OnLogWarning : OnLogError)?.Invoke(msg);
		}
	}

	public static class Trophies
	{
		public class TrophyDetails
		{
			public string name;
		}

		public static event Messages.EventHandler OnGotTrophyInfo, OnPackageRegistered, OnRegisterPackageFailed;
		public static readonly List<int> Awarded = new List<int>();
		static TrophyDetails[] pack_, cached_;

		internal static void RegisterPack()
		{
			string path = Path.Combine(UnityEngine.Host.ResourcesFolder, "Trophies.txt");
			if (!File.Exists(path)) {
				Main.Log("trophy pack not found: " + path, 2);
				OnRegisterPackageFailed?.Invoke(new Messages.PluginMessage("trophy pack not found"));
				return;
			}
			pack_ = File.ReadAllLines(path).Select(name => new TrophyDetails { name = name.Trim() }).ToArray();
			OnPackageRegistered?.Invoke(new Messages.PluginMessage("trophy pack registered"));
		}

		public static void RequestTrophyInfo()
		{
			Main.Post(() => {
				cached_ = pack_;
				OnGotTrophyInfo?.Invoke(new Messages.PluginMessage("got trophy info"));
			});
		}

		public static TrophyDetails[] GetCachedTrophyDetails() { return cached_; }

		public static void AwardTrophy(int id)
		{
			if (Awarded.Contains(id)) Main.Log("trophy " + id + " already awarded", 1);
			else { Awarded.Add(id); Main.Log("trophy " + id + " awarded", 0); }
		}
	}
}
