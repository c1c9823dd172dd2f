/*
 * Converts between UnityEngine.Vector3 and Lua values. Push calls the global Vector3.New with x, y
 * and z and leaves its one result on the stack.
 */
using UnityEngine;
using UniLua;

namespace Adventure{
	public class Vector3{
		private Vector3(){}

		public static void Push( ILuaState lua, UnityEngine.Vector3 vector)
		{
			lua.GetGlobal( "Vector3"); lua.GetField( -1, "New"); lua.Remove( -2);
			lua.PushNumber( vector.x);
			lua.PushNumber( vector.y);
			lua.PushNumber( vector.z);
			lua.Call( 3, 1);
		}

		public static UnityEngine.Vector3 Get( ILuaState lua, int index)
		{
			float x = 0, y = 0, z = 0;
			if( lua.IsTable( index))
			{
				// Reads the keys x_, y_ and z_, then pops the three pushed values so the stack
				// ends as it began.
				lua.GetField( index, "x_");    x = (float)lua.ToNumber( -1);
				lua.GetField( index, "y_");    y = (float)lua.ToNumber( -1);
				lua.GetField( index, "z_");    z = (float)lua.ToNumber( -1);
				lua.Pop( 3);
			}
			else
			{
				lua.L_Error( "Vector3.Get() not table.");
			}
			
			return new UnityEngine.Vector3( x, y, z);
		}
	}
}

// ----------------------------------------------------------------
// EOF
