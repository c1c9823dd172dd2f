/*
 * Exposes GameDataForLua to Lua as the "GameData" library. Its table doubles as the metatable of
 * instance tables, which hold the wrapped object under "this". New wraps a GameData passed as its
 * first argument. Every other function expects colon syntax, so index 1 is the instance and the
 * real arguments begin at index 2. Each glue function reads its arguments, calls the matching
 * GameDataForLua method, clears the stack and pushes at most one result. Character and flag
 * results go through LuaBind_Character and LuaBind_Flags, so they reach Lua as their own instance
 * tables or as nil.
 */
using System;

using UniLua;

using Haunted;

public class LuaBind_GameData : TaldaDor.MkGo.Lua.MkLuaLibInterface
{
	#region Open
	public LuaBind_GameData()
	{
	}

	public string LibName
	{
		get { return "GameData"; }
	}

	public Type BaseType
	{
		get { return typeof(GameDataForLua); }
	}

	public int OpenLib(ILuaState lua)
	{
		// Setup lib.
		lua.SetTop(0);
		NameFuncPair[] _funcs = new NameFuncPair[]
		{
			new NameFuncPair("GetChapterName", GetChapterName_Glue),
			new NameFuncPair("AddCharacter", AddCharacter_Glue),
			new NameFuncPair("RemoveCharacter", RemoveCharacter_Glue),
			new NameFuncPair("GetCharacter", GetCharacter_Glue),
			new NameFuncPair("GetCurrentCharacter", GetCurrentCharacter_Glue),
			new NameFuncPair("GetCharacterCount", GetCharacterCount_Glue),
			new NameFuncPair("AddItem", AddItem_Glue),
			new NameFuncPair("RemoveItem", RemoveItem_Glue),
			new NameFuncPair("SearchItem", SearchItem_Glue),
			new NameFuncPair("AddMessageLog", AddMessageLog_Glue),
			new NameFuncPair("ClearMessageLog", ClearMessageLog_Glue),
			new NameFuncPair("GetFlashlightEnable", GetFlashlightEnable_Glue),
			new NameFuncPair("SetFlashlightEnable", SetFlashlightEnable_Glue),
			new NameFuncPair("GetMaxFlashlightBattery", GetMaxFlashlightBattery_Glue),
			new NameFuncPair("GetFlashlightBattery", GetFlashlightBattery_Glue),
			new NameFuncPair("SetFlashlightBattery", SetFlashlightBattery_Glue),
			new NameFuncPair("AddFlashlightBattery", AddFlashlightBattery_Glue),
			new NameFuncPair("GetAdventureFlags", GetAdventureFlags_Glue),
			new NameFuncPair("New", __New_Glue),
		};
		lua.L_NewLib(_funcs);

		// Get metatable.
		lua.PushValue(1);
		// Making the library its own __index lets instance tables built by PushInstance or New
		// find these functions by name.
		lua.SetField(1, "__index");

		return 1;
	}

	public static void PushInstance(ILuaState lua, GameDataForLua instance)
	{
		// Addresses the table relative to the top (-2) so it works on a stack that already holds
		// values, unlike New, which clears the stack first and can use absolute index 1.
		lua.NewTable();
		lua.PushLightUserData(instance);
		lua.SetField(-2, "this");
		lua.GetGlobal("GameData");
		lua.SetMetaTable(-2);
	}

	public void PushInstance(ILuaState lua, object instance)
	{
		// Satisfies the interface's untyped overload; the cast throws if handed an object of
		// another type.
		PushInstance(lua, (GameDataForLua)instance);
	}
	#endregion




	#region ExportFunctions

	public static int __New_Glue(ILuaState lua)
	{
		// The GameData is taken before SetTop(0) discards the arguments; the direct cast requires
		// a GameData at index 1.
		GameData _gameData = (GameData)lua.ToObject(1);

		lua.SetTop(0);
		lua.NewTable();
		lua.PushLightUserData(new GameDataForLua(_gameData));
		lua.SetField(1, "this");
		lua.GetGlobal("GameData");
		lua.SetMetaTable(1);
		return 1;
	}

	public static int GetChapterName_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			// Only a non-table first argument is rejected here, for example
			// GameData.GetChapterName() called with nothing passed.
			return lua.L_Error("GetChapterName is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		// Popping the fetched "this" restores the stack, so later positional reads still line up
		// with the caller's arguments.
		lua.Pop(1);

		string result = self.GetChapterName();

		lua.SetTop(0);
		lua.PushString(result);
		return 1;
	}

	public static int AddCharacter_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("AddCharacter is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// The character name is the first real parameter, at index 2, after the instance.
		string characterName = lua.ToString(2);

		self.AddCharacter(characterName);

		lua.SetTop(0);
		return 0;
	}

