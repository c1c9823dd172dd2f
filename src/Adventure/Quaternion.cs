/*
 * Moves UnityEngine.Quaternion values across the Lua stack. Push builds a Lua value through the
 * global Quaternion.New, and Get reads the x, y, z and w fields of a table back.
 */
using UnityEngine;
using UniLua;

namespace Adventure{
	public class Quaternion{
		private Quaternion(){}
		
		public static void Push( ILuaState lua, UnityEngine.Quaternion quaternion)
		{
			lua.GetGlobal( "Quaternion"); lua.GetField( -1, "New"); lua.Remove( -2);
			lua.PushNumber( quaternion.x);
			lua.PushNumber( quaternion.y);
			lua.PushNumber( quaternion.z);
			lua.PushNumber( quaternion.w);
			lua.Call( 4, 1);
		}
		
		public static UnityEngine.Quaternion Get( ILuaState lua, int index)
		{
			float x = 0, y = 0, z = 0, w = 0;
			if( lua.IsTable( index))
			{
				// index must be absolute, because each GetField pushes a value and a relative
				// index such as -1 would then point at it. Pop(4) removes the four fields again.
				lua.GetField( index, "x");    x = (float)lua.ToNumber( -1);
				lua.GetField( index, "y");    y = (float)lua.ToNumber( -1);
				lua.GetField( index, "z");    z = (float)lua.ToNumber( -1);
				lua.GetField( index, "w");    w = (float)lua.ToNumber( -1);
				lua.Pop( 4);
			}
			else
			{
				lua.L_Error( "Quaternion.Get() not table.");
			}
			
			return new UnityEngine.Quaternion( x, y, z, w);
		}
	}
}

// ----------------------------------------------------------------
// EOF
