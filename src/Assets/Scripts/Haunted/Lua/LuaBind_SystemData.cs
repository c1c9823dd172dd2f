/*
 * Exposes SystemDataForLua to Lua as the "SystemData" library, using the same scheme as the other
 * bindings: a table holds the wrapped object under "this", and its metatable is the library
 * itself. New wraps a SystemData supplied as argument 1. The eight getters take no arguments
 * beyond the instance. Each returns one FlagsForLua, which LuaBind_Flags.PushInstance turns into a
 * flags instance table, or nil when the getter returns null.
 */
using System;

using UniLua;

using Haunted;

public class LuaBind_SystemData : TaldaDor.MkGo.Lua.MkLuaLibInterface
{
	#region Open
	public LuaBind_SystemData()
	{
	}

	public string LibName
	{
		get { return "SystemData"; }
	}

	public Type BaseType
	{
		get { return typeof(SystemDataForLua); }
	}

	public int OpenLib(ILuaState lua)
	{
		// Setup lib.
		lua.SetTop(0);
		NameFuncPair[] _funcs = new NameFuncPair[]
		{
			new NameFuncPair("GetChapterFlags", GetChapterFlags_Glue),
			new NameFuncPair("GetNameTagFlags", GetNameTagFlags_Glue),
			new NameFuncPair("GetEndingFlags", GetEndingFlags_Glue),
			new NameFuncPair("GetAlbumFlags", GetAlbumFlags_Glue),
			new NameFuncPair("GetBgmFlags", GetBgmFlags_Glue),
			new NameFuncPair("GetBinauralVoiceFlags", GetBinauralVoiceFlags_Glue),
			new NameFuncPair("GetCastMessageFlags", GetCastMessageFlags_Glue),
			new NameFuncPair("GetBasicKnowladgeFlags", GetBasicKnowladgeFlags_Glue),
			new NameFuncPair("New", __New_Glue),
		};
		lua.L_NewLib(_funcs);

		// Get metatable.
		lua.PushValue(1);
		// The library table becomes its own __index, so SystemData instance tables resolve these
		// getters by name.
		lua.SetField(1, "__index");

		return 1;
	}

	public static void PushInstance(ILuaState lua, SystemDataForLua instance)
	{
		// Leaves the new instance table on top of the stack, one slot above where the stack
		// started.
		lua.NewTable();
		lua.PushLightUserData(instance);
		lua.SetField(-2, "this");
		lua.GetGlobal("SystemData");
		lua.SetMetaTable(-2);
	}

	public void PushInstance(ILuaState lua, object instance)
	{
		// Untyped overload for the interface; the cast throws on an object of another type.
		PushInstance(lua, (SystemDataForLua)instance);
	}
	#endregion




	#region ExportFunctions

	public static int __New_Glue(ILuaState lua)
	{
		// Argument 1 must be a SystemData and is read before SetTop(0) clears the stack.
		SystemData _systemData = (SystemData)lua.ToObject(1);

		lua.SetTop(0);
		lua.NewTable();
		lua.PushLightUserData(new SystemDataForLua(_systemData));
		lua.SetField(1, "this");
		lua.GetGlobal("SystemData");
		// After SetTop(0) the new table is at index 1, so it can be addressed absolutely here.
		lua.SetMetaTable(1);
		return 1;
	}

	public static int GetChapterFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			// Rejects calls whose first argument is not a table, such as a dot call with no
			// instance passed.
			return lua.L_Error("GetChapterFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		// Popping "this" returns the stack to the caller's arguments before the getter runs.
		lua.Pop(1);

		FlagsForLua result = self.GetChapterFlags();

		lua.SetTop(0);
		// Clearing first and then pushing either nil or a flags table leaves exactly the one value
		// the return count promises.
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetNameTagFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetNameTagFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		lua.Pop(1);

		FlagsForLua result = self.GetNameTagFlags();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetEndingFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetEndingFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		lua.Pop(1);

		// Same receiver check, lookup and null-to-nil handling as GetChapterFlags; only the getter
		// differs.
		FlagsForLua result = self.GetEndingFlags();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetAlbumFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetAlbumFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		lua.Pop(1);

		FlagsForLua result = self.GetAlbumFlags();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetBgmFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetBgmFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		lua.Pop(1);

		// Same getter pattern as the ones above.
		FlagsForLua result = self.GetBgmFlags();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetBinauralVoiceFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetBinauralVoiceFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		lua.Pop(1);

		FlagsForLua result = self.GetBinauralVoiceFlags();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetCastMessageFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetCastMessageFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		lua.Pop(1);

		// Same getter pattern as the ones above.
		FlagsForLua result = self.GetCastMessageFlags();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetBasicKnowladgeFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetBasicKnowladgeFlags is function not static.");
		}
		lua.GetField(1,  "this");
		SystemDataForLua self = lua.ToObject(-1) as SystemDataForLua;
		lua.Pop(1);

		// The last getter follows the same pattern: one flags table or nil is returned.
		FlagsForLua result = self.GetBasicKnowladgeFlags();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_Flags.PushInstance(lua, result);
		}
		return 1;
	}

	#endregion
}
