/*
 * Exposes the shared VitaButtonInput to Lua scripts. The button queries take plain integers that
 * are cast back to VitaButtonInput flags. The two stick functions are raw Lua entry points that
 * find the wrapper through the calling table's "this" field. The enum copies each flag value so
 * scripts can pass the same bits.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;
using Adventure;

public class VitaButtonInputForLua
{
    // ボタン用フラグ.
    public enum ButtonFlag
    {
    	/// <summary>
    	/// Values equal the VitaButtonInput flags, so the int casts in the query methods keep every
    	/// bit unchanged.
    	/// </summary>
    	kLeftShoulder  	= (int)VitaButtonInput.ButtonFlag.kLeftShoulder,
    	kRightShoulder 	= (int)VitaButtonInput.ButtonFlag.kRightShoulder,
    	kLeft  			= (int)VitaButtonInput.ButtonFlag.kLeft,
    	kUp    			= (int)VitaButtonInput.ButtonFlag.kUp,
    	kRight 			= (int)VitaButtonInput.ButtonFlag.kRight,
    	kDown  			= (int)VitaButtonInput.ButtonFlag.kDown,
    	kSquare			= (int)VitaButtonInput.ButtonFlag.kSquare,
    	kTriangle		= (int)VitaButtonInput.ButtonFlag.kTriangle,
    	kCircle			= (int)VitaButtonInput.ButtonFlag.kCircle,
    	kCross 			= (int)VitaButtonInput.ButtonFlag.kCross,
    	kSelect			= (int)VitaButtonInput.ButtonFlag.kSelect,
    	kStart 			= (int)VitaButtonInput.ButtonFlag.kStart,
		kLSLeft			= (int)VitaButtonInput.ButtonFlag.kLSLeft,
        kLSUp  			= (int)VitaButtonInput.ButtonFlag.kLSUp,
        kLSRight		= (int)VitaButtonInput.ButtonFlag.kLSRight,
        kLSDown			= (int)VitaButtonInput.ButtonFlag.kLSDown,
		kRSLeft			= (int)VitaButtonInput.ButtonFlag.kRSLeft,
        kRSUp  			= (int)VitaButtonInput.ButtonFlag.kRSUp,
        kRSRight		= (int)VitaButtonInput.ButtonFlag.kRSRight,
        kRSDown			= (int)VitaButtonInput.ButtonFlag.kRSDown,
    }

    // ボタン状態取得.
	public bool IsButton(int flags)
    {
        // Any set bit matches, so passing kCircle OR-ed with kCross asks whether either one is
        // held.
        return vita_button_input_.IsButton((VitaButtonInput.ButtonFlag)flags);
    }
	
	public bool IsButtonDown(int flags)
    {
        return vita_button_input_.IsButtonDown((VitaButtonInput.ButtonFlag)flags);
    }
    
	public bool IsButtonUp(int flags)
    {
        return vita_button_input_.IsButtonUp((VitaButtonInput.ButtonFlag)flags);
    }
    
	public bool IsButtonRepeat(int flags)
    {
        return vita_button_input_.IsButtonRepeat((VitaButtonInput.ButtonFlag)flags);
    }
    
    // スティック値.
	[MkLuaDynamicBind]
    public static int LeftStick(ILuaState lua)
	{
		// Requires a table as the first argument, as in a method-style call on the script object,
		// and raises a Lua error otherwise.
		if (lua.IsTable(1) == false) {
			return lua.L_Error("LeftStick is function not static.");
		}
		
		// Pushes the table's "this" field and reads it as the wrapper; the stick vector is then
		// pushed on top of it.
		lua.GetField(1, "this");
		VitaButtonInputForLua vita_lua_button_input = lua.ToObject(-1) as VitaButtonInputForLua;
		
    	Adventure.Vector2.Push(lua, vita_lua_button_input.vita_button_input_.left_stick);
		
        // One return value: the vector pushed just above.
        return 1;
    }
    
	[MkLuaDynamicBind]
    public static int RightStick(ILuaState lua)
	{
		if (lua.IsTable(1) == false) {
			// Same check and lookup as LeftStick, reading the right stick instead.
			return lua.L_Error("RightStick is function not static.");
		}
		
		lua.GetField(1, "this");
		VitaButtonInputForLua vita_lua_button_input = lua.ToObject(-1) as VitaButtonInputForLua;
		
    	Adventure.Vector2.Push(lua, vita_lua_button_input.vita_button_input_.right_stick);
		
        return 1;
    }
    
    // プライベート.
    private VitaButtonInput vita_button_input_;
	
    private VitaButtonInputForLua(VitaButtonInput vita_button_input)
	{
		vita_button_input_ = vita_button_input;
	}

	// メソッド.
    public static VitaButtonInputForLua Instance()
	{
		// Each call makes a new wrapper, but all of them wrap the same VitaButtonInput singleton,
		// so they report the same state.
		return new VitaButtonInputForLua(VitaButtonInput.Instance());
	}
}
