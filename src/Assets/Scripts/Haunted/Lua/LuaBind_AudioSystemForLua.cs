/*
 * Exposes audio controls to Lua as the "Audio" library. Apart from New, every entry either
 * forwards to a static AudioSystemForLua member or is one, without reading a receiver, so scripts
 * call them with dot syntax and their arguments start at index 1. New still builds an instance
 * table whose metatable is the library table.
 */
using System;

using UniLua;

using Haunted;

public class LuaBind_AudioSystemForLua : TaldaDor.MkGo.Lua.MkLuaLibInterface
{
	#region Open
	public LuaBind_AudioSystemForLua()
	{
	}

	public string LibName
	{
		get { return "Audio"; }
	}

	public Type BaseType
	{
		get { return typeof(AudioSystemForLua); }
	}

	public int OpenLib(ILuaState lua)
	{
		// Setup lib.
		lua.SetTop(0);
		NameFuncPair[] _funcs = new NameFuncPair[]
		{
			new NameFuncPair("PlayBgm", PlayBgm_Glue),
			new NameFuncPair("StopBgm", StopBgm_Glue),
			new NameFuncPair("PauseBgm", PauseBgm_Glue),
			new NameFuncPair("ResumeBgm", ResumeBgm_Glue),
			new NameFuncPair("CheckPlayBgm", CheckPlayBgm_Glue),
			new NameFuncPair("PlaySystem", PlaySystem_Glue),
			new NameFuncPair("PlaySe", AudioSystemForLua.PlaySe),
			new NameFuncPair("StopSe", StopSe_Glue),
			new NameFuncPair("PlayVoice", AudioSystemForLua.PlayVoice),
			new NameFuncPair("StopVoice", StopVoice_Glue),
			new NameFuncPair("New", __New_Glue),
		};
		// L_NewLib leaves the new table at index 1, which the following __index assignment refers
		// to.
		lua.L_NewLib(_funcs);

		// Get metatable.
		lua.PushValue(1);
		lua.SetField(1, "__index");

		return 1;
	}

	public static void PushInstance(ILuaState lua, AudioSystemForLua instance)
	{
		lua.NewTable();
		lua.PushLightUserData(instance);
		lua.SetField(-2, "this");
		lua.GetGlobal("Audio");
		lua.SetMetaTable(-2);
	}

	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance(lua, (AudioSystemForLua)instance);
	}
	#endregion




	#region ExportFunctions

	public static int __New_Glue(ILuaState lua)
	{
		lua.SetTop(0);
		lua.NewTable();
		// The new AudioSystemForLua takes no arguments, and none of the other glue functions here
		// read the wrapped object.
		lua.PushLightUserData(new AudioSystemForLua());
		lua.SetField(1, "this");
		lua.GetGlobal("Audio");
		lua.SetMetaTable(1);
		return 1;
	}

	public static int PlayBgm_Glue(ILuaState lua)
	{
		string _name = lua.ToString(1);
		// ToBoolean follows Lua truthiness, so an omitted loop argument reads as false and any
		// value other than nil or false reads as true.
		bool _loop = lua.ToBoolean(2);

		AudioSystemForLua.PlayBgm(_name, _loop);

		lua.SetTop(0);
		return 0;
	}

	public static int StopBgm_Glue(ILuaState lua)
	{
		AudioSystemForLua.StopBgm();

		lua.SetTop(0);
		return 0;
	}

	public static int PauseBgm_Glue(ILuaState lua)
	{
		AudioSystemForLua.PauseBgm();

		lua.SetTop(0);
		return 0;
	}

	public static int ResumeBgm_Glue(ILuaState lua)
	{
		AudioSystemForLua.ResumeBgm();

		lua.SetTop(0);
		return 0;
	}

	public static int CheckPlayBgm_Glue(ILuaState lua)
	{
		string _name = lua.ToString(1);

		// Returns exactly one boolean after the stack is cleared.
		bool result = AudioSystemForLua.CheckPlayBgm(_name);

		lua.SetTop(0);
		lua.PushBoolean(result);
		return 1;
	}

	public static int PlaySystem_Glue(ILuaState lua)
	{
		// The numeric type is passed to PlaySystem as-is; this binding does not range-check it.
		int _systemSEType = lua.ToInteger(1);

		AudioSystemForLua.PlaySystem(_systemSEType);

		lua.SetTop(0);
		return 0;
	}

	public static int StopSe_Glue(ILuaState lua)
	{
		AudioSystemForLua.StopSe();

		lua.SetTop(0);
		return 0;
	}

	public static int StopVoice_Glue(ILuaState lua)
	{
		AudioSystemForLua.StopVoice();

		lua.SetTop(0);
		return 0;
	}

	#endregion
}
