/*
 * Converts between UnityEngine.Vector2 and Lua values. Push calls the global Vector2.New with x
 * and y, and Get reads a table back.
 */
using UnityEngine;
using UniLua;

namespace Adventure{
	public class Vector2{
		private Vector2(){}
		
		public static void Push( ILuaState lua, UnityEngine.Vector2 vector)
		{
			lua.GetGlobal( "Vector2"); lua.GetField( -1, "New"); lua.Remove( -2);
			lua.PushNumber( vector.x);
			lua.PushNumber( vector.y);
			lua.Call( 2, 1);
		}
		
		public static UnityEngine.Vector2 Get( ILuaState lua, int index)
		{
			float x = 0, y = 0;
			if( lua.IsTable( index))
			{
				// Components are read from the keys x_ and y_, not x and y, so the table must
				// carry those underscore keys.
				lua.GetField( index, "x_");    x = (float)lua.ToNumber( -1);
				lua.GetField( index, "y_");    y = (float)lua.ToNumber( -1);
				lua.Pop( 2);
			}
			else
			{
				lua.L_Error( "Vector2.Get() not table.");
			}
			
			return new UnityEngine.Vector2( x, y);
		}
	}
}

// ----------------------------------------------------------------
// EOF