	public static int RemoveCharacter_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("RemoveCharacter is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		string characterName = lua.ToString(2);

		self.RemoveCharacter(characterName);

		lua.SetTop(0);
		return 0;
	}

	public static int GetCharacter_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetCharacter is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// The id arrives as a Lua integer.
		int id = lua.ToInteger(2);

		CharacterForLua result = self.GetCharacter(id);

		lua.SetTop(0);
		// A null character is pushed as nil so scripts can test it with a plain if; both branches
		// leave exactly one value to match the return count of 1.
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			// LuaBind_Character builds the same kind of instance table as this class does, with
			// its own library global as metatable.
			LuaBind_Character.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetCurrentCharacter_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetCurrentCharacter is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		CharacterForLua result = self.GetCurrentCharacter();

		lua.SetTop(0);
		if(result == null)
		{
			lua.PushNil();
		}
		else
		{
			// Same null-to-nil handling as GetCharacter, for the current character.
			LuaBind_Character.PushInstance(lua, result);
		}
		return 1;
	}

	public static int GetCharacterCount_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetCharacterCount is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		int result = self.GetCharacterCount();

		lua.SetTop(0);
		// The count is pushed as a Lua integer.
		lua.PushInteger(result);
		return 1;
	}

	public static int AddItem_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("AddItem is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// Item name at index 2; AddItem, RemoveItem and SearchItem all take it the same way.
		string itemName = lua.ToString(2);

		self.AddItem(itemName);

		lua.SetTop(0);
		return 0;
	}

	public static int RemoveItem_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("RemoveItem is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		string itemName = lua.ToString(2);

		self.RemoveItem(itemName);

		lua.SetTop(0);
		return 0;
	}

	public static int SearchItem_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("SearchItem is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		string itemName = lua.ToString(2);

		int result = self.SearchItem(itemName);

		lua.SetTop(0);
		// The integer from SearchItem is returned to Lua unchanged.
		lua.PushInteger(result);
		return 1;
	}

	public static int AddMessageLog_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("AddMessageLog is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// Name, message and voice id occupy indices 2 to 4, in that order, after the instance.
		string name = lua.ToString(2);
		string message = lua.ToString(3);
		string voiceId = lua.ToString(4);

		self.AddMessageLog(name, message, voiceId);

		lua.SetTop(0);
		return 0;
	}

	public static int ClearMessageLog_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("ClearMessageLog is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// Takes no arguments beyond the instance.
		self.ClearMessageLog();

		lua.SetTop(0);
		return 0;
	}

	public static int GetFlashlightEnable_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetFlashlightEnable is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		bool result = self.GetFlashlightEnable();

		lua.SetTop(0);
		lua.PushBoolean(result);
		return 1;
	}

	public static int SetFlashlightEnable_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("SetFlashlightEnable is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// Lua truthiness applies: only nil or false disable, so a script passing 0 enables the
		// flashlight.
		bool isEnable = lua.ToBoolean(2);

		self.SetFlashlightEnable(isEnable);

		lua.SetTop(0);
		return 0;
	}

	public static int GetMaxFlashlightBattery_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetMaxFlashlightBattery is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// The float is widened to a Lua number; no precision is lost in that direction.
		float result = self.GetMaxFlashlightBattery();

		lua.SetTop(0);
		lua.PushNumber(result);
		return 1;
	}

	public static int GetFlashlightBattery_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetFlashlightBattery is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		float result = self.GetFlashlightBattery();

		lua.SetTop(0);
		lua.PushNumber(result);
		return 1;
	}

	public static int SetFlashlightBattery_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("SetFlashlightBattery is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// ToNumber returns a double that is narrowed to float, so 0.1 becomes the nearest float,
		// about 0.100000001.
		float battery = (float)lua.ToNumber(2);

		self.SetFlashlightBattery(battery);

		lua.SetTop(0);
		return 0;
	}

	public static int AddFlashlightBattery_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("AddFlashlightBattery is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		// The amount added goes through the same double-to-float narrowing as
		// SetFlashlightBattery.
		float battery = (float)lua.ToNumber(2);

		self.AddFlashlightBattery(battery);

		lua.SetTop(0);
		return 0;
	}

	public static int GetAdventureFlags_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetAdventureFlags is function not static.");
		}
		lua.GetField(1,  "this");
		GameDataForLua self = lua.ToObject(-1) as GameDataForLua;
		lua.Pop(1);

		FlagsForLua result = self.GetAdventureFlags();

		lua.SetTop(0);
		// A null flags object becomes nil; otherwise LuaBind_Flags wraps it so scripts can call
		// flag methods on it.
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
