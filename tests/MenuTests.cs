// J15-J19: the in-game menu, the item lists, chapter clear and movies, their scenes built as the game's scenes hold them.
using System;
using System.IO;
using System.Reflection;
using Haunted;
using Scene.MainMenu;
using UI.List;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
	/// <summary>
	/// Sprite collection made by the latest Root call; StatusTemplate and ItemScreen read it, so
	/// Root must run before them in each scene builder.
	/// </summary>
	static tk2dSpriteCollectionData sprites_;

	/// <summary>
	/// Runs once before this class is first used, so every scene name below is registered with Host
	/// before a test opens or waits for it.
	/// </summary>
	static MenuTests()
	{
		Host.RegisterScene("Menu", MenuScene);
		// ItemScreen leaves its root inactive, so this builder activates it only after the input
		// controller exists and every field is wired.
		Host.RegisterScene("ItemList", () => { Input(); ItemScreen<UIItemList>("ItemList").gameObject.SetActive(true); });
		Host.RegisterScene("ChapterClear", () => { Input(); Play.Add<Scene.ChapterClear.ChapterClear>(new GameObject("ChapterClear")); });
		// The MovieController sits on its own camera object under the root and is handed to
		// PlayMovieMain as "ctrl"; unlike the other builders, no input controller is created here.
		Host.RegisterScene("PlayMovie", () => {
			GameObject root = Play.Obj("PlayMovie", null);
			GameObject camera = Play.Obj("MovieCamera", root.transform);
			Play.Add<Camera>(camera);
			Play.Add<PlayMovieMain>(root, "ctrl", Play.Add<MovieController>(camera));
			// Activated last, after the controller is wired into PlayMovieMain.
			root.SetActive(true);
		});
	}

	static GameObject Root(string name)
	{
		GameObject root = Play.Obj(name, null);
		sprites_ = Play.Add<tk2dSpriteCollectionData>(Play.Obj("Sprites", root.transform));
		// Every sprite name the menu scenes ask for must be in this list, including the two menu
		// icons and the four item icons.
		sprites_.spriteNames = new[] { "menu_off", "menu_on", "menu_icon_ayumi", "menu_icon_naomi", "item_icon_01", "item_icon_02", "item_icon_06", "item_icon_10" };
		return root;
	}

	/// <summary>
	/// Created outside the scene root.
	/// </summary>
	static void Input() { new GameObject("Input").AddComponent<DeviceInputController>(); }

	// A vertical list of rows copied from an inactive template (the prefab).
	static UIScrollList List(GameObject go, UIListItemBase template, int rows)
	{
		// One column per line and 40 units between rows.
		UIScrollList list = Play.Add<UIScrollList>(go, "prefabeItem", template, "capacityPerLine", 1, "heightSpacing", 40f);
		// Rows are created under the list's own object; this is why paths such as
		// "CharacterList/viewer_1_0/Name" resolve, with viewer_row_column naming.
		list.container = go.transform;
		FieldInfo view = typeof(UIScrollList).GetField("maxRowColumnInView", BindingFlags.Instance | BindingFlags.NonPublic);
		// The view size is a private field, so it is set by reflection, building its type from the
		// arguments (1, rows): one column and rows visible rows. For example, 3 for the character
		// list and 6 for the item list.
		view.SetValue(list, Activator.CreateInstance(view.FieldType, 1, rows));
		return list;
	}

	static CharacterStatus StatusTemplate()
	{
		// The template has no parent, so it stays outside the scene root while the list copies it
		// into rows.
		Transform t = Play.Obj("CharacterStatus", null).transform;
		return Play.Add<CharacterStatus>(t.gameObject, "selectionLine", Play.Obj("Selection", t).transform, "characterName", Play.Text("Name", t), "icon", Play.Sprite("Icon", t, sprites_),
			"hpGauge", Play.Add<tk2dUIProgressBar>(Play.Obj("HP", t)), "blackGauge", Play.Add<tk2dUIProgressBar>(Play.Obj("Black", t)));
	}

	static void MenuScene()
	{
		Input();
		GameObject root = Root("MainMenu");
		Play.Add<MenuTransition>(root);
		// Four entries, each with its own icon sprite under the root and the menu_on and menu_off
		// sprite names for its two states.
		var items = new MenuParam[4];
		for (int i = 0; i < items.Length; i++)
			items[i] = Play.Set(Play.Set(Play.Set(new MenuParam(), "icon", Play.Sprite("Menu" + i, root.transform, sprites_)), "icon_on", "menu_on"), "icon_off", "menu_off");
		Play.Add<UIMainMenu>(root, "characterStatus", List(Play.Obj("CharacterList", root.transform), StatusTemplate(), 3),
			"selection_menu", Play.Add<SelectionMenu>(Play.Obj("SelectionMenu", root.transform), "menu_params", items),
			"playTime", Play.Text("PlayTime", root.transform), "menuItemMessage", Play.Text("MsgText", root.transform));
		// Activated only after the character list, the selection menu and both texts are wired.
		root.SetActive(true);
	}

	/// <summary>
	/// Generic so that LuaItemList reuses the same layout. The root is returned inactive, and the
	/// caller activates it.
	/// </summary>
	static T ItemScreen<T>(string name) where T : UIItemList
	{
		GameObject root = Root(name);
		Play.Add<MenuTransition>(root);
		// Like the status template, the row template has no parent.
		Transform rows = Play.Obj("Row", null).transform;
		GameObject characters = Play.Obj("CharacterList", root.transform);
		// J16 reads this sprite's colour to see whether ○ is greyed for the chosen character.
		Play.Sprite("CircleButton", characters.transform, sprites_);
		Transform desc = Play.Obj("Description", root.transform).transform;
		return Play.Add<T>(root, "itemList", List(Play.Obj("ItemList", root.transform), Play.Add<UIListItem>(rows.gameObject, "selectionLine", Play.Obj("Selection", rows).transform, "text", Play.Text("Name", rows)), 6),
			"characterStatusList", List(characters, StatusTemplate(), 3),
			"itemDescription", Play.Add<UIItemDescription>(desc.gameObject, "image", Play.Sprite("Image", desc, sprites_), "nameText", Play.Text("Name", desc),
				"descriptionText", Play.Text("Desc", desc), "circleButton", Play.Sprite("CircleButton", desc, sprites_)));
	}

	/// <summary>
	/// Transform.Find returns null for a missing path, so a wrong path fails with an exception
	/// rather than an assertion.
	/// </summary>
	static string TextOf(Component root, string path) { return root.transform.Find(path).GetComponent<tk2dTextMesh>().text; }

	// The party (characters at full health) and the items, in this order.
	static GameData Data(string[] party, params string[] items)
	{
		// The shared game data is emptied and refilled, so each test starts from only the party
		// and items it names.
		GameData data = Common.Instance().game_data;
		while (data.character_count > 0) data.RemoveCharacter(data.characters[0].id);
		while (data.item_count > 0) data.RemoveItem(data.items[0]);
		foreach (string id in party) data.AddCharacter(id);
		foreach (string id in items) data.AddItem(id);
		// The first party member is made current, in the order given in party.
		data.current_character_index = 0;
		data.chapter_name = "00";
		data.map_scene_name = "school_entrance";
		// A full battery is why J16 expects the battery item to be greyed.
		data.flashlight_battery = data.max_flashlight_battery;
		HauntedLua.Instance().lua.CallLuaFunction("BindDataInstance");	// as StartChapter does after other tests' ResetGameData
		return data;
	}

	[Fact]
	public void J15_InGameMenu()
	{
		Play.Boot();
		Common common = Common.Instance();
		GameData data = Data(new[] { "ayumi", "naomi" });
		// The save happens before map_scene_name changes further down, so loading brings back
		// school_entrance.
		SaveLoadController.Instance().CallSaveForGameData();
		Play.Open("Menu");
		UIMainMenu menu = Object.FindObjectOfType<UIMainMenu>();
		// Reading texts or pressing buttons is held off until the menu has finished its
		// transition.
		Assert.True(Play.Until(() => !menu.IsInterrupting));
		int time = common.system_data.play_time;
		// Hours take three digits. For example, 3725 seconds gives 3725/3600 = 1, 3725%3600/60 = 2
		// and 3725%60 = 5, so "PLAY TIME 001:02:05".
		Assert.Equal(string.Format("PLAY TIME {0:000}:{1:00}:{2:00}", time / 3600, time % 3600 / 60, time % 60), TextOf(menu, "PlayTime"));
		// Row 1 holds the second party member, naomi.
		Assert.Equal("直美", TextOf(menu, "CharacterList/viewer_1_0/Name"));
		// With two characters in a three-row view, the third row is hidden.
		Assert.False(menu.transform.Find("CharacterList/viewer_2_0").gameObject.activeSelf);
		Assert.Equal("持っているアイテムを確認します。", TextOf(menu, "MsgText"));

		Play.Press("Circle");	// items, and × back from the item list
		Play.Wait("ItemList");
		Play.Frames(40);
		Play.Press("Cross");
		Play.Wait("Menu");

		// Returning loads a new Menu scene, so the old reference is stale and is looked up again.
		menu = Object.FindObjectOfType<UIMainMenu>();
		Assert.True(Play.Until(() => !menu.IsInterrupting));
		Play.Press("Ddown");
		Assert.Equal("音量などの設定を変更します。", TextOf(menu, "MsgText"));
		Play.Press("Circle");
		Play.Wait("OptionMenu");
		Assert.Equal("Menu", Scene.OptionMenu.OptionMenu.open_option_by_);

		Play.Open("Menu");	// continue: the saved game (the map school_entrance) is loaded and resumed on its map
		menu = Object.FindObjectOfType<UIMainMenu>();
		Assert.True(Play.Until(() => !menu.IsInterrupting));
		Play.Press("Ddown");
		// The map is changed after the save, so reaching school_entrance rather than infirmary
		// shows that the saved data was loaded.
		data.map_scene_name = "infirmary";
		Play.Press("Circle");
		Play.Wait("school_entrance");

		Play.Open("Menu");	// return to title: the choice window, yes, then chapter clear
		menu = Object.FindObjectOfType<UIMainMenu>();
		Assert.True(Play.Until(() => !menu.IsInterrupting));
		for (int i = 0; i < 3; i++) Play.Press("Ddown");
		Play.Press("Circle");
		UIChoiceWindows window = Object.FindObjectOfType<UIChoiceWindows>();
		// ○ is pressed only once the choice window is ready for input.
		Assert.True(Play.Until(() => window.IsStandBy));
		Assert.Equal("タイトル画面へ戻りますか？\nセーブしていない進行は失われます。", TextOf(menu, "MsgText"));
		Play.Press("Circle");
		Play.Wait("ChapterClear");

		Play.Open("Menu");	// × back to the map
		menu = Object.FindObjectOfType<UIMainMenu>();
		Assert.True(Play.Until(() => !menu.IsInterrupting));
		Play.Press("Cross");
		Play.Wait("school_entrance");

		Transform bar = Play.Obj("ScrollBar", null).transform, fore = Play.Obj("Foreground", bar).transform;	// a horizontal bar showing 2 of 4 columns is half as long
		// Direction is a private nested enum, so value 1 is made by reflection. ResizeScrollBar(4,
		// 2) shows 2 of 4 columns.
		Play.Add<UIScrollBar>(bar.gameObject, "direction", Enum.ToObject(typeof(UIScrollBar).GetNestedType("Direction", BindingFlags.NonPublic), 1), "foreground", fore, "maxBarSize", 10f).ResizeScrollBar(4, 2);
		// The asserted x scale is the fraction 2/4 = 0.5, not a share of maxBarSize 10; y and z
		// keep 1.
		Assert.Equal(new Vector3(0.5f, 1f, 1f), fore.localScale);
	}

	[Fact]
	public void J16_ItemList()
	{
		Play.Boot();
		GameData data = Data(new[] { "ayumi" }, "item01", "item02", "item06", "item10");
		Character ayumi = data.characters[0];
		// HP 40 leaves room for the kit's +50, giving the 90 checked below.
		ayumi.hp = 40;
		// A static flag set before opening; the final × relies on it to return to Menu.
		UIItemList.isFromMainMenu = true;
		Play.Open("ItemList");
		UIItemList screen = Object.FindObjectOfType<UIItemList>();
		Transform desc = screen.transform.Find("Description"), circle = desc.Find("CircleButton");
		Play.Frames(40);
		// The first item is described, and the second row shows the next item.
		Assert.Equal("救急箱", TextOf(desc, "Name"));
		Assert.Equal("お札", TextOf(screen, "ItemList/viewer_1_0/Name"));
		Assert.True(circle.gameObject.activeSelf);

		Play.Press("Circle");	// the first aid kit on ayumi: +50 HP, and it is gone
		Play.Frames(20);
		// The first ○ picks the item and the second uses it on the focused character.
		Play.Press("Circle");
		Assert.Equal(90, ayumi.hp);
		// SearchItem gives -1 once the item is gone.
		Assert.Equal(-1, data.SearchItem("item01"));
		Play.Press("Cross");
		Play.Frames(20);
		// With the kit removed, the list shifts up and the charm is now the first item.
		Assert.Equal("お札", TextOf(desc, "Name"));

		Play.Press("Circle");	// the charm: ayumi has no black to lower, so ○ is greyed and does nothing
		Play.Frames(20);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), screen.transform.Find("CharacterList/CircleButton").GetComponent<tk2dSprite>().color);
		Play.Press("Circle");
		// The charm is still at index 0, so the greyed ○ did not use it.
		Assert.Equal(0, data.SearchItem("item02"));
		Play.Press("Cross");
		Play.Frames(20);
		Play.Press("Ddown");	// the battery: the flashlight is full, so greyed
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), circle.GetComponent<tk2dSprite>().color);
		Play.Press("Ddown");	// the key is only used in events
		Assert.Equal("保健室の鍵", TextOf(desc, "Name"));
		// For an item only used in events, the description's ○ is hidden.
		Assert.False(circle.gameObject.activeSelf);
		Play.Press("Cross");
		Play.Wait("Menu");

		Data(new[] { "ayumi" }, "item02", "item02", "item02", "item02", "item02", "item10", "item06", "item01").characters[0].hp = 40;	// the last of 8 items used
		UIItemList.isFromMainMenu = true;
		Play.Open("ItemList");
		screen = Object.FindObjectOfType<UIItemList>();
		UIScrollList list = screen.transform.Find("ItemList").GetComponent<UIScrollList>();
		Play.Frames(40);
		// Every row is marked so that the used item's mark can be checked as removed.
		list.MarkAllItems(true);
		// Seven presses move from row 0 to row 7, the eighth item, which is the first aid kit.
		for (int i = 0; i < 7; i++) Play.Press("Ddown");
		Play.Press("Circle");
		Play.Frames(20);
		Play.Press("Circle");
		// Seven items remain with six visible, so the last one, the battery, sits in view slot 5.
		Assert.Equal("乾電池", TextOf(screen, "ItemList/viewer_5_0/Name"));	// the new last row is in view
		// Marks are kept per "id|name" entry.
		Assert.DoesNotContain("item01|救急箱", list.GetMarkedItems());
		list.MarkAllItems(false);
		Assert.Equal(0, list.MarkCount);
	}

	[Fact]
	public void J17_EventItemPicker()
	{
		Play.Boot();
		GameData data = Data(new[] { "ayumi" }, "item01", "item10");
		Play.Open("Void");
		// The picker is built into the current scene instead of being opened as a scene.
		LuaItemList picker = ItemScreen<LuaItemList>("LuaItemList");
		GameObject caller = Root("LuaItemListCaller");
		Play.Add<LuaItemListCaller>(caller, "nowLoading", Play.Obj("NowLoading", caller.transform), "itemList", picker);
		caller.SetActive(true);
		picker.gameObject.SetActive(true);
		// One frame lets the new components start before the script runs.
		Play.Frames(1);

		// The infirmary door script shows the picker, which the next line waits for.
		HauntedLua.Instance().lua.CallLuaFunction("LoadAdventureScript", "Chapter_00/infirmary_door");
		Assert.True(Play.Until(() => picker.gameObject.activeSelf));
		Play.Frames(40);
		Assert.False(picker.transform.Find("Description/CircleButton").gameObject.activeSelf);	// the first aid kit is not an event item
		// Down moves to the key, and ○ hands it to the script, which removes it.
		Play.Press("Ddown");
		Play.Press("Circle");
		Assert.True(Play.Until(() => !Adventure.AdventureSystem.Instance().is_running));
		Assert.False(picker.gameObject.activeSelf);
		Assert.Equal(-1, data.SearchItem("item10"));
	}

	[Fact]
	public void J18_ChapterClear()
	{
		Play.Boot();
		string save = Path.Combine(Host.SaveDataFolder, "SAVEDATA00");	// the system data's slot
		foreach (string button in new[] { "Circle", "Cross" })
		{
			// Deleting first makes the check at the end of this pass depend only on this button.
			File.Delete(save);
			Play.Open("ChapterClear");
			UIChoiceWindows window = Object.FindObjectOfType<UIChoiceWindows>();
			Assert.True(Play.Until(() => window.IsStandBy));
			Play.Press(button);
			Play.Wait("title");
			// ○ saves the system data to the file, and × does not.
			Assert.Equal(button == "Circle", File.Exists(save));
		}
	}

	[Fact]
	public void J19_Movie()
	{
		Play.Boot();
		PlayMovieMain.Setup("OP_MOVIE", "title", true, true);
		Play.Open("PlayMovie");
		MovieController movie = Object.FindObjectOfType<MovieController>();
		Assert.True(Play.Until(() => movie.IsPlaying));
		// The name given to Setup gains ".mp4".
		Assert.Equal("OP_MOVIE.mp4", movie.MovieName);
		Play.Press("Select");	// pause: the movie stands still
		// The position is taken just after pausing; ten frames later it must be unchanged.
		ulong time = movie.GetCurrentTime();
		Play.Frames(10);
		Assert.True(movie.IsPausing);
		Assert.Equal(time, movie.GetCurrentTime());
		Play.Press("Select");
		Play.Frames(10);
		Assert.True(movie.GetCurrentTime() > time);
		Play.Press("Start");	// skip
		// Checked at once, without waiting: skipping finishes the movie immediately.
		Assert.True(movie.IsFinish);
		Play.Wait("title");

		Data(new[] { "ayumi" });	// a movie from the map plays to its end, then the saved map loads
		PlayMovieMain.SetupToMapForLua("OP_MOVIE", false, false);
		Play.Open("PlayMovie");
		// Data set the map to school_entrance, so this is where the movie leads.
		Play.Wait("school_entrance");
	}
}
