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

/// <summary>
/// Each test calls LoadBonus, which builds a fresh prefab holder in the static fields below. xUnit
/// makes a new instance for every test and calls Dispose after it, and Dispose destroys that
/// holder, so no prefab built in one test is left for the next.
/// </summary>
public class BonusTests : IDisposable
{
	static Transform prefabs_;	// the prefabs: an inactive holder kept over level loads
	/// <summary>
	/// This is the one collection every sprite built here draws from. Sprite() looks names up in
	/// it, so any sprite name a screen is given must be among the names listed in LoadBonus.
	/// </summary>
	static tk2dSpriteCollectionData sprites_;
	/// <summary>
	/// Stands for the bonus menu screen. Prefab hands it to screens that have a bonusMenu field,
	/// and Leave expects its copy "Bonus Menu(Clone)" to exist after going back.
	/// </summary>
	static GameObject bonus_menu_;

	// Loads the Bonus scene (its sound object) and makes the prefabs' holder with the sprite collection.
	static void LoadBonus()
	{
		Play.Boot();
		Play.Settle();
		// The registration must come before LoadLevel because the scene is built from it. The
		// Bonus scene then holds only the sound object that Leave reaches through
		// BonusAudioManager.Instance.
		Host.RegisterScene("Bonus", () => new GameObject("Bonus Sound").AddComponent<BonusAudioManager>());
		Application.LoadLevel("Bonus");
		prefabs_ = new GameObject("Prefabs").transform;
		// Unity calls no Awake, Start or Update on components of an inactive object. The prefabs
		// built under this holder therefore stay inert until Instantiate copies one out as an
		// active root object.
		prefabs_.gameObject.SetActive(false);
		// Keeps the holder through the level loads that J10 makes when it goes to the movie scene
		// and back. Dispose removes it by hand.
		Object.DontDestroyOnLoad(prefabs_);
		sprites_ = prefabs_.gameObject.AddComponent<tk2dSpriteCollectionData>();
		// The order of this array is the sprite id order. Each of the nine icon names gives a
		// plain and an _on name (ids 0 to 17), each of 0 to 7 gives three names (ids 18 to 41),
		// and the ten fixed names follow (ids 42 to 51). Id 0 is common_icon_play.
		sprites_.spriteNames = "play stop next back start select circle cross square".Split(' ').SelectMany(n => new[] { "common_icon_" + n, "common_icon_" + n + "_on" })
			.Concat(Enumerable.Range(0, 8).SelectMany(i => new[] { "bonus_menu_" + i + "_off", "bonus_menu_" + i + "_on", "album_thumbnail_00" + i }))
			.Concat("bgm_1play bgm_allplay bgm_randomplay bgm_off bgm_on album_thumbnail_op albumlist_thumbnail_none castmessage_ayumi castmessage_naomi castmessage_unknown".Split(' ')).ToArray();
		// Lives under the inactive holder like the prefabs, so it never runs by itself.
		bonus_menu_ = Obj("Bonus Menu", prefabs_);
	}

	/// <summary>
	/// The Unity null check skips a holder that was never built. DestroyImmediate removes it at
	/// once rather than at the end of the frame.
	/// </summary>
	public void Dispose() { if (prefabs_) Object.DestroyImmediate(prefabs_.gameObject); }

	static GameObject Obj(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// A name missing from sprites_ makes SetSprite log an error and leave the id at 0. Such a
	/// sprite therefore shows common_icon_play, the same as the default.
	/// </summary>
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
		// Built under the inactive holder, so the list code makes the visible rows from it. The
		// text starts empty, and the Selection sprite must stay the first child.
		Transform row = Text("Row", prefabs_).transform;
		Sprite("Selection", row);
		return row;
	}

	static MoveUI.UI UI(int id, GameObject go, Kind kind, Slide slideIn, Slide slideOut)
	{
		// One part of a MoveUI: the object it moves, its kind, and the directions it enters and
		// leaves by.
		return new MoveUI.UI { menuId = id, menuObject = go, objectType = kind, slideOption = new MoveUI.UI.SlideOption { slideIn = slideIn, slideOut = slideOut } };
	}

	static MoveUI Window(string name, Transform parent)
	{
		var move = Obj(name, parent).AddComponent<MoveUI>();
		// Starts with an empty part list and an inactive object. The screen itself decides when
		// such a window shows, and the tests read that from activeSelf.
		move.menuUI = new MoveUI.UI[0];
		move.gameObject.SetActive(false);
		return move;
	}

