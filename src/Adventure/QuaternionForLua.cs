using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

namespace Adventure{
	/// <summary>
	/// Lua entry points over UnityEngine.Quaternion. Each one reads its arguments, clears the stack
	/// and pushes a single result.
	/// </summary>
	public class QuaternionForLua{
		public QuaternionForLua(){}
		
		// class methods.
		[MkLuaDynamicBind]
		public static int Angle( ILuaState lua)    // avoid name confred "Quaternion.Angle", I change the name to QuaternionForLua.
		{
			UnityEngine.Quaternion a = Quaternion.Get( lua, 1);
			UnityEngine.Quaternion b = Quaternion.Get( lua, 2);
			
			// The stack is cleared only after all arguments are read, so the pushed value is the
			// only thing returned to Lua.
			lua.SetTop( 0);
			
			lua.PushNumber( UnityEngine.Quaternion.Angle( a, b));
			return 1;
		}
		
		// class methods.
		[MkLuaDynamicBind]
		public static int AngleAxis( ILuaState lua)    // avoid name confred "Quaternion.AngleAxis", I change the name to QuaternionForLua.
		{
			float angle = (float)lua.ToNumber( 1);
			UnityEngine.Vector3 axis = Vector3.Get( lua, 2);
			
			lua.SetTop( 0);
			
			Quaternion.Push( lua, UnityEngine.Quaternion.AngleAxis( angle, axis));
			return 1;
		}
		
		// class methods.
		[MkLuaDynamicBind]
		public static int Dot( ILuaState lua)      // avoid name confred "Quaternion.Dot", I change the name to QuaternionForLua.
		{
			UnityEngine.Quaternion a = Quaternion.Get( lua, 1);
			UnityEngine.Quaternion b = Quaternion.Get( lua, 2);
			
			lua.SetTop( 0);
			
			lua.PushNumber( UnityEngine.Quaternion.Dot( a, b));
			return 1;
		}
		
		// class methods.
		[MkLuaDynamicBind]
		public static int Euler( ILuaState lua)  // avoid name confred "Quaternion.Euler", I change the name to QuaternionForLua.
		{
			UnityEngine.Quaternion quaternion;
			// Accepts either one Vector3 table or up to three numbers. Missing numbers stay 0, so
			// Euler(90) gives Euler(90, 0, 0).
			if( lua.IsTable( 1))
			{
				quaternion = UnityEngine.Quaternion.Euler( Vector3.Get( lua, 1));
			}
			else
			{
				float x = 0, y = 0, z = 0;
				if( lua.GetTop() >= 1)
				{
					x = (float)lua.ToNumber( 1);
					if( lua.GetTop() >= 2)
					{
						y = (float)lua.ToNumber( 2);
						if( lua.GetTop() >= 3)
						{
							z = (float)lua.ToNumber( 3);
						}
					}
				}
				quaternion = UnityEngine.Quaternion.Euler( x, y, z);
			}
			
			lua.SetTop( 0);
			
			Quaternion.Push( lua, quaternion);
			return 1;
		}

		[MkLuaDynamicBind]
		public static int LookRotation( ILuaState lua)  // 错误修订 LookRotation(ForWard, upWard = UnityEngine.Vector3.up)
		{
			UnityEngine.Quaternion quaternion;
			
			UnityEngine.Vector3 forward = Vector3.Get( lua, 1);
			// With one argument Unity's default up vector is used. A second argument is read as
			// the up vector.
			if( lua.GetTop() <= 1)
			{
				quaternion = UnityEngine.Quaternion.LookRotation( forward);
			}
			else
			{
				UnityEngine.Vector3 upwards = Vector3.Get( lua, 2);
				quaternion = UnityEngine.Quaternion.LookRotation( forward, upwards);
			}
			
			lua.SetTop( 0);
			
			Quaternion.Push( lua, quaternion);
			return 1;
		}
		
		// class methods.
		[MkLuaDynamicBind]
		public static int Slerp( ILuaState lua)    // avoid name confred "Quaternion.Slerp", I change the name to QuaternionForLua.
		{
			UnityEngine.Quaternion from = Quaternion.Get( lua, 1);
			UnityEngine.Quaternion to   = Quaternion.Get( lua, 2);
			// The third argument is the interpolation factor t, despite the variable name. Unity's
			// Slerp clamps it to the range 0..1.
			float angle = (float)lua.ToNumber( 3);
			
			lua.SetTop( 0);
			
			Quaternion.Push( lua, UnityEngine.Quaternion.Slerp( from, to, angle));
			return 1;
		}
		
		// Multi Quaternion.
		[MkLuaDynamicBind]
		public static int MultiQuaternion( ILuaState lua)
		{
			UnityEngine.Quaternion left  = Quaternion.Get( lua, 1);
			UnityEngine.Quaternion right = Quaternion.Get( lua, 2);
			
			lua.SetTop( 0);
			
			// The product is not commutative: left * right applies right first, then left.
			Quaternion.Push( lua, left * right);
			return 1;
		}
		
		// Multi Vector3.
		[MkLuaDynamicBind]
		public static int MultiVector3( ILuaState lua)
		{
			UnityEngine.Quaternion left  = Quaternion.Get( lua, 1);
			UnityEngine.Vector3    right = Vector3.Get( lua, 2);
			
			lua.SetTop( 0);
			
			// Rotates the vector by the quaternion and returns it to Lua as a new Vector3 table.
			Vector3.Push( lua, left * right);
			return 1;
		}
	}
}

// ----------------------------------------------------------------
// EOF
