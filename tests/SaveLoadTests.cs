// J25: SystemData and GameData through SaveLoadController, SavedGames and ObjectConvert into the save folder.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs one save-and-load round trip through the save controller, which works across frames: after
/// each save or load call, frames run until IsBusy clears, and only then is the result read. It
/// empties the save folder so that a first load must fail, fills the shared game data and one
/// ending flag, saves both, and resets them. A GameLoadMain component then reads the game data
/// back, and a system-data load restores the flag.
/// </summary>
public class SaveLoadTests
{
	[Fact]
	public void J25_SaveAndLoad()
	{
		Play.Boot();
		// With every file gone, the first load finds no save and must report failure.
		foreach (string file in Directory.GetFiles(Host.SaveDataFolder)) File.Delete(file);
		SaveLoadController controller = SaveLoadController.Instance();
		Common common = Common.Instance();

		// A missing save reports failure.
		controller.CallLoadForGameData();
		Assert.True(Play.Until(() => !controller.IsBusy()));
		Assert.False(controller.IsSuccessLastDataLoad());

		common.ResetGameData();
		Haunted.GameData game = common.game_data;
		game.chapter_name = "01";
		game.map_scene_name = "Map_01";
		game.player_position = new Vector3(1, 2, 3);
		game.AddCharacter("naomi");
		game.characters[0].hp = 42;
		game.AddItem("key");
		game.adventure_flags[7] = true;
		game.AddMessageLog("naomi", "hello", "V_AYUMI_0001");
		common.system_data.ending_flags[3] = true;
		controller.CallSaveForGameData();
		controller.CallSaveForSystemData();
		Assert.True(Play.Until(() => !controller.IsBusy()));
		Assert.True(controller.IsSuccessLastDataSave());

		// GameLoadMain (the continue scene) loads the game data back.
		common.ResetGameData();
		// Clearing the flag means only the later system-data load can make the check at the end
		// pass.
		common.system_data.ending_flags[3] = false;
		GameObject loader = new GameObject("GameLoad");
		loader.AddComponent<GameLoadMain>();
		// No load call is made here, so the test waits for GameLoadMain's own load to succeed.
		Assert.True(Play.Until(() => controller.IsSuccessLastDataLoad()));
		game = common.game_data;
		// The test never sets max_hp, so the expected 110 comes from the loaded character.
		Assert.Equal(new object[] { "01", "Map_01", new Vector3(1, 2, 3), "naomi", 110, 42, "key", true, "hello" },
			new object[] { game.chapter_name, game.map_scene_name, game.player_position, game.characters[0].id, game.characters[0].max_hp,
				game.characters[0].hp, game.items[0], game.adventure_flags[7], game.message_log_messages[0] });

		controller.CallLoadForSystemData();
		Assert.True(Play.Until(() => !controller.IsBusy()));
		Assert.True(controller.IsSuccessLastDataLoad() && common.system_data.ending_flags[3]);
		Object.Destroy(loader);
		common.ResetGameData();
		common.system_data.ending_flags[3] = false;
	}
}