	// A screen's prefab: the screen with MoveUI sliding its title, main part and buttons, and its way back to the menu.
	static T Prefab<T>() where T : BonusMenuBase
	{
		// Built under the inactive holder, so the screen only starts running in the copies that
		// Open makes.
		GameObject go = Obj(typeof(T).Name, prefabs_);
		T screen = go.AddComponent<T>();
		// The tests find these three parts by name. Their ids 0 to 2 follow title, main part and
		// buttons, and the main part enters and leaves right to left.
		go.AddComponent<MoveUI>().menuUI = new[] {
			UI(0, Sprite("Title - Menu", go.transform).gameObject, Kind.Title, Slide.TopToBottom, Slide.BottomToTop),
			UI(1, Obj("Main - Menu", go.transform), Kind.Main, Slide.RightToLeft, Slide.RightToLeft),
			UI(2, Obj("Button - Menu", go.transform), Kind.Button, Slide.BottomToTop, Slide.TopToBottom) };
		// GetField with only a name finds public fields. A screen type with no public bonusMenu
		// field gets null here, and the ?. skips the assignment.
		typeof(T).GetField("bonusMenu")?.SetValue(screen, bonus_menu_);
		return screen;
	}

	// GuideButton as the prefabs set it: named groups of (sprite, button) whose completed actions run; the first group runs.
	static void Guide(Component screen, params (string group, tk2dSprite sprite, Flag flag)[] buttons)
	{
		// GuideButton's nested types are not public, so they and their fields are reached only
		// through reflection.
		Func<string, Type> nested = n => typeof(GuideButton).GetNestedType(n, BindingFlags.NonPublic);
		// Distinct keeps the order in which groups first appear, so the group of the first tuple
		// becomes index 0, the one set running. With no tuples, as in Guide(prefab), the array of
		// groups is empty. J11's tuples, for example, give Main, MessageWindows, ImageAudio.
		string[] names = buttons.Select(b => b.group).Distinct().ToArray();
		Array groups = Array.CreateInstance(nested("ButtonGroup"), names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			var own = buttons.Where(b => b.group == names[i]).ToArray();
			Array props = Array.CreateInstance(nested("ButtonProperty"), own.Length);
			for (int k = 0; k < own.Length; k++)
				props.SetValue(Play.New(nested("ButtonProperty"), "button", own[k].sprite, "vitaButtonFlag", own[k].flag, "allowAutoSetSpriteName", true), k);
			groups.SetValue(Play.New(nested("ButtonGroup"), "groupName", names[i], "isRunning", i == 0, "buttonProperty", props), i);
		}
		var guide = screen.gameObject.AddComponent<GuideButton>();
		Play.Set(guide, "buttonGroup", groups);
		// guide_param_ gets an empty array rather than being left unset.
		Play.Set(guide, "guide_param_", Array.CreateInstance(nested("GuideParam"), 0));
		Play.Set(guide, "isUseSystemAction", true);
	}

	// Puts a copy of the prefab in the scene, as the menu does, and waits for its slide-in.
	static T Open<T>(T prefab) where T : BonusMenuBase
	{
		// Instantiate copies the prefab's object as a new root outside the inactive holder, so the
		// copy is active and its scripts run. One frame passes before waiting for the screen to
		// become enabled.
		var screen = (T)Object.Instantiate(prefab);
		Play.Frames(1);
		Assert.True(Play.Until(() => screen.enabled));
		return screen;
	}

	// × goes back to the bonus menu.
	static void Leave(Component screen)
	{
		Play.Press("Cross");
		// !screen is Unity's check for a destroyed object. The screen must be gone and a copy of
		// bonus_menu_ must exist, and then the BGM path must be back at Audio/BGM.
		Assert.True(Play.Until(() => !screen && GameObject.Find("Bonus Menu(Clone)") != null));
		Assert.Equal("Audio/BGM", BonusAudioManager.Instance.Path);
	}

	static void Unlock(Haunted.Flags flags, params int[] ids)
	{
		// Every flag not listed is cleared rather than kept, and ids at or past flags.count have
		// no effect. Unlock(Data.bgm_flags, 0, 1), for example, makes flags 0 and 1 true and all
		// others false.
		for (int i = 0; i < flags.count; i++) flags[i] = ids.Contains(i);
	}

