// J09-J14: the bonus menu and its five screens, built as the Bonus scene and the screens' prefabs hold them.
using System;
using System.Linq;
using System.Reflection;
using Scene.BonusMenu;
using UnityEngine;
using Xunit;
using Flag = VitaButtonInput.ButtonFlag;
using Kind = Scene.BonusMenu.MoveUI.UI.ObjectType;
using Object = UnityEngine.Object;
using Slide = Scene.BonusMenu.MoveUI.UI.SlideOption.SlideType;

public class BonusTests
{
	static Transform prefabs_;	// the prefabs: an inactive holder kept over level loads
	static tk2dSpriteCollectionData sprites_;
	static GameObject bonus_menu_;

	// Loads the Bonus scene (its sound object) and makes the prefabs' holder with the sprite collection.
	static void LoadBonus()
	{
		Play.Boot();
		Assert.True(Play.Until(() => !Common.Instance().is_level_load_fading));
		Host.RegisterScene("Bonus", () => new GameObject("Bonus Sound").AddComponent<BonusAudioManager>());
		Application.LoadLevel("Bonus");
		if (prefabs_) Object.DestroyImmediate(prefabs_.gameObject);
		prefabs_ = new GameObject("Prefabs").transform;
		prefabs_.gameObject.SetActive(false);
		Object.DontDestroyOnLoad(prefabs_);
		sprites_ = prefabs_.gameObject.AddComponent<tk2dSpriteCollectionData>();
		sprites_.spriteNames = "play stop next back start select circle cross square".Split(' ').SelectMany(n => new[] { "common_icon_" + n, "common_icon_" + n + "_on" })
			.Concat(Enumerable.Range(0, 8).SelectMany(i => new[] { "bonus_menu_" + i + "_off", "bonus_menu_" + i + "_on", "album_thumbnail_00" + i }))
			.Concat("bgm_1play bgm_allplay bgm_randomplay bgm_off bgm_on album_thumbnail_op albumlist_thumbnail_none castmessage_ayumi castmessage_naomi castmessage_unknown".Split(' ')).ToArray();
		bonus_menu_ = Obj("Bonus Menu", prefabs_);
	}

