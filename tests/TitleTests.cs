// J02-J04: the title scene, built as the scene holds it (the page switcher loads its pages from Resources/Title).
using System.IO;
using System.Linq;
using Haunted;
using Scene.Title;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TitleTests
{
	static TitleTests() { Host.RegisterScene("title", Build); }

	// The title scene: the input controller and the page switcher with its containers.
	public static void Build()
	{
		new GameObject("Input").AddComponent<DeviceInputController>();
		var root = new GameObject("Title");
		// The root stays inactive until the switcher's fields are set, as in a loaded scene.
		root.SetActive(false);
		Transform bgs = new GameObject("Backgrounds").transform, pages = new GameObject("Pages").transform;
		bgs.parent = pages.parent = root.transform;
		PageSwitcher switcher = root.AddComponent<PageSwitcher>();
		// The index is the page number: 0 PressStart, 1 TitleMenu, 2 ChapterSelect.
		Play.Set(switcher, "menu_names", new[] { "Title/PressStart", "Title/TitleMenu", "Title/ChapterSelect" });
		Play.Set(switcher, "backgrounds", new[] { "title_bg_00", "title_bg_01" });
		Play.Set(switcher, "bg_container", bgs);
		Play.Set(switcher, "page_container", pages);
		Play.Set(switcher, "hidding_position", new Vector3(0, -600, 0));
		root.SetActive(true);
	}

	// Loads the title scene on a page as the game does, and waits for its fade-in.
	static PageSwitcher Title(int page)
	{
		Play.Settle();
		PageSwitcher.StartFirstPage(page, page == 0 ? 0 : 1);
		Play.Load("title");
		return Object.FindObjectOfType<PageSwitcher>();
	}

	// On the title menu, moves the cursor down from New game to the entry and presses ○.
	static PageSwitcher Choose(int entry)
	{
		// Resets the cursor, so entry counts Ddown presses from New game.
		TitleScreenControl.selected_menu_index = 0;
		PageSwitcher switcher = Title(1);
		for (int i = 0; i < entry; i++) Play.Press("Ddown");
		Assert.Equal(entry, GameObject.Find("TitleMenu").GetComponent<MeshSelection>().SelectedIndex);
		Play.Press("Circle");
		return switcher;
	}

	static void Shown(PageSwitcher switcher, string page, string hidden)
	{
		Assert.True(Play.Until(() => !switcher.IsSwitching));
		Assert.NotNull(GameObject.Find(page));
		Assert.Null(GameObject.Find(hidden));
	}

	[Fact]
	public void J02_PressStart()
	{
		Play.Boot();
		foreach (string button in new[] { "Start", "Circle" })
		{
			PageSwitcher switcher = Title(0);
			Play.Frames(3);
			Play.Press(button);
			Assert.Contains(AudioSystem.Instance().GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "PressStart");
			Shown(switcher, "TitleMenu", "PressStart");
		}

		// Left alone for 30 seconds, the press-start page goes back to the logo.
		Title(0);
		// After 880 frames the title is still shown, and it must move to the logo within 100 more.
		Play.Frames(880);
		Assert.Equal("title", Application.loadedLevelName);
		Assert.True(Play.Until(() => Application.loadedLevelName == "logo", 100));
	}

	[Fact]
	public void J03_TitleMenu()
	{
		Play.Boot();
		Common common = Common.Instance();
		// With no game save, Continue has nothing to load.
		File.Delete(Path.Combine(Host.SaveDataFolder, "SAVEDATA01"));
		Shown(Choose(0), "ChapterSelect", "TitleMenu");

		// Continue without a save stays on the menu, which answers again.
		Choose(1);
		Play.Frames(90);
		Assert.Equal("title", Application.loadedLevelName);
		Play.Press("Ddown");
		Assert.Equal(2, GameObject.Find("TitleMenu").GetComponent<MeshSelection>().SelectedIndex);

		// With a save, Continue loads it and resumes the game on its map, with the party as saved.
		common.ResetGameData();
		common.game_data.chapter_name = "00";
		common.game_data.map_scene_name = "school_entrance";
		common.game_data.AddCharacter("naomi");
		common.game_data.AddCharacter("yoshiki");
		SaveLoadController.Instance().CallSaveForGameData();
		Assert.True(Play.Until(() => !SaveLoadController.Instance().IsBusy()));
		common.ResetGameData();
		Choose(1);
		Assert.True(Play.Until(() => Application.loadedLevelName == "school_entrance"));
		Assert.Equal("00", common.game_data.chapter_name);
		// SearchCharacter gives the party index, and -1 for someone outside the party.
		Assert.Equal(new[] { 0, 1, -1 }, new[] { "naomi", "yoshiki", "ayumi" }.Select(common.game_data.SearchCharacter));

		Choose(2);
		Assert.True(Play.Until(() => Application.loadedLevelName == "OptionMenu"));
		Assert.Equal("title", Scene.OptionMenu.OptionMenu.open_option_by_);
		Choose(3);
		Assert.True(Play.Until(() => Application.loadedLevelName == "Bonus"));
		File.Delete(Path.Combine(Host.SaveDataFolder, "SAVEDATA01"));
	}

	[Fact]
	public void J04_ChapterSelect()
	{
		Play.Boot();
		Common common = Common.Instance();
		Flags chapters = common.system_data.chapter_flags;
		// Only chapters 0 and 1 are unlocked: the cursor opens on 1, item 2 is inactive, and Ddown
		// stays on 1.
		for (int i = 0; i < chapters.count; i++) chapters[i] = i < 2;
		PageSwitcher switcher = Choose(0);
		Shown(switcher, "ChapterSelect", "TitleMenu");
		MeshSelection menu = GameObject.Find("ChapterSelect").GetComponent<MeshSelection>();
		Assert.Equal(1, menu.SelectedIndex);
		Assert.False(menu[2].Active);
		Play.Press("Ddown");
		Assert.Equal(1, menu.SelectedIndex);

		Play.Press("Cross");
		Shown(switcher, "TitleMenu", "ChapterSelect");
		Play.Press("Circle");
		Shown(switcher, "ChapterSelect", "TitleMenu");
		Play.Press("Dup");
		Play.Press("Circle");
		Assert.Equal("CHAPTER 00", GameObject.Find("ChapterTitle/Title").GetComponent<tk2dTextMesh>().text);
		Play.Wait("school_entrance");
		GameData data = common.game_data;
		Assert.Equal("00", data.chapter_name);
		Assert.Equal(0, data.SearchCharacter("ayumi"));
		Assert.True(Play.Until(() => data.flashlight_enable && data.SearchItem("item01") >= 0, 60));
		// Locks chapter 1 again; chapter 0 stays unlocked for later tests.
		chapters[1] = false;
	}
}
