/*
 * Base wrapper that ties a GameObject and its cached Transform to Lua. The static functions marked
 * MkLuaDynamicBind are called from Lua with a self table first. Each takes the C# wrapper from
 * that table's "this" field, then reads or writes position or rotation through the Vector3 and
 * Quaternion helpers. The plain methods serve C# callers and subclasses such as PrefabObject and
 * TextObject.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using UniLua;

namespace Adventure{
	public class TransformObject{
		/// <summary>
		/// The Transform is cached once here, and the protected properties hand both objects to
		/// subclasses.
		/// </summary>
		protected TransformObject( GameObject obj){game_object_ = obj; transform_ = obj.transform;}
		protected GameObject game_object{get{return game_object_;}}
		protected Transform  transform{get{return transform_;}}
		
		public GameObject GetGameObject()
		{
			return game_object;
		}

		/// <summary>
		/// Returns the bound GameObject to Lua wrapped in a new MkLuaGameObject. Only the top value
		/// is returned, so the self table and "this" left beneath it are not part of the result.
		/// </summary>
		[MkLuaDynamicBind]
		public static int GetLuaGameObject( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "GetLuaGameObject is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject;

			LuaBind_MkLuaGameObject.PushInstance( lua, new TaldaDor.MkGo.Lua.MkLuaGameObject( self.game_object_));
			return 1;
		}

		/// <summary>
		/// Reparents through Transform.parent, which keeps the object's current world position.
		/// </summary>
		public virtual void SetParent( GameObject obj)
		{
			transform_.parent = obj.transform;
		}

		#region	Transform.
		// 位置.
		[MkLuaDynamicBind]
		public static int GetPosition( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "GetPosition is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject;
			
			// Getters clear the stack before pushing, so exactly one value, the world position, is
			// returned.
			lua.SetTop( 0);
			
			Vector3.Push( lua, self.transform.position);
			return 1;
		}
		
		[MkLuaDynamicBind]
		public static int SetPosition( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "SetPosition is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject; lua.Pop( 1);
			
			// Setters read the value from argument 2 before SetTop(0) clears the stack.
			self.transform.position = Vector3.Get( lua, 2);
			
			lua.SetTop( 0);
			
			return 0;
		}
		
		[MkLuaDynamicBind]
		public static int GetLocalPosition( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "GetLocalPosition is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject;
			
			lua.SetTop( 0);
			
			Vector3.Push( lua, self.transform.localPosition);
			return 1;
		}
		
		[MkLuaDynamicBind]
		public static int SetLocalPosition( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "SetLocalPosition is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject; lua.Pop( 1);
			
			self.transform.localPosition = Vector3.Get( lua, 2);
			
			lua.SetTop( 0);
			
			return 0;
		}

		// 角度.
		[MkLuaDynamicBind]
		public static int GetRotation( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "GetRotation is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject;
			
			lua.SetTop( 0);
			
			// Rotation here means local Euler angles in degrees, while GetRotationQuaternion and
			// SetRotationQuaternion work on the world rotation.
			Vector3.Push( lua, self.transform.localEulerAngles);
			return 1;
		}
		
		[MkLuaDynamicBind]
		public static int SetRotation( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "SetRotation is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject; lua.Pop( 1);
			
			self.transform.localEulerAngles = Vector3.Get( lua, 2);
			
			lua.SetTop( 0);
			
			return 0;
		}

		// 角度.
		[MkLuaDynamicBind]
		public static int GetRotationQuaternion( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "GetRotationQuaternion is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject;
			
			lua.SetTop( 0);
			
			Quaternion.Push( lua, self.transform.rotation);
			return 1;
		}
		
		[MkLuaDynamicBind]
		public static int SetRotationQuaternion( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "SetRotationQuaternion is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject; lua.Pop( 1);
			
			self.transform.rotation = Quaternion.Get( lua, 2);
			
			lua.SetTop( 0);
			
			return 0;
		}
		
		[MkLuaDynamicBind]
		public static int Rotate_Lua( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "Rotate_Lua is function not static.");
			}
			
			lua.GetField( 1, "this");
			TransformObject self = lua.ToObject( -1) as TransformObject; lua.Pop( 1);

			// The angles are read before the stack is cleared. Transform.Rotate with a single
			// Vector3 turns the object about its own axes by that many degrees.
			UnityEngine.Vector3 euler_angles = Vector3.Get( lua, 2);

			lua.SetTop( 0);

			self.transform.Rotate( euler_angles);

			return 0;
		}
		#endregion

		public void SetLayer( string layer_name)
		{
			// The layer is set on this object, then through
			// ScriptHelper.EnumerateTransformChildren on each transform it visits under this one.
			// An unknown name makes NameToLayer return -1.
			int layer = LayerMask.NameToLayer( layer_name);

			game_object_.layer = layer;
			ScriptHelper.EnumerateTransformChildren( transform_,
			                                         (UnityEngine.Transform trans)	=>
			{
				trans.gameObject.layer = layer;
			});
		}

		private GameObject game_object_;
		private Transform  transform_;
	}
}

// ----------------------------------------------------------------
// EOF