	static GameObject Obj(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static tk2dSprite Sprite(string name, Transform parent, string sprite = "common_icon_play")
	{
		var s = Obj(name, parent).AddComponent<tk2dSprite>();
		s.SetSprite(sprites_, sprite);
		return s;
	}

	static tk2dTextMesh Text(string name, Transform parent) { return Obj(name, parent).AddComponent<tk2dTextMesh>(); }

	// A list row (ListManager's item): its text and, as first child, the selection mark.
	static Transform Row()
	{
		Transform row = Text("Row", prefabs_).transform;
		Sprite("Selection", row);
		return row;
	}

	static MoveUI.UI UI(int id, GameObject go, Kind kind, Slide slideIn, Slide slideOut)
	{
		return new MoveUI.UI { menuId = id, menuObject = go, objectType = kind, slideOption = new MoveUI.UI.SlideOption { slideIn = slideIn, slideOut = slideOut } };
	}

	static MoveUI Window(string name, Transform parent, bool active = false)
	{
		var move = Obj(name, parent).AddComponent<MoveUI>();
		move.menuUI = new MoveUI.UI[0];
		move.gameObject.SetActive(active);
		return move;
	}

	// A screen's prefab: the screen with MoveUI sliding its title, main part and buttons, and its way back to the menu.
	static T Prefab<T>() where T : BonusMenuBase
	{
		GameObject go = Obj(typeof(T).Name, prefabs_);
		T screen = go.AddComponent<T>();
		go.AddComponent<MoveUI>().menuUI = new[] {
			UI(0, Sprite("Title - Menu", go.transform).gameObject, Kind.Title, Slide.TopToBottom, Slide.BottomToTop),
			UI(1, Obj("Main - Menu", go.transform), Kind.Main, Slide.RightToLeft, Slide.RightToLeft),
			UI(2, Obj("Button - Menu", go.transform), Kind.Button, Slide.BottomToTop, Slide.TopToBottom) };
		typeof(T).GetField("bonusMenu")?.SetValue(screen, bonus_menu_);
		return screen;
	}

	// GuideButton as the prefabs set it: named groups of (sprite, button) whose completed actions run; the first group runs.
	static void Guide(Component screen, params (string group, tk2dSprite sprite, Flag flag)[] buttons)
	{
		Func<string, Type> nested = n => typeof(GuideButton).GetNestedType(n, BindingFlags.NonPublic);
		string[] names = buttons.Select(b => b.group).Distinct().ToArray();
		Array groups = Array.CreateInstance(nested("ButtonGroup"), names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			var own = buttons.Where(b => b.group == names[i]).ToArray();
			Array props = Array.CreateInstance(nested("ButtonProperty"), own.Length);
			for (int k = 0; k < own.Length; k++)
				props.SetValue(New(nested("ButtonProperty"), "button", own[k].sprite, "vitaButtonFlag", own[k].flag, "allowAutoSetSpriteName", true), k);
			groups.SetValue(New(nested("ButtonGroup"), "groupName", names[i], "isRunning", i == 0, "buttonProperty", props), i);
		}
		var guide = screen.gameObject.AddComponent<GuideButton>();
		Play.Set(guide, "buttonGroup", groups);
		Play.Set(guide, "guide_param_", Array.CreateInstance(nested("GuideParam"), 0));
		Play.Set(guide, "isUseSystemAction", true);
	}

	static object New(Type type, params object[] fields)
	{
		object o = Activator.CreateInstance(type, true);
		for (int i = 0; i < fields.Length; i += 2) Play.Set(o, (string)fields[i], fields[i + 1]);
		return o;
	}

	// Puts a copy of the prefab in the scene, as the menu does, and waits for its slide-in.
	static T Open<T>(T prefab) where T : BonusMenuBase
	{
		var screen = (T)Object.Instantiate(prefab);
		Play.Frames(1);
		Assert.True(Play.Until(() => screen.enabled));
		return screen;
	}

	// × goes back to the bonus menu.
	static void Leave(Component screen)
	{
		Play.Press("Cross");
		Assert.True(Play.Until(() => !screen && GameObject.Find("Bonus Menu(Clone)") != null));
		Assert.Equal("Audio/BGM", BonusAudioManager.Instance.Path);
	}

	static void Unlock(Haunted.Flags flags, params int[] ids)
	{
		for (int i = 0; i < flags.count; i++) flags[i] = ids.Contains(i);
	}

	static string Name(tk2dBaseSprite sprite) { return sprite.GetCurrentSpriteDef().name; }
	static string[] Texts(Transform list) { return list.Cast<Transform>().Select(t => t.GetComponent<tk2dTextMesh>().text).ToArray(); }

	// The image shown under parent once its fade-in has ended.
	static string Shown(Behaviour screen, Transform parent)
	{
		Transform image = parent.Find("image");
		return screen.enabled && image && image.GetComponent<tk2dSprite>().color.r == 1 ? Name(image.GetComponent<tk2dSprite>()) : null;
	}

	static Haunted.SystemData Data { get { return Common.Instance().system_data; } }

	[Fact]
	public void J09_BonusTopMenu()
	{
		LoadBonus();
		typeof(BonusController).GetField("_selectedIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		var prefab = Prefab<BonusController>();
		Transform main = prefab.transform.Find("Main - Menu");
		prefab.menus = Enumerable.Range(0, 5).Select(i => Sprite("Menu" + i, main, "bonus_menu_" + i + "_off")).ToArray();
		prefab.menuObjs = Enumerable.Range(0, 5).Select(i => Obj("Screen" + i, prefabs_)).ToArray();
		prefab.basicKnowledgeText = Text("Explanation", main);
		Guide(prefab);
		BonusController menu = Open(prefab);
		Assert.Equal(0f, menu.transform.Find("Main - Menu").localPosition.x);
		Assert.True(AudioSystem.Instance().IsPlayingBgm());
		Assert.Equal("bonus_menu_0_on", Name(menu.menus[0]));
		using (var explain = HauntedLua.Instance().GetTable("Database.StringTable.bonus"))
		{
			Assert.Equal(explain.GetString(1), menu.basicKnowledgeText.text);
			Play.Press("Ddown");
			Assert.Equal(new[] { "bonus_menu_0_off", "bonus_menu_1_on" }, new[] { Name(menu.menus[0]), Name(menu.menus[1]) });
			Assert.Equal(explain.GetString(2), menu.basicKnowledgeText.text);
			Play.Press("Dup");
			Play.Press("Dup");
			Assert.Equal("bonus_menu_4_on", Name(menu.menus[4]));
			Assert.Equal(explain.GetString(5), menu.basicKnowledgeText.text);
		}
		Play.Press("Circle");
		Assert.True(Play.Until(() => !menu && GameObject.Find("Screen4(Clone)") != null));
		menu = Open(prefab);
		Assert.Equal("bonus_menu_4_on", Name(menu.menus[4]));
		Play.Press("Cross");
		Assert.True(Play.Until(() => Application.loadedLevelName == "title" && !Common.Instance().is_level_load_fading));
	}

	[Fact]
	public void J10_Album()
	{
		LoadBonus();
		Unlock(Data.album_flags, 0, 1, 2, 3);
		Album.FileNameImages.Clear();
		var prefab = Prefab<Album>();
		Transform root = prefab.transform, buttons = root.Find("Button - Menu");
		prefab.thumbnailPrefab = Obj("Thumbnail", prefabs_).transform;
		for (int i = 0; i < 6; i++)
		{
			tk2dSprite image = Sprite("Image" + i, prefab.thumbnailPrefab);
			image.transform.localPosition = new Vector3(i % 3 * 200, i < 3 ? 100 : -100, 0);
			Obj("Stars", image.transform);
			Sprite("Check", image.transform).renderer.enabled = false;
		}
		prefab.star = Obj("Star", prefabs_).transform;
		prefab.tape = Sprite("Tape", root).transform;
		prefab.lButton = Obj("L", root);
		prefab.rButton = Obj("R", root);
		prefab.numberOfThumbnailPage = Text("Page", root);
		prefab.kLeftShoulder = Sprite("kL", buttons, "common_icon_back");
		prefab.kRightShoulder = Sprite("kR", buttons, "common_icon_next");
		prefab.kSquare = Sprite("kSquare", buttons, "common_icon_square");
		prefab.albumMenuWhenDisplayImage = Window("Viewer", root).gameObject;
		prefab.mainMenuInDisplayImage = Obj("Image", prefab.albumMenuWhenDisplayImage.transform).transform;
		prefab.buttonParentInDisplayImage = Obj("Buttons", prefab.albumMenuWhenDisplayImage.transform);
		prefab.kSelectInDisplayImage = Sprite("kSelect", prefab.buttonParentInDisplayImage.transform, "common_icon_select");
		Guide(prefab, ("Main", prefab.kSquare, Flag.kSquare), ("AlbumImage", prefab.kSelectInDisplayImage, Flag.kSelect));
		Host.RegisterScene("PlayMovie", () =>
		{
			var movie = new GameObject("Movie");
			movie.AddComponent<Camera>();
			Play.Set(movie.AddComponent<PlayMovieMain>(), "ctrl", movie.AddComponent<MovieController>());
		});
		Host.RegisterScene("Album", () => { new GameObject("Bonus Sound").AddComponent<BonusAudioManager>(); Object.Instantiate(prefab); });

		Album album = Open(prefab);
		Transform[] pages = album.transform.Find("Main - Menu").Cast<Transform>().ToArray();
		Assert.Equal(2, pages.Length);
		Assert.Equal("1/2", album.numberOfThumbnailPage.text);
		Assert.Equal("album_thumbnail_001", Name(pages[0].GetChild(0).GetComponent<tk2dSprite>()));
		Assert.Equal(2, pages[0].GetChild(0).Find("Stars").childCount);
		Assert.Equal("albumlist_thumbnail_none", Name(pages[0].GetChild(3).GetComponent<tk2dSprite>()));
		Play.Press("Right Shoulder");
		Assert.True(Play.Until(() => album.numberOfThumbnailPage.text == "2/2" && album.lButton.activeSelf));
		Play.Press("Left Shoulder");
		Assert.True(Play.Until(() => album.numberOfThumbnailPage.text == "1/2" && album.lButton.activeSelf));
		Play.Press("Square");
		Play.Press("Triangle");
		Assert.True(pages[0].GetChild(2).Find("Check").renderer.enabled);

		Play.Press("Circle");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_001"));
		Play.Press("Circle");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_002"));
		Play.Press("Right Shoulder");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_003"));
		Play.Press("Cross");
		Assert.True(Play.Until(() => !album.albumMenuWhenDisplayImage.activeSelf && album.enabled));

		Play.Press("Dleft");
		Play.Press("Circle");
		Assert.True(Play.Until(() => Object.FindObjectOfType<MovieController>()?.MovieName == "OP_MOVIE.mp4"));
		Assert.True(Play.Until(() => Application.loadedLevelName == "Album" && album.gameObject.activeSelf && !Common.Instance().is_level_load_fading));
		Leave(album);
		Assert.Equal(new[] { "event_001", "event_002", "event_003" }, Album.FileNameImages);
	}
}
