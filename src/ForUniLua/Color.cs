using UniLua;

namespace ForUniLua{
	public class Color{
		private Color(){}
		
		public static void Push( ILuaState lua, UnityEngine.Color color)
		{
			lua.GetGlobal( "Color"); lua.GetField( -1, "New"); lua.Remove( -2);
			lua.PushNumber( color.r);
			lua.PushNumber( color.g);
			lua.PushNumber( color.b);
			lua.PushNumber( color.a);
			lua.Call( 4, 1);
		}
		
		public static UnityEngine.Color Get( ILuaState lua, int index)
		{
			float r = 0, g = 0, b = 0, a = 0;
			if( lua.IsTable( index))
			{
				lua.GetField( index, "r");    r = (float)lua.ToNumber( -1);
				lua.GetField( index, "g");    g = (float)lua.ToNumber( -1);
				lua.GetField( index, "b");    b = (float)lua.ToNumber( -1);
				lua.GetField( index, "a");    a = (float)lua.ToNumber( -1);
				lua.Pop( 4);
			}
			else
			{
				lua.L_Error( "Color.Get() not table.");
			}
			
			return new UnityEngine.Color( r, g, b, a);
		}
	}
}

// ----------------------------------------------------------------
// EOF
