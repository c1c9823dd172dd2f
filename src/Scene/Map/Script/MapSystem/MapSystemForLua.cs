/*
 * Static entry points for Lua scripts. Each one forwards to the MapSystem singleton, the main
 * camera or a scene lookup. The private constructor keeps the class from being instantiated.
 * Lookups log and return null when the named object is missing, so scripts must handle null
 * results.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;

namespace Scene.Map {
public class MapSystemForLua {
	private MapSystemForLua() {
	}

	public static string GetLoadedSceneName() {
		return Application.loadedLevelName;
	}

	public static void ChangePlayerCharacter( int index ) {
		MapSystem.Instance().ChangePlayerCharacter( index );
	}
	public static void RefreshPlayerCharacter() {
		MapSystem.Instance().RefreshPlayerCharacter();
	}
	/// <summary>
	/// Reads the raw Lua stack: argument 1 is a position vector and argument 2 a direction number.
	/// SetTop(0) clears the stack, and returning 0 means no values are pushed back to Lua.
	/// </summary>
	[MkLuaDynamicBind]
	public static int SetPlayerCharacterFirstPosition( UniLua.ILuaState lua ) {
		Vector3 position = Adventure.Vector3.Get(lua, 1);
		float direction = (float)lua.ToNumber(2);
		lua.SetTop(0);
		MapSystem.Instance().SetPlayerCharacterFirstPosition( position, direction );
		return 0;
	}
	public static void SetPlayerCharacterFlashlightObject( string name ) {
		MapSystem.Instance().player_character.SetFlashlightObject( name );
	}
	public static void SetDispBloodActive( bool active ) {
		MapSystem.Instance().SetDispBloodActive( active );
	}
	public static void SetDispNoiseActive( bool active ) {
		MapSystem.Instance().SetDispNoiseActive( active );
	}
	public static MapNpcForLua GetNpc( string name ) {
		Debug.Log( "GetNpc(" + name + ")" );
		MapNpcForLua npc = null;
		// GameObject.Find matches by name among active objects only, so an inactive NPC is
		// reported as not found.
		GameObject game_object = GameObject.Find( name );
		if( game_object != null ) {
			npc = game_object.GetComponent<MapNpcForLua>();
		} else {
			Debug.Log( "GetNpc(string) error:\"" + name + "\" not found." );
		}
		return npc;
	}
	public static MapDoor GetDoor( string name ) {
		Debug.Log( "GetDoor(" + name + ")" );
		System.Collections.Generic.List<MapDoor> door_list = MapSystem.Instance().map_door_list;
		MapDoor door = null;
		// Searches MapSystem's door list rather than the scene; the first door with that name
		// wins.
		foreach( MapDoor it in door_list ) {
			if( it.name == name ) {
				door = it;
				break;
			}
		}
		if( door == null ) {
			Debug.Log( "GetDoor(string) error:\"" + name + "\" not found." );
		}
		return door;
	}
	public static MapSwitchAnimation GetSwitchAnimation( string name ) {
		MapSwitchAnimation switch_animation = null;
		GameObject game_object = GameObject.Find( name );
		if( game_object != null ) {
			switch_animation = MapSwitchAnimation.GetOrAddComponent( game_object );
			// A null result is logged as the object lacking an Animator.
			if( switch_animation == null ) {
				Debug.Log( "GetSwitchAnimation(string) error:\"" + name + "\" doesn't have Animator." );
			}
		} else {
			Debug.Log( "GetSwitchAnimation(string) error:\"" + name + "\" not found." );
		}
		return switch_animation;
	}

	public static void SealEnemyCharacterAcrossSceneToPlayer( bool seal ) {
		MapSystem.Instance().seal_enemy_character_across_scene_to_player = seal;
	}

	public static void SetLurkingPlayer( bool enabled ) {
		MapSystem.Instance().is_lurking_player = enabled;
	}
	public static bool IsLurkingPlayer() {
		return MapSystem.Instance().is_lurking_player;
	}
	public static void SetEnemyRadarVisible( bool visible ) {
		MapSystem.Instance().SetEnemyRaderVisible( visible );
	}
	public static void AddEnemyRaderWave( float distance ) {
		MapSystem.Instance().AddEnemyRaderWave( distance );
	}

	public static void SetProhibitChangeCharacter( bool value ) {
		MapSystem.Instance().prohibit_change_character = value;
	}

	public static void SetProhibitOpenMenu( bool value ) {
		MapSystem.Instance().prohibit_open_menu = value;
	}

	public static void SetProhibitPlayerUpdate( bool value ) {
		MapSystem.Instance().prohibit_player_update = value;
	}

	public static void SetMapCameraBehaviourEnabled( bool value ) {
		Camera camera = Camera.main;
		// Does nothing, without logging, when there is no main camera or it has no
		// MapCameraBehaviour.
		if( camera != null ) {
			MapCameraBehaviour map_camera_behaviour = camera.GetComponent<MapCameraBehaviour>();
			if( map_camera_behaviour != null ) {
				map_camera_behaviour.enabled = value;
			}
		}
	}
}
}
