// J24 (the Lua game API of HauntedLua) and J29 (trophies named from Lua).
using TaldaDor.MkGo.Lua;
using UnityEngine;
using Xunit;

public class LuaApiTests
{
	/// <summary>
	/// Target of the SendMessage call from Lua; it stores the argument it receives.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public object got_;
		void OnHello(object value) { got_ = value; }
	}

	// Defines the Lua function `name` from code and calls it through MkLua.
	internal static void RunLua(string name, string code)
	{
		MkLua lua = HauntedLua.Instance().lua;
		// The chunk must parse; Call(0, 0) runs it, which defines the global function that
		// CallLuaFunction then calls by name.
		Assert.Equal(UniLua.ThreadStatus.LUA_OK, lua.LuaState.L_LoadString(code));
		lua.LuaState.Call(0, 0);
		// If the call fails, the assert message is the last Lua error text.
		Assert.True(lua.CallLuaFunction(name) == MkLua.LuaFuncCallResult.OK, lua.LastErrorText);
	}

	[Fact]
	public void J24_LuaGameApi()
	{
		Play.Boot();
		Play.Open("Void");	// ○ is held below: a map that another test left loaded would start the script of what the player faces
		Common common = Common.Instance();
		// The game data is reset and name tag 5 is cleared, so the flag being set afterwards can
		// only come from the script's Set(5).
		common.ResetGameData();
		common.system_data.name_tag_flags[5] = false;
		// Circle and the stick are set before the frame below, so the script sees Circle as
		// pressed during that frame.
		Host.SetButton("Circle", true);
		Host.SetAxis("Left Stick Horizontal", 0.5f);
		Receiver receiver = Play.Add<Receiver>(Play.Obj("J24Receiver", null));
		receiver.gameObject.SetActive(true);
		Play.Frames(1);
		RunLua("J24", @"function J24()
			local r = {}
			GameObject.Find('J24Receiver'):SendMessage('OnHello', 'hello')
			local go = GameObject.Create('J24Object')
			go:SetPosition(1, 2, 3, false)
			go:set_Name('J24Renamed')
			local p = GameObject.Find('J24Renamed'):GetPosition()
			r.position = p.x_ + p.y_ + p.z_
			r.name = go:get_Name()
			local alias = GameObject.Find('J24Receiver')
			alias:set_RealGameObject(go)
			r.alias = alias:get_Name()
			go:Delete()
			local vita = VitaButtonInput.Instance()
			r.circle = Input.GetButton('Circle') and vita:IsButtonDown(VitaButtonInput.ButtonFlag.kCircle) and not vita:IsButton(VitaButtonInput.ButtonFlag.kCross)
			r.stick = vita:LeftStick().x_
			SystemForLua.GetSystemData():GetNameTagFlags():Set(5)
			local game = SystemForLua.GetGameData()
			game:AddCharacter('naomi')
			local naomi = game:GetCharacter(0)
			naomi:AddHp(-10)
			r.hp = naomi:GetHp()
			game:GetAdventureFlags():Set(2)
			r.flag = game:GetAdventureFlags():Get(2)
			local se = Audio.PlaySe('SE/SE_KNOCK')
			r.se = se:IsPlaying() and math.floor(se:GetLength() * 1000 + 0.5)
			r.angle = math.floor(QuaternionForLua.Angle(QuaternionForLua.AngleAxis(90, Vector3.New(0, 1, 0)), Quaternion.New()) + 0.5)
			r.screen = Screen.width() .. 'x' .. Screen.height()
			r.where = where(1)
			r.traceback = debug.traceback('J24', 1)
			r[1] = {'first', 'second'}
			J24Result = r
		end");
		// Releasing the inputs here leaves nothing held for later tests.
		Host.SetButton("Circle", false);
		Host.SetAxis("Left Stick Horizontal", 0);
		Play.Frames(1);

		// go:Delete removed the renamed object, so the search finds nothing.
		Assert.Null(GameObject.Find("J24Renamed"));
		Assert.Equal("hello", receiver.got_);
		Object.Destroy(receiver.gameObject);
		Assert.True(common.system_data.name_tag_flags[5]);
		Assert.True(common.game_data.adventure_flags[2]);
		using (ForUniLua.Table r = HauntedLua.Instance().GetTable("J24Result"))
		{
			// The position set to (1, 2, 3) reads back as the sum 6.
			Assert.Equal(6, r.GetInteger("position"));
			Assert.Equal("J24Renamed", r.GetString("name"));
			// After set_RealGameObject, the alias reports the name of the object it now wraps.
			Assert.Equal("J24Renamed", r.GetString("alias"));
			Assert.True(r.GetBoolean("circle"));
			Assert.Equal("0.5", r.GetString("stick"));
			Assert.Equal(100, r.GetInteger("hp"));
			Assert.True(r.GetBoolean("flag"));
			// The SE length is rounded to whole milliseconds in Lua, so 100 means a 0.1 s clip.
			Assert.Equal(100, r.GetInteger("se"));
			// A 90° rotation about y compared with the identity quaternion gives an angle of 90
			// after rounding.
			Assert.Equal(90, r.GetInteger("angle"));
			Assert.Equal("960x544", r.GetString("screen"));
			Assert.Matches(@":\d+:", r.GetString("where"));
			// Lua's debug.traceback puts the message first, followed by a "stack traceback:" line.
			Assert.Matches(@"^J24\nstack traceback:", r.GetString("traceback"));
			Assert.True(r.IsNil("missing"));
			// r[1] sits under an integer key; it holds a two-element Lua list whose indexes start
			// at 1.
			using (ForUniLua.Table list = r.GetTable(1))
			{
				Assert.Equal(2, list.GetLength());
				Assert.Equal("second", list.GetString(2));
			}
		}
	}

	[Fact]
	public void J29_Trophies()
	{
		Play.Boot();
		// The awarded list is cleared so only this test's awards are compared.
		Sony.NP.Trophies.Awarded.Clear();
		RunLua("J29", "function J29() SystemForLua.AwardTrophy('AllEndings') SystemForLua.AwardTrophy(1) end");
		// The name 'AllEndings' is resolved to id 3, and the number 1 is passed through as it is.
		Assert.Equal(new[] { 3, 1 }, Sony.NP.Trophies.Awarded);
	}
}
