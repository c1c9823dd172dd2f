// The error paths of the Lua layer (MkLua, the generated glue) and the game data's party, log and save rules.
using Haunted;
using TaldaDor.MkGo.Lua;
using UnityEngine;
using Xunit;

public class RulesTests
{
	/// <summary>
	/// The leading "@" makes Lua report the chunk as Rules.lua, which the error text checks below
	/// rely on. The chunk runs in the shared state, so its globals stay for later tests.
	/// </summary>
	static MkLua Lua(string code)
	{
		MkLua lua = HauntedLua.Instance().lua;
		Assert.Equal(UniLua.ThreadStatus.LUA_OK, lua.LuaState.L_LoadBuffer(code, "@Rules.lua"));
		lua.LuaState.Call(0, 0);
		return lua;
	}

	[Fact]
	public void Lua_CallErrors()
	{
		Play.Boot();
		MkLua lua = Lua("function RulesFail(x) error('bad ' .. x) end\nfunction RulesOk(x) return x * 2 end");
		// Records the stack top to check at the end that failed calls leave nothing behind.
		int top = lua.LuaState.GetTop();
		Assert.Equal(MkLua.LuaFuncCallResult.FunctionNotfound, lua.CallLuaFunction("RulesMissing"));
		Assert.Contains("RulesMissing", lua.LastErrorText);
		Assert.Equal(MkLua.LuaFuncCallResult.LuaFunctionError, lua.CallLuaFunction("RulesFail", "thing"));
		Assert.StartsWith("Rules.lua:1: bad thing\nstack traceback:", lua.LastErrorText);
		Assert.Equal("Rules.lua", lua.LuaFilePath);
		Assert.False(lua.DoFile("Lua/RulesMissing.lua"));
		Assert.Equal("cannot open Lua/RulesMissing.lua", lua.LastErrorText);

		// dofile and require from Lua fail as Lua errors; then the state still calls and returns.
		Lua(@"local ok, e = pcall(dofile, 'Lua/RulesMissing')
			local ok2, e2 = pcall(require, 'Lua.RulesMissing')
			RulesOut = {ok = ok or ok2, dofile = e, require = e2}");
		using (ForUniLua.Table r = HauntedLua.Instance().GetTable("RulesOut"))
		{
			Assert.False(r.GetBoolean("ok"));
			Assert.Contains("cannot open Lua/RulesMissing", r.GetString("dofile"));
			Assert.Contains("no Resources file 'Lua/RulesMissing'", r.GetString("require"));
		}
		object[] results;
		Assert.Equal(MkLua.LuaFuncCallResult.OK, lua.CallLuaFunction("RulesOk", out results, 1, 21));
		// Lua numbers come back as double: 21 * 2 is 42.0.
		Assert.Equal(42.0, results[0]);
		Assert.Equal(top, lua.LuaState.GetTop());
	}

	// A method glue called with a dot refuses through L_Error: a Lua error that pcall catches, every time, the data untouched.
	[Fact]
	public void Lua_GlueCalledWithDot()
	{
		Play.Boot();
		int count = Common.Instance().game_data.character_count;
		Lua(@"function RulesGlue()
			local game, r = SystemForLua.GetGameData(), {}
			for i = 1, 2 do r['e' .. i] = select(2, pcall(function() game.AddCharacter('rules') end)) end
			r.count = game:GetCharacterCount()
			RulesOut = r
		end");
		Assert.Equal(MkLua.LuaFuncCallResult.OK, HauntedLua.Instance().lua.CallLuaFunction("RulesGlue"));
		using (ForUniLua.Table r = HauntedLua.Instance().GetTable("RulesOut"))
		{
			Assert.Equal("Rules.lua:3: AddCharacter is function not static.", r.GetString("e1"));
			Assert.Equal(r.GetString("e1"), r.GetString("e2"));
			Assert.Equal(count, r.GetInteger("count"));
		}
	}

	/// <summary>
	/// Null while no character is active (index below 0).
	/// </summary>
	static string Active(GameData data) { return data.current_character_index < 0 ? null : data.characters[data.current_character_index].id; }

	[Fact]
	public void GameData_PartyAndLogRules()
	{
		Play.Boot();
		// Adds three copies of the first database character, as rules1 to rules3, so the party can
		// be filled. They are removed again below, because the Lua state is shared.
		Lua("for i = 1, 3 do local c = {} for k, v in pairs(Database.Character[1]) do c[k] = v end c.id = 'rules' .. i table.insert(Database.Character, c) end");
		var data = new GameData();
		Assert.True(data.AddCharacter("ayumi"));
		Assert.False(data.AddCharacter("ayumi"));	// already in the party
		Assert.False(data.AddCharacter("nobody"));	// not in the database
		foreach (string id in new[] { "naomi", "rules1", "rules2" }) Assert.True(data.AddCharacter(id));
		// The party holds at most four.
		Assert.False(data.AddCharacter("rules3"));	// full
		Assert.Equal(4, data.character_count);

		// Removing the active character gives control to the next one (the previous one when it was last).
		data.current_character_index = 1;
		Assert.True(data.RemoveCharacter("naomi"));
		Assert.Equal("rules1", Active(data));
		Assert.True(data.RemoveCharacter("ayumi"));
		Assert.Equal("rules1", Active(data));
		Assert.True(data.RemoveCharacter("rules1"));
		Assert.Equal("rules2", Active(data));
		Assert.False(data.RemoveCharacter("naomi"));
		Assert.True(data.RemoveCharacter("rules2"));
		Assert.Equal(-1, data.current_character_index);
		Lua("for i = 1, 3 do table.remove(Database.Character) end");

		// A full message log drops the oldest line.
		for (int i = 0; i <= data.message_log_messages.Length; i++) data.AddMessageLog("n", i.ToString(), "");
		Assert.Equal(data.message_log_messages.Length, data.message_log_count);
		Assert.Equal("1", data.message_log_messages[0]);
		Assert.Equal(data.message_log_messages.Length.ToString(), data.message_log_messages[data.message_log_count - 1]);
	}

	// Fixed strings keep the save's layout: a longer one is cut to its size, a full one comes back whole, the fields after stay in place.
	[Fact]
	public void GameData_FixedStringsInSave()
	{
		Play.Boot();
		// "Chapter_01" comes back as its first 8 characters, and a 32-character map name comes
		// back whole. The byte length must equal an empty GameData's.
		var data = new GameData { chapter_name = "Chapter_01", map_scene_name = new string('m', 32), player_position = new Vector3(1, 2, 3) };
		data.AddMessageLog("あゆみちゃんです", "hello", "V_AYUMI_0001");
		byte[] bytes = data.ToBytes();
		Assert.Equal(new GameData().ToBytes().Length, bytes.Length);
		var loaded = new GameData();
		loaded.ReadBytes(bytes);
		Assert.Equal(new object[] { "Chapter_", new string('m', 32), new Vector3(1, 2, 3), "あゆみちゃんです", "hello", "V_AYUMI_0001", 1 },
			new object[] { loaded.chapter_name, loaded.map_scene_name, loaded.player_position, loaded.message_log_names[0],
				loaded.message_log_messages[0], loaded.message_log_voice_ids[0], loaded.message_log_count });
	}
}
