/*
 * Registers the static SystemForLua API as a Lua library covering scene loading, system and game
 * data, save parameters and saving, movie playback, the item list, and, through direct bindings,
 * AwardTrophy and world/screen point conversion. Every glue here is static: arguments start at
 * index 1 and no wrapper table or "this" is read. Actions such as LoadScene, SaveGameData and
 * OpenItemList return nothing, while separate boolean queries such as IsSceneLoading, IsSaving and
 * IsCloseItemList report state. GetSystemData and GetGameData hand their results to the SystemData
 * and GameData bindings for wrapping.
 */
using System;
using Scene.Map;
using UnityEngine;
using Haunted;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_SystemForLua : MkLuaLibInterface
{
    public LuaBind_SystemForLua ()
    {
    }

    public string LibName {
		get { return "SystemForLua"; }
	}
	
	public Type BaseType {
		get { return typeof(SystemForLua); }
	}
	
	public int OpenLib(ILuaState lua)
	{
		lua.SetTop(0);
		NameFuncPair[] funcs = new NameFuncPair[] 
		{
			new NameFuncPair("LoadScene", LoadScene_Glue),
            new NameFuncPair("IsSceneLoading", IsSceneLoading_Glue),
            new NameFuncPair("IsSceneLoadFading", IsSceneLoadFading_Glue),
            new NameFuncPair("GetSystemData", GetSystemData_Glue),
            new NameFuncPair("GetGameData", GetGameData_Glue),
            new NameFuncPair("SetSaveSlotParam", SetSaveSlotParam_Glue),
            new NameFuncPair("SaveSystemData", SaveSystemData_Glue),
            new NameFuncPair("SaveGameData", SaveGameData_Glue),
            new NameFuncPair("IsSaving", IsSaving_Glue),
            new NameFuncPair("IsSuccessLastSaved", IsSuccessLastSaved_Glue),
            new NameFuncPair("PlayMovie", PlayMovie_Glue),
            new NameFuncPair("OpenItemList", OpenItemList_Glue),
            new NameFuncPair("IsCloseItemList", IsCloseItemList_Glue),
            new NameFuncPair("GetSelectEventItemId", GetSelectEventItemId_Glue),
            new NameFuncPair("AwardTrophy", SystemForLua.AwardTrophy),
            new NameFuncPair("WorldToScreenPoint", SystemForLua.WorldToScreenPoint),
            new NameFuncPair("ScreenToWorldPoint", SystemForLua.ScreenToWorldPoint)
		};
		
		lua.L_NewLib (funcs);
		
		// The library is made its own __index so wrappers from PushInstance can reach these
		// functions as well.
		lua.PushValue (1);
		lua.SetField (1, "__index");
		
		return 1;
	}
    
    /// <summary>
    /// Wraps a SystemForLua object the same way as the other bindings, although every function
    /// registered here is static and none reads "this".
    /// </summary>
    public static void PushInstance (ILuaState lua, SystemForLua instance)
    {
        lua.NewTable ();
		lua.PushLightUserData (instance);
		lua.SetField (-2, "this");
		
		lua.GetGlobal ("SystemForLua");
		lua.SetMetaTable (-2);
    }
	
	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance (lua, (SystemForLua)instance);
	}
	
    
    // LoadScene
    public static int LoadScene_Glue (ILuaState lua)
    {
	    // There is no IsTable check, so argument 1 is the scene path and these functions are
	    // called with a dot; a colon call would put the library table in argument 1 instead.
	    System.String scenePath = lua.ToString(1);
        SystemForLua.LoadScene(scenePath);

        lua.SetTop (0);

        return 0;
    }

    // IsSceneLoading
    public static int IsSceneLoading_Glue (ILuaState lua)
    {
        System.Boolean ret = SystemForLua.IsSceneLoading();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // IsSceneLoadFading
    public static int IsSceneLoadFading_Glue (ILuaState lua)
    {
        System.Boolean ret = SystemForLua.IsSceneLoadFading();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // GetSystemData
    public static int GetSystemData_Glue (ILuaState lua)
    {
        Haunted.SystemDataForLua ret = SystemForLua.GetSystemData();

        lua.SetTop (0);

        if (ret == null) {
			lua.PushNil ();
        } else {
			// Wrapping is delegated to the SystemData binding so the returned table gets that
			// library's methods rather than SystemForLua's. The same applies to GameData below.
			LuaBind_SystemData.PushInstance (lua, ret);
        }

        return 1;
    }

    // GetGameData
    public static int GetGameData_Glue (ILuaState lua)
    {
        Haunted.GameDataForLua ret = SystemForLua.GetGameData();

        lua.SetTop (0);

        if (ret == null) {
			lua.PushNil ();
        } else {
			LuaBind_GameData.PushInstance (lua, ret);
        }

        return 1;
    }

    // SetSaveSlotParam
    public static int SetSaveSlotParam_Glue (ILuaState lua)
    {
	    // Four strings are read by position, 1 to 4, in the same order SetSaveSlotParam takes
	    // them. No argument count or type is checked here.
	    String saveServiceName = lua.ToString(1);
        String saveDataTitle = lua.ToString(2);
        String saveDataSubTitle = lua.ToString(3);
        String saveDataDetail = lua.ToString(4);
        SystemForLua.SetSaveSlotParam(saveServiceName, saveDataTitle, saveDataSubTitle, saveDataDetail);

        lua.SetTop (0);

        return 0;
    }

    // SaveSystemData
    public static int SaveSystemData_Glue (ILuaState lua)
    {
        // No value is pushed and 0 results are returned. Scripts read save state through the
        // separate queries IsSaving and IsSuccessLastSaved.
        SystemForLua.SaveSystemData();

        lua.SetTop (0);

        return 0;
    }

    // SaveGameData
    public static int SaveGameData_Glue (ILuaState lua)
    {
        SystemForLua.SaveGameData();

        lua.SetTop (0);

        return 0;
    }

    // IsSaving
    public static int IsSaving_Glue (ILuaState lua)
    {
        System.Boolean ret = SystemForLua.IsSaving();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // IsSuccessLastSaved
    public static int IsSuccessLastSaved_Glue (ILuaState lua)
    {
        System.Boolean ret = SystemForLua.IsSuccessLastSaved();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // PlayMovie
    public static int PlayMovie_Glue (ILuaState lua)
    {
	    String sequence = lua.ToString(1);
        SystemForLua.PlayMovie(sequence);

        lua.SetTop (0);

        return 0;
    }

    // OpenItemList
    public static int OpenItemList_Glue (ILuaState lua)
    {
	    // isEvent uses Lua truthiness, so OpenItemList() with no argument passes false.
	    System.Boolean isEvent = lua.ToBoolean(1);
        SystemForLua.OpenItemList(isEvent);

        lua.SetTop (0);

        return 0;
    }

    // IsCloseItemList
    public static int IsCloseItemList_Glue (ILuaState lua)
    {
        System.Boolean ret = SystemForLua.IsCloseItemList();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // GetSelectEventItemId
    public static int GetSelectEventItemId_Glue (ILuaState lua)
    {
        // The item id string is returned unchanged as the single Lua result.
        System.String ret = SystemForLua.GetSelectEventItemId();

        lua.SetTop (0);
		lua.PushString (ret);

        return 1;
    }


}
