// J20-J22: the map, its objects and its enemies, the map scenes built as the game's scenes hold them
// (the chapter's objects come from Prefabs/Scenario/<scene>/Chapter_00).
using System;
using System.Globalization;
using System.Linq;
using AdventureSystem = Adventure.AdventureSystem;
using Haunted;
using Scene.Map;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MapTests
{
	static MapTrapOnce shelf_;
	static MapAudioWave wave_;

	/// <summary>
	/// Builders for the map scenes, used when a test loads one of these names.
	/// </summary>
	static MapTests()
	{
		Host.RegisterScene("school_entrance", () => {
			Map();
			// The door sits under a map_door parent and needs an Animator, because its "Open" bool
			// is read.
			Obj("door_infirmary", Vector3.zero, Obj("map_door", Vector3.zero).transform).AddComponent<Animator>();
			Obj("switch_lamp", new Vector3(2, 0, 3)).AddComponent<Animator>();
			shelf_ = Obj("entrance_shelf", new Vector3(-2, 0, 3)).AddComponent<MapTrapOnce>();
			Play.Set(Obj("save_point", new Vector3(0, 0, 6)).AddComponent<MapObjectTarget>(), "radius_", 1.5f);
			Script<MapObjectTarget, MapObjectScript>("save_point", "MapObjectSavePoint");
			Warp("warp_corridor", new Vector3(0, 0, 9), "school_corridor_1f", Vector3.zero, 0);
		});
		Host.RegisterScene("school_corridor_1f", () => {
			Map();
			Warp("warp_entrance", new Vector3(0, 0, -2), "school_entrance", new Vector3(0, 0, 7), 180);
			MapObjectScriptRestrictMove grab = Obj("grab", new Vector3(0, 0, -1)).AddComponent<MapObjectScriptRestrictMove>();
			// The grab's enemy comes from a prefab; a liberation count of 3 matches the three ○
			// presses in J21.
			Play.Set(Play.Set(grab, "enemy", ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Npc"))).GetComponent<MapNpc>()), "liberation_count_", 3);
			// The trigger runs the grab script once the player is within 0.3.
			Play.Set(Play.Set(grab.gameObject.AddComponent<MapObjectTrigger>(), "script_", grab), "radius_", 0.3f);
		});
		Host.RegisterScene("infirmary", () => { Map(); wave_ = Obj("AudioWave", Vector3.zero).AddComponent<MapAudioWave>(); });
	}

	internal static GameObject Obj(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	// The map camera and the caller that activates the map (the player starts at the origin unless a warp says otherwise).
	internal static void Map()
	{
		Obj("MapCamera", Vector3.zero).AddComponent<Camera>().gameObject.tag = "MainCamera";
		// Chapter "00" matches the chapter that Enter starts.
		Play.Set(Obj("MapSystemCaller", Vector3.zero).AddComponent<MapSystemCaller>(), "debug_chapter_name_", "00");
	}

	/// <summary>
	/// Finds the object by name, so it must already exist and its name must be unique; the script
	/// is hooked into the T component's script_.
	/// </summary>
	internal static S Script<T, S>(string name, string path) where T : Component where S : MapObjectScript
	{
		GameObject go = GameObject.Find(name);
		S script = go.AddComponent<S>();
		script.lua_file_path = path;
		Play.Set(go.GetComponent<T>(), "script_", script);
		return script;
	}

	static void Warp(string name, Vector3 position, string scene, Vector3 to, float rotation_y)
	{
		Obj(name, position).AddComponent<MapObjectTriggerLineSegment>();
		MapObjectScriptWarpPoint warp = Script<MapObjectTriggerLineSegment, MapObjectScriptWarpPoint>(name, "Map/Warp");
		Play.Set(Play.Set(Play.Set(warp, "scene_name_", scene), "position_", to), "rotation_y_", rotation_y);
	}

	// Map loads wait also until no adventure script runs (the chapter's start, a warp's).
	static bool Idle() { return !AdventureSystem.Instance().is_running; }

	// Starts chapter 00 as the chapter select does and goes to the map.
	internal static GameData Enter(string scene)
	{
		Play.Boot();
		Play.Settle();
		if (MapSystem.Instance().player_character_first_position_setted) Play.Load(scene, Idle); // a resumed map that another screen left unloaded
		AdventureSystem.Instance().StartChapter("00");
		Play.Load(scene, Idle);
		Play.Frames(20); // ○ rests for a while after a script (the chapter's start)
		return Common.Instance().game_data;
	}

	// Holds a button (and the stick) until the condition holds.
	static void Walk(string button, Func<bool> until, float stick = 0)
	{
		// The button and the stick are released before the assert, so a timeout does not leave
		// input held. The wait is up to 600 frames.
		if (button != null) Host.SetButton(button, true);
		Host.SetAxis("Left Stick Horizontal", stick);
		bool done = Play.Until(until, 600);
		if (button != null) Host.SetButton(button, false);
		Host.SetAxis("Left Stick Horizontal", 0);
		// One frame lets the release take effect.
		Play.Frames(1);
		Assert.True(done, "walking with " + button);
	}

	[Fact]
	public void J20_MapExploration()
	{
		GameData data = Enter("school_entrance");
		MapSystem map = MapSystem.Instance();
		MapPlayerCharacter player = map.player_character;
		Transform camera = Camera.main.transform;
		Assert.Equal("MapCamera", camera.name);
		// The map camera is pitched 30° (checked to 3 decimals).
		Assert.Equal(30, camera.eulerAngles.x, 3);
		Assert.Equal("本校舎 昇降口", GameObject.Find("MapSystem/MapNameWindow/Text").GetComponent<tk2dTextMesh>().text);
		// A point above and beside the nav mesh snaps to within 0.01 of (10000, 0, 5).
		Assert.True(Vector3.Distance(new Vector3(10000, 0, 5), MapSystem.GetNearestNavMeshPoint(new Vector3(10001, 1, 5))) < 0.01f);

		// The stick walks right and the d-pad down, at walking speed, relative to the camera; the camera follows.
		int frames = 0;
		// 30 frames with the stick fully right; this should move the player about 1 along x (0.9
		// to 1.1).
		Walk(null, () => ++frames >= 30, 1);
		Walk("Ddown", () => player.transform.position.z <= -1);
		Vector3 p = player.transform.position;
		Assert.InRange(p.x, 0.9f, 1.1f);
		// The camera stays 3 behind the player along its own forward.
		Assert.True(Vector3.Distance(camera.position, p - camera.forward * 3) < 1e-3f);

		// × runs until the stamina runs out, then the player must rest; the HUD's gauge follows the stamina.
		tk2dClippedSprite gauge = GameObject.Find("MapSystem/StaminaGauge/Gauge").GetComponent<tk2dClippedSprite>();
		Walk("Cross", () => player.stamina <= 0, -1);
		Assert.Equal(0, gauge.ClipRect.width);
		Assert.True(player.transform.position.x < p.x - 2);
		p = player.transform.position;
		// While the penalty timer runs down to 2.5, holding × does not move the player.
		Walk("Cross", () => player.stamina_penalty_timer < 2.5f, -1);
		Assert.Equal(p, player.transform.position);
		Assert.True(Play.Until(() => player.stamina == player.max_stamina && gauge.ClipRect.width == 1));

		// R switches to the next member of the party.
		data.AddCharacter("naomi");
		Play.Press("Right Shoulder");
		Assert.Equal(1, data.current_character_index);
		Assert.NotNull(player.transform.Find("naomi"));

		// L switches the flashlight (on since the chapter's start) off and on; its battery drains; Select makes it endless.
		Play.Press("Left Shoulder");
		Assert.False(data.flashlight_enable);
		// The battery is nearly empty, so after switching back on, the flashlight must go out
		// within 30 frames.
		data.flashlight_battery = 0.05f;
		Play.Press("Left Shoulder");
		Assert.True(data.flashlight_enable && data.adventure_flags[0]);
		Assert.True(Play.Until(() => !data.flashlight_enable, 30));
		// The battery is refilled before switching on again, so the Select check starts with it
		// lit.
		data.flashlight_battery = 1;
		Play.Press("Left Shoulder");
		Play.Press("Select");
		Assert.Equal("endless battery : ON", GameObject.Find("MapSystem/FlashlightBatteryMessage/Text").GetComponent<tk2dTextMesh>().text);
		float battery = data.flashlight_battery;
		Play.Frames(30);
		Assert.True(data.flashlight_enable && battery == data.flashlight_battery);

		// □ opens the message log with what Lua wrote in it and hides the low-HP edge blood, × closes it and the blood comes back;
		// △ saves where the player stands and opens the menu, which returns to the map.
		LuaApiTests.RunLua("J20", "function J20() Adventure.GameData():AddMessageLog('あゆみ', '……誰？', '') end");
		GameObject log = AdventureSystem.Instance().message_log;
		GameObject blood = map.transform.Find("DispBlood/ef_edge_blood_00").gameObject;
		// With HP at 32, the edge blood shows; this is the state that □ must hide.
		data.characters[data.current_character_index].hp = 32;
		Assert.True(Play.Until(() => blood.activeSelf, 60));
		Play.Press("Square");
		Assert.True(log.activeSelf);
		Assert.Equal("あゆみ\n……誰？\n", log.transform.Find("Text").GetComponent<tk2dTextMesh>().text);
		Play.Frames(60);
		Assert.False(blood.activeSelf);
		Play.Press("Cross");
		Assert.False(log.activeSelf);
		Assert.True(Play.Until(() => blood.activeSelf, 60));
		p = player.transform.position;
		Play.Press("Triangle");
		Play.Wait("Menu", Idle);
		Assert.Equal("school_entrance", data.map_scene_name);
		// Loading the map again must put the player back at the position saved by △.
		map.LoadMapLevel();
		Play.Wait("school_entrance", Idle);
		Assert.Equal(p, player.transform.position);

		// A model's joint child manager sets its children free, a child with no joint too.
		GameObject holder = Obj("JointChildren", Vector3.zero);
		Transform child = Obj("child", Vector3.zero, holder.transform).transform;
		// The child exists before the manager is added, so the manager sees it on its first frame.
		holder.AddComponent<CharacterModelJointChildManager>();
		Play.Frames(1);
		Assert.Null(child.parent);
		Object.Destroy(holder);
	}

	[Fact]
	public void J21_MapInteraction()
	{
		GameData data = Enter("school_entrance");
		Transform player = MapSystem.Instance().player_character.transform;

		// Walking through the chapter's trigger runs its script once: the door shuts, the lamp goes on, the shelf falls.
		Walk("Dup", () => player.position.z > 4.6f);
		Assert.Equal(1, data.message_log_count);
		MapDoor door = MapSystemForLua.GetDoor("door_infirmary");
		Assert.False(door.GetOpenFlag() || door.GetComponent<Animator>().GetBool("Open"));
		Assert.True(GameObject.Find("switch_lamp").GetComponent<Animator>().GetBool("switch"));
		Assert.False(shelf_.gameObject.activeSelf);

		// ○ facing the save point saves the game there.
		Play.Press("Circle");
		// Wait for both the script and the save to finish before reading the save's result.
		Assert.True(Play.Until(() => !AdventureSystem.Instance().is_running && !SaveLoadController.Instance().IsBusy()));
		Assert.True(SaveLoadController.Instance().IsSuccessLastDataSave());
		Assert.Equal(player.position, data.player_position);

		// The warp point leads to the corridor, where the enemy caller brings out its enemy, which gives chase.
		Walk("Dup", () => Common.Instance().is_level_loading);
		Play.Wait("school_corridor_1f", Idle);
		MapEnemyCharacter enemy = null;
		// The lambda keeps the found enemy in `enemy`; it waits until the enemy exists and has
		// come below z 5.
		Assert.True(Play.Until(() => (enemy = MapEnemyCharacter.GetEnemy("enemy_caller_corridor_called_enemy")) != null && enemy.transform.position.z < 5));
		Assert.True(enemy.chasing_flag && data.adventure_flags[2]);

		// A hand grabs the player on the way back: ○ three times shakes it off.
		MapPlayerCharacter character = MapSystem.Instance().player_character;
		Walk("Ddown", () => character.binding_move);
		// Three presses, matching the grab's liberation count.
		for (int i = 0; i < 3; i++) Play.Press("Circle");
		Assert.False(character.binding_move);

		// Back at the entrance, the shelf stays fallen (its flag) and the door is as the scene holds it.
		Walk("Ddown", () => Common.Instance().is_level_loading);
		Play.Wait("school_entrance", Idle);
		Play.Frames(1);
		// (0, 0, 7) is where warp_entrance sends the player.
		Assert.Equal(new Vector3(0, 0, 7), player.position);
		Assert.False(shelf_.gameObject.activeSelf);
		Assert.True(MapSystemForLua.GetDoor("door_infirmary").GetOpenFlag());

		// Walking into the trigger again: its script sees its flag and does nothing.
		Walk("Ddown", () => player.position.z < 2);
		Assert.True(Play.Until(Idle));
		Assert.Equal(1, data.message_log_count);
	}

	[Fact]
	public void J22_Enemies()
	{
		GameData data = Enter("infirmary");
		Character ayumi = data.characters[0];
		Assert.True(GameObject.Find("MapSystem/EnemyRadar").activeSelf);
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma locale reads Lua's numbers all the same
		// The finally block restores the culture even if the assert fails, so other tests keep
		// theirs.
		try { Assert.Equal(1.2f, Haunted.Database.Enemy.ReadDatabase()[0].walk_speed); }
		finally { CultureInfo.CurrentCulture = culture; }

		// Standing in the enemy caller: its trap enemy charges from the side, hits once and is gone.
		MapTrapEnemyCharacter trap = MapTrapEnemyCharacter.GetEnemy("enemy_caller_infirmary_called_enemy");
		Assert.True(Play.Until(() => trap.dead));
		// After the trap's single hit: HP 90, black 5.
		Assert.Equal(new[] { 90, 5 }, new[] { ayumi.hp, ayumi.black });

		// The teacher sees the player ahead, chases and attacks; the radars show it close; the attack's sound moves the wave.
		Assert.True(Play.Until(() => ayumi.hp == 65));
		Assert.Equal(20, ayumi.black);
		Assert.Equal(0, GameObject.Find("MapSystem/EnemyRadar/Wave").GetComponent<tk2dSprite>().color.g);
		Assert.True(Enumerable.Range(0, 3).All(i => GameObject.Find("MapSystem/PlayerCharacter/Radar/radar[" + i + "]") != null));
		// The teacher's attack sound, which must be playing, is fed to the wave.
		wave_.AddAudioSource(Object.FindObjectsOfType<AudioSource>().First(s => s.isPlaying && s.clip.name == "SE_ATTACK"));
		Play.Frames(2);
		Vector3[] line = wave_.GetComponent<MeshFilter>().mesh.vertices;
		// The mesh is read in groups of 4 vertices; a group whose first two y values sum beyond
		// 0.5 shows the wave moved.
		Assert.Contains(Enumerable.Range(0, line.Length / 4), i => Mathf.Abs(line[4 * i].y + line[4 * i + 1].y) > 0.5f);

		// Blood at half health, noise at half black.
		Assert.True(Play.Until(() => GameObject.Find("MapSystem/DispBlood/ef_edge_blood_00") != null));
		Assert.True(ayumi.hp <= 50);
		Assert.True(Play.Until(() => Camera.main.GetComponent<NoiseEffect>().enabled));
		Assert.True(ayumi.black >= 50);
	}
}
