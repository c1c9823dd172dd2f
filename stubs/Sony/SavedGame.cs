// Stand-in for Sony's PS Vita saved-game plug-in (Sony.Vita.SavedGame): slots are files SAVEDATAnn (and their
// slot params in SAVEDATAnn.param) in UnityEngine.Host.SaveDataFolder; a save or load completes in the next
// Main.Update, which raises its event. Auto-save slots are below SetSlotCount's count; the list dialog has no user
// here, so list saves, loads and deletes use kListSlot.
using System;
using System.IO;
using Sony.Vita.SavedGame.Messages;

namespace Sony.Vita.SavedGame.Messages
{
	public class PluginMessage
	{
		public string Text;
		public PluginMessage(string text) { Text = text; }
	}

	public delegate void EventHandler(PluginMessage msg);
}

namespace Sony.Vita.SavedGame
{
	public enum ErrorCode { kErrorCodeNone, kErrorCodeBusy, kErrorCodeBadSlot, kErrorCodeNoData }

	public static class Main
	{
		public static event Messages.EventHandler OnLog, OnLogWarning, OnLogError;

		public static void Initialise() { OnLog?.Invoke(new PluginMessage("SavedGame initialised, folder " + UnityEngine.Host.SaveDataFolder)); }

		public static void Update() { SaveLoad.Complete(); }
	}

	public static class SaveLoad
	{
		public struct SavedGameSlotParams
		{
			public string title, subTitle, detail, iconPath;
		}

		[Flags] public enum ControlFlags { None = 0 }

		public const int kListSlot = 1;
		public static event Messages.EventHandler OnGameSaved, OnGameLoaded, OnCanceled, OnSaveError, OnLoadError, OnLoadNoData;
		static Action pending_;
		static byte[] loaded_;
		static int slot_count_ = 1;
		static string empty_slot_icon_path_;

		public static bool IsBusy { get { return pending_ != null; } }

		public static void SetSlotCount(int count) { slot_count_ = count; }
		public static void SetEmptySlotIconPath(string path) { empty_slot_icon_path_ = path; }

		public static ErrorCode SaveGame(byte[] data, SavedGameSlotParams slot_params, ControlFlags flags) { return Save(0, data, slot_params); }
		public static ErrorCode SaveGameList(byte[] data, SavedGameSlotParams slot_params, ControlFlags flags) { return Save(kListSlot, data, slot_params); }
		public static ErrorCode AutoSaveGame(byte[] data, int slot, SavedGameSlotParams slot_params, ControlFlags flags) { return InRange(slot) ? Save(slot, data, slot_params) : ErrorCode.kErrorCodeBadSlot; }
		public static ErrorCode LoadGame() { return Load(0); }
		public static ErrorCode LoadGameList() { return Load(kListSlot); }
		public static ErrorCode AutoLoadGame(int slot) { return InRange(slot) ? Load(slot) : ErrorCode.kErrorCodeBadSlot; }

		public static ErrorCode DeleteGameList()
		{
			if (IsBusy) return ErrorCode.kErrorCodeBusy;
			if (!File.Exists(SlotPath(kListSlot))) return ErrorCode.kErrorCodeNoData;
			File.Delete(SlotPath(kListSlot));
			File.Delete(SlotPath(kListSlot) + ".param");
			return ErrorCode.kErrorCodeNone;
		}

		public static byte[] GetLoadedGame() { return loaded_; }

		static bool InRange(int slot) { return slot >= 0 && slot < slot_count_; }
		static string SlotPath(int slot) { return Path.Combine(UnityEngine.Host.SaveDataFolder, "SAVEDATA" + slot.ToString("00")); }

		static ErrorCode Start(Action operation)
		{
			if (IsBusy) return ErrorCode.kErrorCodeBusy;
			pending_ = operation;
			return ErrorCode.kErrorCodeNone;
		}

		static ErrorCode Save(int slot, byte[] data, SavedGameSlotParams p)
		{
			byte[] copy = (byte[])data.Clone();
			return Start(() => {
				try {
					File.WriteAllBytes(SlotPath(slot), copy);
					File.WriteAllLines(SlotPath(slot) + ".param", new[] { p.title, p.subTitle, p.detail, p.iconPath });
				} catch (IOException e) {
					OnSaveError?.Invoke(new PluginMessage(e.Message));
					return;
				}
				OnGameSaved?.Invoke(new PluginMessage("saved slot " + slot));
			});
		}

		static ErrorCode Load(int slot)
		{
			return Start(() => {
				loaded_ = null;
				if (!File.Exists(SlotPath(slot))) { OnLoadNoData?.Invoke(new PluginMessage("no data in slot " + slot)); return; }
				try { loaded_ = File.ReadAllBytes(SlotPath(slot)); }
				catch (IOException e) { OnLoadError?.Invoke(new PluginMessage(e.Message)); return; }
				OnGameLoaded?.Invoke(new PluginMessage("loaded slot " + slot));
			});
		}

		internal static void Complete()
		{
			Action operation = pending_;
			pending_ = null;
			operation?.Invoke();
		}
	}
}