	/// <summary>
	/// The name of the definition the sprite shows now, after any SetSprite the screen made.
	/// </summary>
	static string Name(tk2dBaseSprite sprite) { return sprite.GetCurrentSpriteDef().name; }
	/// <summary>
	/// Texts of the direct children in hierarchy order. Every child must carry a tk2dTextMesh.
	/// </summary>
	static string[] Texts(Transform list) { return list.Cast<Transform>().Select(t => t.GetComponent<tk2dTextMesh>().text).ToArray(); }

	// The image shown under parent once its fade-in has ended.
	static string Shown(Behaviour screen, Transform parent)
	{
		Transform image = parent.Find("image");
		// A red of exactly 1 is taken as the end of the fade-in. The result is null while the
		// screen is disabled, while no child named image exists, or mid-fade.
		return screen.enabled && image && image.GetComponent<tk2dSprite>().color.r == 1 ? Name(image.GetComponent<tk2dSprite>()) : null;
	}

	/// <summary>
	/// Read anew on each use from Common's instance, so it follows whatever system data is current.
	/// </summary>
	static Haunted.SystemData Data { get { return Common.Instance().system_data; } }

	[Fact]
	public void J09_BonusTopMenu()
	{
		LoadBonus();
		// The selected index is static, so it outlives a screen and a test. Setting it to 0 starts
		// the menu on item 0, and the reopened menu below shows that the index is kept between
		// openings.
		typeof(BonusController).GetField("_selectedIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		var prefab = Prefab<BonusController>();
		Transform main = prefab.transform.Find("Main - Menu");
		// Five entries, each starting on its _off sprite. The selected entry is switched to _on.
		prefab.menus = Enumerable.Range(0, 5).Select(i => Sprite("Menu" + i, main, "bonus_menu_" + i + "_off")).ToArray();
		// These stand for the screens the items open. Choosing item 4 must bring out a copy named
		// Screen4(Clone).
		prefab.menuObjs = Enumerable.Range(0, 5).Select(i => Obj("Screen" + i, prefabs_)).ToArray();
		prefab.basicKnowledgeText = Text("Explanation", main);
		Guide(prefab);
		BonusController menu = Open(prefab);
		Assert.Equal(0f, menu.transform.Find("Main - Menu").localPosition.x);
		Assert.True(AudioSystem.Instance().IsPlayingBgm());
		Assert.Equal("bonus_menu_0_on", Name(menu.menus[0]));
		// Explanation i + 1 of the Lua string table goes with menu item i. ↓ from item 0 gives
		// string 2, and ↑ twice from item 1 goes to 0 and then wraps to 4, giving string 5.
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
		// Choosing an item removes the top menu and puts out the chosen screen.
		Assert.True(Play.Until(() => !menu && GameObject.Find("Screen4(Clone)") != null));
		menu = Open(prefab);
		Assert.Equal("bonus_menu_4_on", Name(menu.menus[4]));
		// × on the top menu leaves the bonus scene for the title.
		Play.Press("Cross");
		Play.Wait("title");

		// A window sliding in upward and out to the left slides in on y; slid in twice, it stays in.
		MoveUI slider = Window("Slider", prefabs_);
		GameObject part = Obj("Part", slider.transform);
		slider.menuUI = new[] { UI(0, part, Kind.MessageWindows, Slide.BottomToTop, Slide.RightToLeft) };
		// Unparented from the inactive holder so that SetActive(true) makes it run.
		slider.transform.parent = null;
		slider.gameObject.SetActive(true);
		// The same position after the second SlideIn shows that sliding in a window that is
		// already in leaves it where it is.
		for (int i = 0; i < 2; i++)
		{
			slider.SlideIn();
			Play.Frames(45);
			Assert.Equal(new Vector3(-200, 200, 0), part.transform.localPosition);
		}
	}

	[Fact]
	public void J10_Album()
	{
		LoadBonus();
		// Pictures 0 to 3 are unlocked; all others are locked.
		Unlock(Data.album_flags, 0, 1, 2, 3);
		// FileNameImages is static, so it is emptied here; at the end it is checked to hold the
		// pictures shown, in order.
		Album.FileNameImages.Clear();
		var prefab = Prefab<Album>();
		Transform root = prefab.transform, buttons = root.Find("Button - Menu");
		prefab.thumbnailPrefab = Obj("Thumbnail", prefabs_).transform;
		// Six thumbnails per page in a 3 by 2 grid: x is i % 3 * 200 (0, 200, 400), and y is 100
		// for the first three and -100 for the rest. Each carries a Stars holder and a Check mark
		// whose renderer starts off.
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
		// Main, with the □ button, is the first group and so the running one. AlbumImage holds the
		// viewer's Select button.
		Guide(prefab, ("Main", prefab.kSquare, Flag.kSquare), ("AlbumImage", prefab.kSelectInDisplayImage, Flag.kSelect));
		// The movie scene holds a camera and a PlayMovieMain whose ctrl field points at the
		// MovieController whose MovieName is checked below.
		Host.RegisterScene("PlayMovie", () =>
		{
			var movie = new GameObject("Movie");
			movie.AddComponent<Camera>();
			Play.Set(movie.AddComponent<PlayMovieMain>(), "ctrl", movie.AddComponent<MovieController>());
		});
		// Coming back from the movie loads the Album scene, which this builds with a fresh sound
		// object and a new copy of the prefab.
		Host.RegisterScene("Album", () => { new GameObject("Bonus Sound").AddComponent<BonusAudioManager>(); Object.Instantiate(prefab); });

		Album album = Open(prefab);
		Transform[] pages = album.transform.Find("Main - Menu").Cast<Transform>().ToArray();
		Assert.Equal(2, pages.Length);
		Assert.Equal("1/2", album.numberOfThumbnailPage.text);
		// The first thumbnail shows picture 001 and carries two stars, while the fourth shows
		// albumlist_thumbnail_none.
		Assert.Equal("album_thumbnail_001", Name(pages[0].GetChild(0).GetComponent<tk2dSprite>()));
		Assert.Equal(2, pages[0].GetChild(0).Find("Stars").childCount);
		Assert.Equal("albumlist_thumbnail_none", Name(pages[0].GetChild(3).GetComponent<tk2dSprite>()));
		Play.Press("Right Shoulder");
		Assert.True(Play.Until(() => album.numberOfThumbnailPage.text == "2/2" && album.lButton.activeSelf));
		Play.Press("Left Shoulder");
		Assert.True(Play.Until(() => album.numberOfThumbnailPage.text == "1/2" && album.lButton.activeSelf));
		// □ then △ must leave the third thumbnail's Check mark on.
		Play.Press("Square");
		Play.Press("Triangle");
		Assert.True(pages[0].GetChild(2).Find("Check").renderer.enabled);

		// ○ opens the viewer on event_001, and ○ again steps to event_002. The shoulders move on
		// to event_003 and back to event_001, and × closes the viewer and gives control back to
		// the album.
		Play.Press("Circle");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_001"));
		Play.Press("Circle");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_002"));
		Play.Press("Right Shoulder");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_003"));
		Play.Press("Left Shoulder");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_001"));
		Play.Press("Cross");
		Assert.True(Play.Until(() => !album.albumMenuWhenDisplayImage.activeSelf && album.enabled));

		// → then ○ plays the opening movie. Play.Wait is then given the Album scene and the
		// album's object being active again, before leaving.
		Play.Press("Dright");
		Play.Press("Circle");
		Assert.True(Play.Until(() => Object.FindObjectOfType<MovieController>()?.MovieName == "OP_MOVIE.mp4"));
		Play.Wait("Album", () => album.gameObject.activeSelf);
		Leave(album);
		// Each picture shown in the viewer appears once, in the order first shown.
		Assert.Equal(new[] { "event_001", "event_002", "event_003" }, Album.FileNameImages);

		Unlock(Data.album_flags, 1, 3);	// the group's first picture locked: the viewer opens on the one its thumbnail shows
		album = Open(prefab);
		Assert.Equal("album_thumbnail_002", Name(album.transform.Find("Main - Menu").GetChild(0).GetChild(0).GetComponent<tk2dSprite>()));
		Play.Press("Circle");
		Assert.True(Play.Until(() => Shown(album, album.mainMenuInDisplayImage) == "event_002"));

		Transform shown = Obj("Shown", null).transform;	// only the children with a renderer on
		// Sprite brings a MeshRenderer that is on, while Frame has no renderer, so exactly one
		// child is expected.
		Sprite("Image", shown);
		Obj("Frame", shown);
		Assert.Single(shown.GetOnlyRenderChild());
	}

	[Fact]
	public void J11_BGMList()
	{
		LoadBonus();
		// Songs 0 and 1 are unlocked.
		Unlock(Data.bgm_flags, 0, 1);
		Album.FileNameImages.Clear();
		// Preset pictures for the slideshow played with a song, shown below as event_001 and then
		// event_002.
		Album.FileNameImages.AddRange(new[] { "event_001", "event_002" });
		var prefab = Prefab<BGMList>();
		Transform root = prefab.transform, main = root.Find("Main - Menu"), buttons = root.Find("Button - Menu");
		prefab.songItemPrefab = Row();
		prefab.songParent = Obj("Songs", main).transform;
		prefab.scroll = Obj("Scroll", main).transform;
		prefab.programSongParent = Obj("Program", main).transform;
		prefab.programScroll = Obj("ProgramScroll", main).transform;
		prefab.songTitle = Text("Title", main);
		// The CD icon's animator gets the clip name that its Play starts.
		prefab.cdIcon = Obj("CD", main).AddComponent<tk2dSpriteAnimator>();
		prefab.cdIcon.defaultClipName = "CDPlaying";
		prefab.playBackForm = Sprite("PlayMode", main, "bgm_1play");
		prefab.onOff = Sprite("Slideshow", main, "bgm_off");
		prefab.kCircle = Sprite("kCircle", buttons);
		prefab.kSelect = Sprite("kSelect", buttons, "common_icon_select");
		prefab.kStart = Sprite("kStart", buttons, "common_icon_start");
		prefab.messageWindows = Window("MessageWindows", root).gameObject;
		Transform message = prefab.messageWindows.transform;
		prefab.messageText = Text("Message", message);
		prefab.yesText = Text("Yes", message);
		prefab.noText = Text("No", message);
		prefab.kCircleInMessageWindows = Sprite("kCircle", message, "common_icon_circle");
		prefab.kCrossInMessageWindows = Sprite("kCross", message, "common_icon_cross");
		prefab.imageOfAudioPlayback = Window("ImageAudio", root).gameObject;
		Transform slideshow = prefab.imageOfAudioPlayback.transform;
		prefab.mainMenuInImageAudio = Obj("Image", slideshow).transform;
		prefab.imageOfAudioPlaybackButton = Obj("Buttons", slideshow);
		prefab.imageSongTitle = Text("Title", Obj("TitleWindow", slideshow).transform);
		prefab.kCircleInImageAudio = Sprite("kCircle", prefab.imageOfAudioPlaybackButton.transform, "common_icon_stop");
		prefab.kSelectInImageAudio = Sprite("kSelect", prefab.imageOfAudioPlaybackButton.transform, "common_icon_select");
		prefab.kLeftInImageAudio = Sprite("kL", prefab.imageOfAudioPlaybackButton.transform);
		prefab.kRightInImageAudio = Sprite("kR", prefab.imageOfAudioPlaybackButton.transform);
		// Main is the first group and so the running one, with Start and Select. The message
		// window's ○ and × make the second group, and the slideshow's Select the third.
		Guide(prefab, ("Main", prefab.kStart, Flag.kStart), ("Main", prefab.kSelect, Flag.kSelect), ("MessageWindows", prefab.kCircleInMessageWindows, Flag.kCircle),
			("MessageWindows", prefab.kCrossInMessageWindows, Flag.kCross), ("ImageAudio", prefab.kSelectInImageAudio, Flag.kSelect));

		BGMList bgm = Open(prefab);
		BonusAudioManager sound = BonusAudioManager.Instance;
		// Song 2 is locked, so it is listed as ？？？, and the title shows the first song.
		Assert.Equal(new[] { "天神小学校", "追跡者", "？？？" }, Texts(bgm.songParent));
		Assert.Equal("天神小学校", bgm.songTitle.text);
		Play.Press("Circle");
		// While a song plays, the ○ guide sprite shows the stop icon; after stopping it goes back
		// to play.
		Assert.True(Play.Until(() => sound.IsPlayingBGM && Name(bgm.kCircle) == "common_icon_stop"));
		Play.Frames(45);	// a one-second song played again in one-song mode
		Assert.True(sound.IsPlayingBGM);
		Assert.Equal("天神小学校", sound.GetPlayingAudioTitle);
		// △ steps the play mode. After the first press the title moves to 追跡者, the second press
		// shows bgm_randomplay, and the third press followed by ○ stops playing.
		Play.Press("Triangle");
		Assert.True(Play.Until(() => bgm.songTitle.text == "追跡者"));
		Play.Press("Triangle");
		Assert.Equal("bgm_randomplay", Name(bgm.playBackForm));
		Assert.True(Play.Until(() => bgm.songTitle.text == "天神小学校"));
		Play.Press("Triangle");
		Play.Press("Circle");
		Assert.True(Play.Until(() => !sound.IsPlayingBGM && Name(bgm.kCircle) == "common_icon_play"));

		// □ and × edit the program list, and each assert gives the list after a step; the last □
		// after ↓ makes the two entries trade places.
		Play.Press("Square");
		Assert.Equal(new[] { "天神小学校" }, Texts(bgm.programSongParent));
		Play.Press("Cross");
		Assert.Empty(Texts(bgm.programSongParent));
		Play.Press("Square");
		Play.Press("Square");
		Play.Press("Ddown");
		Play.Press("Square");
		Assert.Equal(new[] { "追跡者", "天神小学校" }, Texts(bgm.programSongParent));
		Play.Press("Ddown");
		Play.Press("Square");
		Assert.Equal(new[] { "天神小学校", "追跡者" }, Texts(bgm.programSongParent));
		// Start asks for confirmation, and ○ on it clears the program list.
		Play.Press("Start");
		Assert.True(Play.Until(() => bgm.messageWindows.activeSelf));
		Play.Press("Circle");
		Assert.True(Play.Until(() => !bgm.messageWindows.activeSelf));
		Assert.Empty(Texts(bgm.programSongParent));

		// Select then ○ opens the slideshow, whose title follows the playing song. × closes it,
		// re-enables the list and stops the BGM.
		Play.Press("Select");
		Play.Press("Circle");
		Assert.True(Play.Until(() => bgm.imageOfAudioPlayback.activeSelf && Shown(bgm, bgm.mainMenuInImageAudio) == "event_001"));
		Assert.Equal(sound.GetPlayingAudioTitle, bgm.imageSongTitle.text);
		Assert.True(Play.Until(() => Shown(bgm, bgm.mainMenuInImageAudio) == "event_002"));
		Play.Press("Cross");
		Assert.True(Play.Until(() => !bgm.imageOfAudioPlayback.activeSelf && bgm.enabled && !sound.IsPlayingBGM));
		Leave(bgm);

		// A full list of seven: moving an entry to the end scrolls it, and wrapping to the top brings the bar back; the same upward.
		var list = new ListManager(Obj("List", null).transform, Obj("Bar", null).transform, Row());
		// Seven items, "0" to "6", with the first one selected.
		list.Create(Enumerable.Range(0, 7).Select(i => (object)i.ToString()).ToArray());
		list.SetFirstSelection();
		float top = list.ScrollBar.localPosition.y;
		// Six moves take the selected item to the end. The next step down wraps to the top and
		// must put the bar back at its top position.
		for (int i = 0; i < 6; i++) list.MoveNextSelectedItem();
		list.NextSelection();
		Assert.Equal(top, list.ScrollBar.localPosition.y);
		list.PreviousSelection();
		float bottom = list.ScrollBar.localPosition.y;
		Assert.True(bottom < top);
		// Six moves back up bring the item to the top. The step up wraps to the end and must put
		// the bar at the same bottom position as before.
		for (int i = 0; i < 6; i++) list.MovePreviousSelectedItem();
		list.PreviousSelection();
		Assert.Equal(bottom, list.ScrollBar.localPosition.y);

		// A bar built with its sizes keeps its own scale when reset.
		Transform bar = Obj("Bar5", null).transform;
		// Resetting must leave the bar's y scale at 1.
		new ScrollBar(bar, 7, 210f, 16f, 5f).ResetScrollBar();
		Assert.Equal(1f, bar.localScale.y);
	}

	[Fact]
	public void J12_CastMessage()
	{
		LoadBonus();
		// Only cast message 0 is unlocked.
		Unlock(Data.cast_message_flags, 0);
		var prefab = Prefab<CastMessage>();
		Transform root = prefab.transform, main = root.Find("Main - Menu");
		prefab.itemParent = main;
		prefab.item = Obj("Page", prefabs_).transform;
		// Eight images per page in two columns of four: x is i / 4 * 200 (0 for 0 to 3, 200 for 4
		// to 7), and y is i % 4 * -60 (0, -60, -120, -180).
		for (int i = 0; i < 8; i++) Sprite("Image" + i, prefab.item).transform.localPosition = new Vector3(i / 4 * 200, i % 4 * -60, 0);
		prefab.cursor = Sprite("Cursor", root).transform;
		prefab.leftIcon = Obj("L", root);
		prefab.rightIcon = Obj("R", root);
		prefab.numberOfThumbnail = Text("Page", root);
		prefab.kCircle = Sprite("kCircle", root.Find("Button - Menu"));
		// The message window sprite with its text child, found below by the path Message
		// Window/Text.
		Text("Text", Sprite("Message Window", root, "common_icon_circle").transform);
		Guide(prefab);

		CastMessage cast = Open(prefab);
		BonusAudioManager sound = BonusAudioManager.Instance;
		tk2dTextMesh subtitle = cast.transform.Find("Message Window/Text").GetComponent<tk2dTextMesh>();
		Transform page = cast.itemParent.GetChild(0);
		Assert.Equal("1/1", cast.numberOfThumbnail.text);
		// The first entry shows its cast image, and the locked second entry shows
		// castmessage_unknown.
		Assert.Equal(new[] { "castmessage_ayumi", "castmessage_unknown" }, new[] { Name(page.GetChild(0).GetComponent<tk2dSprite>()), Name(page.GetChild(1).GetComponent<tk2dSprite>()) });
		Play.Press("Circle");
		// ○ plays the voice, and its subtitle changes while it plays; the second line is awaited
		// together with VoiceTime reaching 1 second. When the voice ends, the subtitle is cleared
		// and ○ shows play again.
		Assert.True(Play.Until(() => sound.IsPlayingVoice && subtitle.text == "あゆみ役の声です。"));
		Assert.True(Play.Until(() => subtitle.text == "最後まで遊んでくれて、\nありがとう。" && sound.VoiceTime >= 1f));
		Assert.True(Play.Until(() => !sound.IsPlayingVoice && Name(cast.kCircle) == "common_icon_play" && subtitle.text == ""));
		// ○ on the locked second entry plays nothing.
		Play.Press("Ddown");
		Play.Press("Circle");
		Play.Frames(10);
		Assert.False(sound.IsPlayingVoice);
		Assert.Equal("common_icon_play", Name(cast.kCircle));
		Leave(cast);
	}

	[Fact]
	public void J13_BinauralVoice()
	{
		LoadBonus();
		// Voices 0 and 2 are unlocked, so entry 1 reads ？？？.
		Unlock(Data.binaural_voice_flags, 0, 2);
		var prefab = Prefab<BinauralVoice>();
		Transform root = prefab.transform, main = root.Find("Main - Menu"), buttons = root.Find("Button - Menu");
		prefab.voiceItem = Row();
		prefab.voices = Obj("Voices", main).transform;
		prefab.voiceScroll = Obj("Scroll", main).transform;
		prefab.voicesInProgram = Obj("Program", main).transform;
		prefab.voiceScrollInProgram = Obj("ProgramScroll", main).transform;
		prefab.characterName = Text("Character", main);
		prefab.subTitle = Text("Subtitle", main);
		prefab.playbackForm = Sprite("PlayMode", main, "bgm_1play");
		prefab.kCircle = Sprite("kCircle", buttons);
		prefab.kStart = Sprite("kStart", buttons, "common_icon_start");
		prefab.messageWindows = Window("MessageWindows", root).gameObject;
		Transform message = prefab.messageWindows.transform;
		prefab.messageText = Text("Message", message);
		prefab.yesText = Text("Yes", message);
		prefab.noText = Text("No", message);
		prefab.kCircleInMessageWindows = Sprite("kCircle", message, "common_icon_circle");
		prefab.kCrossInMessageWindows = Sprite("kCross", message, "common_icon_cross");
		Guide(prefab, ("Main", prefab.kStart, Flag.kStart), ("MessageWindows", prefab.kCircleInMessageWindows, Flag.kCircle), ("MessageWindows", prefab.kCrossInMessageWindows, Flag.kCross));

		BinauralVoice voice = Open(prefab);
		BonusAudioManager sound = BonusAudioManager.Instance;
		Assert.Equal("All", voice.characterName.text);
		Assert.Equal(new[] { "おやすみなさい", "？？？", "保健室" }, Texts(voice.voices));
		Play.Press("Circle");
		Assert.True(Play.Until(() => sound.IsPlayingVoice && voice.subTitle.text == "……ねえ、眠れないの？ 朝まで一緒にいてあげる。"));
		Play.Press("Triangle");	// all mode: the next unlocked voice, with its own subtitle
		Assert.True(Play.Until(() => sound.IsPlayingVoice && voice.subTitle.text == "じっとしてて。すぐに手当てするから。"));
		Play.Press("Circle");
		Assert.True(Play.Until(() => !sound.IsPlayingVoice && voice.subTitle.text == ""));
		// R moves to the next character, whose list holds only the first two entries.
		Play.Press("Right Shoulder");
		Assert.Equal("あゆみ", voice.characterName.text);
		Assert.Equal(new[] { "おやすみなさい", "？？？" }, Texts(voice.voices));

		// After two □ presses the program list holds one entry.
		Play.Press("Square");
		Play.Press("Square");
		Assert.Equal(new[] { "おやすみなさい" }, Texts(voice.voicesInProgram));
		// Start asks whether to clear the program list, and ○ clears it.
		Play.Press("Start");
		Assert.True(Play.Until(() => voice.messageWindows.activeSelf));
		Assert.Equal("プログラムリストをクリアしますか？", voice.messageText.text);
		Play.Press("Circle");
		Assert.True(Play.Until(() => !voice.messageWindows.activeSelf));
		Assert.Empty(Texts(voice.voicesInProgram));
		Leave(voice);
	}

	[Fact]
	public void J14_BasicKnowledge()
	{
		LoadBonus();
		// Terms 0 and 2 are unlocked, so entry 1 reads ？？？.
		Unlock(Data.basic_knowledge_flags, 0, 2);
		var prefab = Prefab<BasicKnowledge>();
		Transform root = prefab.transform, main = root.Find("Main - Menu");
		prefab.termItem = Row();
		prefab.terms = Obj("Terms", main).transform;
		prefab.termScroll = Obj("Scroll", main).transform;
		prefab.categoryName = Text("Category", main);
		prefab.image = Sprite("Image", main);
		prefab.messageWindows = Window("MessageWindows", root).gameObject;
		Transform message = prefab.messageWindows.transform;
		prefab.termTextInMessageWindows = Text("Term", message);
		prefab.messageText = Text("Text", message);
		prefab.scrollInMessageWindows = Obj("Scroll", message).transform;
		Guide(prefab);

		BasicKnowledge knowledge = Open(prefab);
		Assert.Equal("All", knowledge.categoryName.text);
		Assert.Equal(new[] { "天神小学校", "？？？", "しあわせの紙人形" }, Texts(knowledge.terms));
		// ○ on the locked entry opens no message window.
		Play.Press("Ddown");
		Play.Press("Circle");
		Play.Frames(30);
		Assert.False(knowledge.messageWindows.activeSelf);
		// Moving onto the third entry shows its text in messageText without opening the window.
		Play.Press("Ddown");
		Assert.Equal("紙人形を全員で引っ張り、", knowledge.messageText.text);
		// R moves to the next category, which holds the first two terms.
		Play.Press("Right Shoulder");
		Assert.Equal("場所", knowledge.categoryName.text);
		Assert.Equal(new[] { "天神小学校", "？？？" }, Texts(knowledge.terms));
		// ○ opens the window with the term's name. ↓ and ↑ then move through its text one part at
		// a time.
		Play.Press("Circle");
		Assert.True(Play.Until(() => knowledge.messageWindows.activeSelf && knowledge.enabled));
		Assert.Equal("天神小学校", knowledge.termTextInMessageWindows.text);
		Play.Press("Ddown");
		Play.Press("Ddown");
		Assert.Equal("出口は見つかっていない。", knowledge.messageText.text);
		Play.Press("Dup");
		Assert.Equal("ある“おまじない”をした者が迷い込むという。", knowledge.messageText.text);
		// × closes the window and gives control back to the list.
		Play.Press("Cross");
		Assert.True(Play.Until(() => !knowledge.messageWindows.activeSelf && knowledge.enabled));
		Leave(knowledge);
	}
}
