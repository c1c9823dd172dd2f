/*
 * Exposes AudioSourceForLua objects to Lua as tables that carry the C# object under the "this" key
 * and use the library table as their metatable. OpenLib builds that library table and makes it its
 * own __index, so a call such as src:Stop() on an instance finds the glue function by name. Each
 * glue function checks that its first argument is such a table, pulls the wrapped object out,
 * calls it and pushes any result. Instance lookups depend on the library table being reachable as
 * the global "AudioSource".
 */
using System;

using UniLua;

using Haunted;

public class LuaBind_AudioSourceForLua : TaldaDor.MkGo.Lua.MkLuaLibInterface
{
	#region Open
	public LuaBind_AudioSourceForLua()
	{
	}

	public string LibName
	{
		get { return "AudioSource"; }
	}

	public Type BaseType
	{
		get { return typeof(AudioSourceForLua); }
	}

	public int OpenLib(ILuaState lua)
	{
		// Setup lib.
		lua.SetTop(0);
		NameFuncPair[] _funcs = new NameFuncPair[]
		{
			new NameFuncPair("Stop", Stop_Glue),
			new NameFuncPair("IsPlaying", IsPlaying_Glue),
			new NameFuncPair("GetLength", GetLength_Glue),
			new NameFuncPair("SetVolume", SetVolume_Glue),
			new NameFuncPair("IsLoading", IsLoading_Glue),
			new NameFuncPair("New", __New_Glue),
		};
		lua.L_NewLib(_funcs);

		// Get metatable.
		lua.PushValue(1);
		// SetField pops the copy pushed just before and stores it as table.__index = table, which
		// leaves only the library table at index 1; returning 1 hands that table back.
		lua.SetField(1, "__index");

		return 1;
	}

	public static void PushInstance(ILuaState lua, AudioSourceForLua instance)
	{
		// Net effect is one extra stack slot: storing the field pops the userdata and SetMetaTable
		// pops the fetched global, so only the new table remains on top.
		lua.NewTable();
		lua.PushLightUserData(instance);
		lua.SetField(-2, "this");
		lua.GetGlobal("AudioSource");
		lua.SetMetaTable(-2);
	}

	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance(lua, (AudioSourceForLua)instance);
	}
	#endregion




	#region ExportFunctions

	public static int __New_Glue(ILuaState lua)
	{
		// The wrapper is read before SetTop(0) discards the arguments, and the direct cast
		// requires an AudioSourceWrapper at index 1.
		AudioSourceWrapper _audioSourceWrapper = (AudioSourceWrapper)lua.ToObject(1);

		lua.SetTop(0);
		lua.NewTable();
		lua.PushLightUserData(new AudioSourceForLua(_audioSourceWrapper));
		lua.SetField(1, "this");
		lua.GetGlobal("AudioSource");
		lua.SetMetaTable(1);
		return 1;
	}

	public static int Stop_Glue(ILuaState lua)
	{
		// Under colon-call syntax index 1 holds the instance table; a call that passes no table
		// there stops with a Lua error instead of reaching the wrapped object.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("Stop is function not static.");
		}
		lua.GetField(1,  "this");
		AudioSourceForLua self = lua.ToObject(-1) as AudioSourceForLua;
		// Popping "this" restores the stack, so argument positions still match the caller's
		// values.
		lua.Pop(1);

		self.Stop();

		lua.SetTop(0);
		return 0;
	}

	public static int IsPlaying_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("IsPlaying is function not static.");
		}
		lua.GetField(1,  "this");
		AudioSourceForLua self = lua.ToObject(-1) as AudioSourceForLua;
		lua.Pop(1);

		bool result = self.IsPlaying();

		lua.SetTop(0);
		lua.PushBoolean(result);
		return 1;
	}

	public static int GetLength_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("GetLength is function not static.");
		}
		lua.GetField(1,  "this");
		AudioSourceForLua self = lua.ToObject(-1) as AudioSourceForLua;
		lua.Pop(1);

		float result = self.GetLength();

		lua.SetTop(0);
		lua.PushNumber(result);
		return 1;
	}

	public static int SetVolume_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("SetVolume is function not static.");
		}
		lua.GetField(1,  "this");
		AudioSourceForLua self = lua.ToObject(-1) as AudioSourceForLua;
		lua.Pop(1);

		// Volume sits at index 2 because the instance occupies index 1; the Lua double is narrowed
		// to float.
		float volume = (float)lua.ToNumber(2);

		self.SetVolume(volume);

		lua.SetTop(0);
		return 0;
	}

	public static int IsLoading_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1))
		{
			return lua.L_Error("IsLoading is function not static.");
		}
		lua.GetField(1,  "this");
		AudioSourceForLua self = lua.ToObject(-1) as AudioSourceForLua;
		lua.Pop(1);

		bool result = self.IsLoading();

		lua.SetTop(0);
		lua.PushBoolean(result);
		return 1;
	}

	#endregion
}
