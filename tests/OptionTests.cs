// J05-J08: the option menu, volume settings, name tag list and ending list, their scenes built as the scenes hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Haunted;
using Scene.OptionMenu;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class OptionTests
{
	/// <summary>
	/// Set by the latest Root call and read by every scene builder and Dialog that makes sprites.
	/// </summary>
	static tk2dSpriteCollectionData sprites_;
	/// <summary>
	/// The order BGM, System, SE, Voice is shared by the menu entries, the controller and bar field
	/// arrays in VolumeScene, and the volumes array in J06.
	/// </summary>
	static readonly string[] volumes_ = { "BGM", "System", "SE", "Voice" };

	/// <summary>
	/// Runs before this class is first used, registering each option screen's builder with Host
	/// under the name the tests open.
	/// </summary>
	static OptionTests()
	{
		Host.RegisterScene("OptionMenu", OptionScene);
		Host.RegisterScene("VolumeSetting", VolumeScene);
		Host.RegisterScene("NameTagList", NameTagScene);
		Host.RegisterScene("EndingList", EndingScene);
	}

	// The scene's root with the screen slider, the input controller and the sprites.
	static GameObject Root(string name, out ScreenMenuSlider slider)
	{
		// These scenes use the Vita input controller, unlike the menu tests.
		new GameObject("Input").AddComponent<VitaDeviceInputController>();
		GameObject root = Play.Obj(name, null);
		sprites_ = Play.Add<tk2dSpriteCollectionData>(Play.Obj("Sprites", root.transform));
		// Nine fixed names, then endinglist_chapter_00 to _10, volume_0 to volume_9 and
		// nametag_icon_01 to _03, 33 in all.
		sprites_.spriteNames = new[] { "option_off", "option_on", "common_button", "common_button_on", "nametaglist_icon_filter", "nametaglist_icon_filter_on",
			"endinglist_star_01", "endinglist_star_02", "endinglist_star_03" }.Concat(Enumerable.Range(0, 11).Select(i => "endinglist_chapter_" + i.ToString("00")))
			.Concat(Enumerable.Range(0, 10).Select(i => "volume_" + i)).Concat(Enumerable.Range(1, 3).Select(i => "nametag_icon_0" + i)).ToArray();
		// The slider goes on the root; Slid finds it to tell when a screen has finished sliding
		// in.
		slider = Play.Add<ScreenMenuSlider>(root);
		return root;
	}

	static MoveSelectionMenuItem Menu(GameObject go, Transform parent, string[] items, ScreenMenuSlider slider, Option screen)
	{
		// One entry per name, each a sprite under parent named option_off. The message label is a
		// "Message" text under go's root object, which is why the tests read "parent/Message" or
		// "Parent/Message".
		return Play.Add<MoveSelectionMenuItem>(go, "menu_item_", items.Select(n => new MoveSelectionMenuItem.MenuInput { menu_item_ = Play.Sprite(n, parent, sprites_, "option_off") }).ToList(),
			"message_label_", Play.Text("Message", go.transform.root), "screen_menu_slider_", slider, "CurrenScreenEn", screen);
	}

	static void OptionScene()
	{
		ScreenMenuSlider slider;
		// The lower-case root name is what the "parent/Message" path in J05 depends on.
		GameObject root = Root("parent", out slider);
		Play.Obj("Title", root.transform);
		// Three entries, whose indexes J05 maps to the VolumeSetting, NameTagList and EndingList
		// screens.
		Menu(root, Play.Obj("Menu", root.transform).transform, new[] { "btnVolume", "btnNameTagList", "btnEndingList" }, slider, Option.OptionsMenu);
		Play.Add<OptionMenu>(root, "screen_menu_slider_", slider);
		root.SetActive(true);
	}

	// A dialog prefab: ○ and × sprites (with their labels), and guide buttons that run the dialog's action for them.
	static GameObject Dialog<T>(Transform prefabs) where T : Component
	{
		GameObject d = Play.Obj(typeof(T).Name, prefabs);
		// Both buttons start with the common_button sprite.
		tk2dSprite circle = Play.Sprite("Circle", d.transform, sprites_, "common_button"), cross = Play.Sprite("Cross", d.transform, sprites_, "common_button");
		T dialog = Play.Add<T>(d, "btn_circle_", circle, "btn_cross_", cross);
		tk2dTextMesh yes = Play.Text("Label", circle.transform), no = Play.Text("Label", cross.transform);
		// Only the reset dialog is given the yes and no labels.
		if (dialog is VolumeResetDialog) Play.Set(Play.Set(dialog, "yes_label_", yes), "no_label_", no);
		// Both nested types are private, so they are looked up by reflection.
		Type group = typeof(GuideButton).GetNestedType("ButtonGroup", BindingFlags.NonPublic), button = typeof(GuideButton).GetNestedType("ButtonProperty", BindingFlags.NonPublic);
		// Arrays are made with the runtime element type because a field typed as an array of these
		// types cannot take an object[].
		Array groups = Array.CreateInstance(group, 1), buttons = Array.CreateInstance(button, 2);
		// The circle sprite is bound to the Vita circle button and the cross sprite to the cross
		// button.
		buttons.SetValue(Play.New(button, "button", circle, "vitaButtonFlag", VitaButtonInput.ButtonFlag.kCircle, "allowAutoSetSpriteName", true), 0);
		buttons.SetValue(Play.New(button, "button", cross, "vitaButtonFlag", VitaButtonInput.ButtonFlag.kCross, "allowAutoSetSpriteName", true), 1);
		groups.SetValue(Play.New(group, "isRunning", true, "buttonProperty", buttons), 0);
		Play.Add<GuideButton>(d, "buttonGroup", groups, "isUseSystemAction", true);
		return d;
	}

	static void VolumeScene()
	{
		ScreenMenuSlider slider;
		GameObject root = Root("Parent", out slider);
		// The prefabs parent has no parent of its own, so the dialog prefabs stay outside the
		// scene root.
		Transform group = Play.Obj("VolumeSettingMenuGroup", root.transform).transform, prefabs = Play.Obj("Prefabs", null).transform;
		GameObject menu = Play.Obj("VolumeSettingMenu", root.transform);
		Play.Obj("Title", menu.transform);
		Play.Obj("StartButton", menu.transform);
		// This creates one child per name in volumes_ under group, which the loop below finds by
		// name.
		Menu(menu, group, volumes_, slider, Option.VolumeSettingMenu);
		Play.Add<GuideButton>(menu);
		var fields = new List<object> { "screen_menu_slider_", slider, "volume_confirm_dialog_prefab_", Dialog<VolumeSettingConfirmDialog>(prefabs),
			"volume_reset_dialog_prefab_", Dialog<VolumeResetDialog>(prefabs) };
		// These two arrays follow the order of volumes_, so index i wires the same volume's
		// controller and bar.
		string[] controllers = { "BGM_volume_", "system_volume_", "SE_volume_", "Voice_volume_" }, bars = { "BGM_bar_", "system_bar_", "SE_bar_", "voice_bar_" };
		for (int i = 0; i < 4; i++)
		{
			Transform t = group.Find(volumes_[i]);
			// Three digit sprites, each starting as volume_0, show the percentage; the row itself
			// carries the progress bar.
			fields.AddRange(new object[] { controllers[i], new VolumeSettingMenu.SoundController { Volume_percen_1 = Play.Sprite("Digit1", t, sprites_, "volume_0"),
				Volume_percen_2 = Play.Sprite("Digit2", t, sprites_, "volume_0"), Volume_percen_3 = Play.Sprite("Digit3", t, sprites_, "volume_0") }, bars[i], Play.Add<tk2dUIProgressBar>(t.gameObject) });
		}
		// The list alternates field names and values, passed in one call.
		Play.Add<VolumeSettingMenu>(menu, fields.ToArray());
		root.SetActive(true);
	}

	static void NameTagScene()
	{
		ScreenMenuSlider slider;
		GameObject root = Root("Parent", out slider);
		GameObject menu = Play.Obj("NameTagListMenu", root.transform);
		Play.Obj("Title", menu.transform);
		Play.Obj("ControlInstruction", menu.transform);
		Transform filter = Play.Obj("FrameFilter", root.transform).transform, info = Play.Obj("StudentInfo", root.transform).transform;
		// The school filter starts with an empty list of school names.
		var data = new NameTagListMenu.NameTagListClass { school_obj_ = Play.Obj("School", filter), school_name_filter_List_ = new List<string>() };
		// Each of the four backgrounds is a MeshRenderer object, and its transform is stored in
		// the field of the same name.
		foreach (string f in new[] { "chapter_bg_off_", "chapter_bg_on_", "school_bg_off_", "school_bg_on_" }) Play.Set(data, f, Play.Add<MeshRenderer>(Play.Obj(f, filter)).transform);
		Play.Set(data, "chapter_label_", Play.Text("Chapter", filter));
		Play.Obj("Frame", data.school_obj_.transform);
		Play.Obj("Icon", data.school_obj_.transform);
		// J07 reads this text as "School/Name".
		Play.Text("Name", data.school_obj_.transform);

		// The row template lives under a parentless Prefabs object, outside the scene root.
		Transform list = Play.Obj("NameTagList", root.transform).transform, item = Play.Obj("Item", Play.Obj("Prefabs", null).transform).transform;
		Play.Add<MyListItem>(item.gameObject, "item_text_", Play.Text("Text", item), "forcus_sprite_batch_", Play.Add<tk2dStaticSpriteBatcher>(Play.Obj("Focus", item)), "height_", 40f);
		GameObject grid = Play.Obj("Grid", list);
		// The list gets its grid, the root that rows go under, a scroll bar and the row template.
		MyList names = Play.Add<MyList>(list.gameObject, "grid_", Play.Add<MyGridItem>(grid, "grid_pos", grid.transform), "root_", grid.transform,
			"scroll_bar", Play.Obj("ScrollBar", list).transform, "item_prefab_", item.gameObject);

		var fields = new List<object> { "name_tag_data_", data, "screen_menu_slider_", slider, "name_tag_list_", names,
			"player_time_label_", Play.Text("Label", Play.Obj("PlayTime", root.transform).transform), "photo_", Play.Sprite("Photo", info, sprites_, "nametag_icon_01") };
		foreach (string f in new[] { "L_button_", "R_button_", "LR_button_" }) fields.AddRange(new object[] { f, Play.Sprite(f, filter, sprites_, "nametaglist_icon_filter") });
		// Each info text is named after its field, so paths like "StudentInfo/student_age_" reach
		// it.
		foreach (string f in new[] { "student_name_", "student_gender_", "student_group_", "student_affiliation_", "student_age_", "cause_of_death_label_",
			"cause_of_death_", "name_tag_recoverate_", "name_tag_percent_rate_" }) fields.AddRange(new object[] { f, Play.Text(f, info) });
		Play.Add<GuideButton>(menu);
		Play.Add<NameTagListMenu>(menu, fields.ToArray());
		root.SetActive(true);
	}

	static void EndingScene()
	{
		ScreenMenuSlider slider;
		GameObject root = Root("EndingList", out slider);
		GameObject screen = Play.Obj("EndingListScreen", root.transform);
		Play.Obj("Title", screen.transform);
		Transform content = Play.Obj("Content", screen.transform).transform, prefabs = Play.Obj("Prefabs", null).transform;
		// A star template; each ending row is given it and the Stars object to put stars under.
		GameObject star = Play.Sprite("Star", prefabs, sprites_, "endinglist_star_01").gameObject;
		Func<string, GameObject> row = name => {
			GameObject r = Play.Obj(name, prefabs);
			Play.Add<EndingItem>(r, "chapter_label_", Play.Sprite("Label", r.transform, sprites_, "endinglist_chapter_00"), "star_", Play.Obj("Stars", r.transform).transform, "start_prefab_", star, "height_", 40f);
			return r;
		};
		Func<string, EndingList> list = name => {
			GameObject l = Play.Obj(name, content);
			return Play.Add<EndingList>(l, "grid_", Play.Add<EndingListGrid>(l, "grid_pos", l.transform));
		};
		// Chapters is created before ExChapters under Content.
		Play.Add<EndingListScreen>(screen, "end_chapter_list_", list("Chapters"), "end_ex_chapter_list_", list("ExChapters"),
			"chapter_prefab_", row("Chapter"), "exchapter_prefab_", row("ExChapter"), "screen_menu_slider_", slider);
		root.SetActive(true);
	}

	// Entering a scene waits also until its screen has slid in.
	static bool Slid() { return !Object.FindObjectOfType<ScreenMenuSlider>().IsTransiting; }

	static string Lua(string table, object key)
	{
		// An int key reads by index and any other key is cast to string, so a key of another type
		// throws; the table is disposed after reading.
		using (ForUniLua.Table t = HauntedLua.Instance().GetTable(table)) return key is int ? t.GetString((int)key) : t.GetString((string)key);
	}

	/// <summary>
	/// GameObject.Find only finds active objects, and a missing one throws here.
	/// </summary>
	static string TextOf(string path) { return GameObject.Find(path).GetComponent<tk2dTextMesh>().text; }

	[Fact]
	public void J05_OptionMenu()
	{
		Play.Boot();
		// Set so that × from the option menu goes back to title, as the end of the test expects.
		OptionMenu.open_option_by_ = "title";
		string[] screens = { "VolumeSetting", "NameTagList", "EndingList" };
		for (int entry = 0; entry < 3; entry++)
		{
			// Open also waits until the screen has slid in before the message is read.
			Play.Open("OptionMenu", Slid);
			Assert.Equal(Lua("Database.StringTable.option", 1), TextOf("parent/Message"));
			for (int i = 0; i < entry; i++) Play.Press("Ddown");
			// The Lua string table counts from 1, so entry e shows string e + 1.
			Assert.Equal(Lua("Database.StringTable.option", entry + 1), TextOf("parent/Message"));
			Play.Press("Circle");
			Play.Wait(screens[entry], Slid);
		}
		Play.Open("OptionMenu", Slid);
		// Up from the first entry shows the third entry's text, so the cursor wraps.
		Play.Press("Dup");
		Assert.Equal(Lua("Database.StringTable.option", 3), TextOf("parent/Message"));
		Play.Press("Cross");
		Assert.True(Play.Until(() => Application.loadedLevelName == "title"));
	}

	[Fact]
	public void J06_VolumeSetting()
	{
		Play.Boot();
		AudioSystem audio = AudioSystem.Instance();
		Func<int[]> volumes = () => new[] { audio.bgm_volume, audio.system_volume, audio.se_volume, audio.voice_volume };
		// All four volumes are set away from the defaults, so the reset shows as a change.
		audio.bgm_volume = audio.system_volume = audio.se_volume = audio.voice_volume = 20;
		Play.Open("OptionMenu", Slid);
		Play.Press("Circle");
		Play.Wait("VolumeSetting", Slid);
		VolumeSettingMenu menu = Object.FindObjectOfType<VolumeSettingMenu>();

		// Start asks, and ○ resets the volumes.
		Play.Press("Start");
		Assert.Equal(Option.VolumeResetDialog, menu.CurrenScreenEn);
		Assert.Equal(Lua("Database.StringTable.volume_setting.volume_reset", 1), TextOf("Parent/Message"));
		Play.Press("Circle");
		Assert.True(Play.Until(() => menu.CurrenScreenEn == Option.VolumeSettingMenu, 30));
		// The reset values, in volumes_ order.
		Assert.Equal(new[] { 50, 75, 100, 100 }, volumes());
		Assert.Equal(Lua("Database.StringTable.volume_setting.explain", 1), TextOf("Parent/Message"));

		// Left and right change the focused volume live; × asks, and ○ saves the system data to its file.
		Play.Press("Dright");
		// The volume 51 is applied as 0.51, compared to three decimal places.
		Assert.Equal(0.51f, audio.real_bgm_volume, 3);
		Play.Press("Ddown");
		Play.Press("Dleft");
		// Down moves to System, so left lowers 75 to 74 while BGM keeps 51.
		Assert.Equal(new[] { 51, 74, 100, 100 }, volumes());
		Play.Press("Cross");
		Assert.Equal(Option.VolumeConfirmDialog, menu.CurrenScreenEn);
		Play.Press("Circle");
		Play.Wait("OptionMenu", Slid);
		// The in-memory value is cleared, so only the file can bring back 51.
		Common.Instance().system_data.bgm_volume = 0;
		SaveLoadController.Instance().CallLoadForSystemData();
		// Loading runs over several frames, so the check waits until it is no longer busy.
		Assert.True(Play.Until(() => !SaveLoadController.Instance().IsBusy()));
		Assert.Equal(new[] { 51, 74, 100, 100 }, volumes());

		// × then × puts back the volumes of when the screen opened.
		Play.Press("Circle");
		Play.Wait("VolumeSetting", Slid);
		Play.Press("Dright");
		Assert.Equal(52, audio.bgm_volume);
		Play.Press("Cross");
		// The first × asks and the second declines, putting back the 51 from when the screen
		// opened.
		Play.Press("Cross");
		Play.Wait("OptionMenu", Slid);
		Assert.Equal(new[] { 51, 74, 100, 100 }, volumes());
		File.Delete(Path.Combine(Host.SaveDataFolder, "SAVEDATA00"));
		// Called on a fresh SystemData after the file is removed.
		new SystemData().DataReflection();
	}

	[Fact]
	public void J07_NameTagList()
	{
		Play.Boot();
		Flags tags = Common.Instance().system_data.name_tag_flags;
		// All tags except index 1 are set, so the second student is locked and listed as unknown.
		for (int i = 0; i < tags.count; i++) tags[i] = i != 1;
		Play.Open("NameTagList", Slid);
		NameTagListMenu menu = Object.FindObjectOfType<NameTagListMenu>();
		Func<string[]> rows = () => menu.name_tag_list_.NameList.Select(r => r.item_text_.text).ToArray();
		Assert.Equal(new[] { "田中 ユキ", Lua("Database.StringTable", "unknown"), "森 かおり" }, rows());
		Assert.Equal("9歳", TextOf("StudentInfo/student_age_"));
		Assert.Equal("階段からの転落", TextOf("StudentInfo/cause_of_death_"));
		// Two of three tags are set: 2/3 shows as 66.67%.
		Assert.Equal("66.67%", TextOf("StudentInfo/name_tag_percent_rate_"));

		// Up and down browse; the locked student shows no details.
		Play.Press("Ddown");
		// The locked student's name is empty.
		Assert.Equal("", TextOf("StudentInfo/student_name_"));
		Play.Press("Ddown");
		Assert.Equal("森 かおり", TextOf("StudentInfo/student_name_"));
		Play.Press("Dup");
		// Up returns the focus to index 1.
		Assert.Equal(1, menu.name_tag_list_.CurrentForcusListIndex);

		// R and L change the chapter, with its rate; held right moves to the school filter, which R changes.
		Play.Press("Right Shoulder");
		// R moves to chapter 01, where one of its two students is unlocked: 50%.
		Assert.Equal(new[] { "Chapter 01", "50%" }, new[] { TextOf("StudentInfo/name_tag_recoverate_"), TextOf("StudentInfo/name_tag_percent_rate_") });
		Play.Press("Right Shoulder");
		// The next chapter lists only 森 かおり, fully recovered: 100%.
		Assert.Equal(new[] { "森 かおり" }, rows());
		Assert.Equal("100%", TextOf("StudentInfo/name_tag_percent_rate_"));
		Play.Press("Left Shoulder");
		Assert.Equal(2, rows().Length);
		// Right is held until the focus moves, then released so later presses start clean.
		Host.SetButton("Dright", true);
		Assert.True(Play.Until(() => menu.name_tag_data_.screen_forcusing_on_ == NameTagListMenu.NameTagForcusOn.SchoolFilter, 30));
		Host.SetButton("Dright", false);
		Play.Press("Right Shoulder");
		Assert.Equal("私立天神小学校", TextOf("School/Name"));
		Assert.Equal(new[] { "田中 ユキ" }, rows());
		Host.SetButton("Dright", true);	// back to the chapter filter: a chapter without the school's students, then one with them
		Assert.True(Play.Until(() => menu.name_tag_data_.screen_forcusing_on_ == NameTagListMenu.NameTagForcusOn.ChapterFilter, 30));
		Host.SetButton("Dright", false);
		Play.Press("Right Shoulder");
		Assert.Equal(Lua("Database.StringTable", "unknown"), TextOf("School/Name"));
		Play.Press("Left Shoulder");
		Assert.Equal("私立天神小学校", TextOf("School/Name"));
		Play.Press("Cross");
		Play.Wait("OptionMenu", Slid);
		// Every tag is cleared at the end.
		for (int i = 0; i < tags.count; i++) tags[i] = false;
	}

	[Fact]
	public void J08_EndingList()
	{
		Play.Boot();
		SystemData system = Common.Instance().system_data;
		// Chapters 0, 1 and 3 are cleared, giving the three labels 00, 01 and 03.
		for (int i = 0; i < system.chapter_flags.count; i++) system.chapter_flags[i] = i == 0 || i == 1 || i == 3;
		// Endings 0 to 2 are set.
		for (int i = 0; i < system.ending_flags.count; i++) system.ending_flags[i] = i < 3;
		Play.Open("EndingList", Slid);
		List<EndingItem> rows = Object.FindObjectOfType<EndingListScreen>().GetComponentInChildren<EndingList>().grid_.ListItems;
		Assert.Equal(new[] { "endinglist_chapter_00", "endinglist_chapter_01", "endinglist_chapter_03" }, rows.Select(r => r.chapter_label_.GetCurrentSpriteDef().name));
		// Substring(16) drops "endinglist_star_" (16 characters), so endinglist_star_03 yields
		// "03".
		Assert.Equal(new[] { "03", "03 02", "01 01 01" }, rows.Select(r => string.Join(" ", r.StarList.Select(s => s.GetCurrentSpriteDef().name.Substring(16)))));
		Play.Press("Cross");
		Play.Wait("OptionMenu", Slid);
		// Only chapter 0 is left cleared, and every ending flag is cleared.
		for (int i = 0; i < system.chapter_flags.count; i++) system.chapter_flags[i] = i == 0;
		for (int i = 0; i < system.ending_flags.count; i++) system.ending_flags[i] = false;
	}
}
