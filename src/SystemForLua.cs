/*
 * Static functions Lua scripts call to reach game systems: scene loading and its state through
 * Common, system and game data wrappers, saving through SaveLoadController, movie playback, the
 * item list, trophies and camera point conversion. Most of them forward a single call. The three
 * MkLuaDynamicBind functions are raw Lua functions that read arguments from the stack, clear it
 * and push their results. The private constructor leaves the static members as the only way in.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;
using Haunted;
using Scene.Map;

//
// Lua用のシステム関数(Common, MapSystem, SaveLoadController, PlayMovieMain, LuaItemList, SonyNp の窓口)
//
public class SystemForLua
{
	private SystemForLua() {}

	public static void LoadScene(string scene_path)
	{
		Common.Instance().LoadLevel(scene_path);
	}

	public static bool IsSceneLoading()
	{
		return Common.Instance().is_level_loading;
	}

	public static bool IsSceneLoadFading()
	{
		return Common.Instance().is_level_load_fading;
	}

	public static SystemDataForLua GetSystemData()
	{
		return new SystemDataForLua(Common.Instance().system_data);
	}

	public static GameDataForLua GetGameData()
	{
		return new GameDataForLua(Common.Instance().game_data);
	}

	// save_service_name はセーブのアイコン(SaveLoadController.SetSlotParam)
	public static void SetSaveSlotParam(string save_service_name, string title, string sub_title, string detail)
	{
		SaveLoadController.Instance().SetSlotParam(save_service_name, title, sub_title, detail);
	}

	public static void SaveSystemData()
	{
		SaveLoadController.Instance().CallSaveForSystemData();
	}

	// マップ上なら現在地もゲームデータに保存してからセーブ
	public static void SaveGameData()
	{
		MapSystem map_system = MapSystem.Instance();
		// The current map state is written into game data only while MapSystem's object is active;
		// saving from elsewhere keeps the map data stored earlier.
		if (map_system.gameObject.activeSelf) {
			map_system.SaveMapData();
		}
		// Only queues the save; Lua polls IsSaving and IsSuccessLastSaved to learn when it ends
		// and whether it succeeded.
		SaveLoadController.Instance().CallSaveForGameData();
	}

	public static bool IsSaving()
	{
		// True while any save or load is queued or running, because IsBusy does not tell saves
		// from loads.
		return SaveLoadController.Instance().IsBusy();
	}

	public static bool IsSuccessLastSaved()
	{
		return SaveLoadController.Instance().IsSuccessLastDataSave();
	}

	// マップからムービーを再生して、終わったらマップの同じ場所に戻る
	public static void PlayMovie(string sequence)
	{
		MapSystem map_system = MapSystem.Instance();
		// Map data and trigger flags are stored before leaving the map, so the return after the
		// movie can restore them; the scene load comes last.
		map_system.SaveMapData();
		map_system.SaveTriggerFlag();
		PlayMovieMain.SetupToMapForLua(sequence, true, false);
		Common.Instance().LoadLevel("PlayMovie");
	}

	public static void OpenItemList(bool is_event)
	{
		LuaItemList.CreateObject(is_event);
	}

	public static bool IsCloseItemList()
	{
		return LuaItemList.IsClose();
	}

	public static string GetSelectEventItemId()
	{
		return LuaItemList.GetSelectEventItemId();
	}

	// AwardTrophy(トロフィー番号 or トロフィー名)
	[MkLuaDynamicBind]
	public static int AwardTrophy(ILuaState lua)
	{
		SonyNp sony_np = SonyNp.Instance();
		// A string argument is treated as a trophy name; any other type is read as an integer
		// trophy number.
		if (lua.Type(1) == LuaType.LUA_TSTRING) {
			sony_np.AwardTrophy(lua.ToString(1));
		} else {
			sony_np.AwardTrophy(lua.ToInteger(1));
		}
		lua.SetTop(0);
		return 0;
	}

	// WorldToScreenPoint(Vector3) -> Vector3 (Camera.main)
	[MkLuaDynamicBind]
	public static int WorldToScreenPoint(ILuaState lua)
	{
		// Camera.main is the enabled camera tagged MainCamera. In the result, z is the point's
		// distance in front of the camera.
		Vector3 point = Camera.main.WorldToScreenPoint(Adventure.Vector3.Get(lua, 1));
		lua.SetTop(0);
		Adventure.Vector3.Push(lua, point);
		return 1;
	}

	// ScreenToWorldPoint(Vector3) -> Vector3 (Camera.main)
	[MkLuaDynamicBind]
	public static int ScreenToWorldPoint(ILuaState lua)
	{
		// The input's z sets the depth in front of the camera; for a perspective camera, z 0
		// returns the camera's own position.
		Vector3 point = Camera.main.ScreenToWorldPoint(Adventure.Vector3.Get(lua, 1));
		lua.SetTop(0);
		Adventure.Vector3.Push(lua, point);
		return 1;
	}
}
