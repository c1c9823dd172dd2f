/*
 * Lets Lua scripts turn named layers on and off in the reflect-layer mask of a
 * global::MirrorReflection component. GetComponent wraps the component found on a GameObject.
 * AddLayer and RemoveLayer are called from Lua as methods: they take the wrapper from the self
 * table's "this" field and edit that one mask.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using UniLua;

namespace Adventure{
	public class MirrorReflection{
		private MirrorReflection( global::MirrorReflection mirror_reflection){
			mirror_reflection_ = mirror_reflection;
		}

		/// <summary>
		/// Sets one bit for each layer-name argument from index 2 on, skipping non-strings and
		/// names NameToLayer doesn't know (it returns -1). Example: layer 8 ORs in 1 &lt;&lt; 8,
		/// which is 256.
		/// </summary>
		[MkLuaDynamicBind]
		public static int AddLayer( ILuaState lua)
		{
			if( !lua.IsTable( 1) )
			{
				return lua.L_Error( "AddLayer is function not static.");
			}
			
			lua.GetField( 1, "this");
			MirrorReflection self = lua.ToObject( -1) as MirrorReflection; lua.Pop( 1);

			int argc = lua.GetTop();
			for (int i = 2; i <= argc; ++i)
			{
				if( lua.Type(i) == LuaType.LUA_TSTRING)
				{
					string layer = lua.ToString(i);
					if (LayerMask.NameToLayer(layer) >= 0)
					{
						self.mirror_reflection_.m_ReflectLayers.value |= 1 << (LayerMask.NameToLayer(layer) & 31);
					}
				}
			}

			lua.SetTop( 0);
			
			return 0;
		}

		/// <summary>
		/// Clears the same bit AddLayer sets by AND-ing with its inverse, so a bit that is already
		/// off stays off.
		/// </summary>
		[MkLuaDynamicBind]
		public static int RemoveLayer( ILuaState lua)
		{
			if( !lua.IsTable( 1) )
			{
				return lua.L_Error( "AddLayer is function not static.");
			}
			
			lua.GetField( 1, "this");
			MirrorReflection self = lua.ToObject( -1) as MirrorReflection; lua.Pop( 1);

			int argc = lua.GetTop();
			for (int i = 2; i <= argc; ++i)
			{
				if( lua.Type(i) == LuaType.LUA_TSTRING)
				{
					string layer = lua.ToString(i);
					if (LayerMask.NameToLayer(layer) >= 0)
					{
						self.mirror_reflection_.m_ReflectLayers.value &= ~(1 << (LayerMask.NameToLayer(layer) & 31));
					}
				}
			}

			lua.SetTop( 0);
			
			return 0;
		}
		
		public static MirrorReflection GetComponent( GameObject obj)
		{
			global::MirrorReflection mirror_reflection = obj.GetComponent<global::MirrorReflection>();
			return new MirrorReflection( mirror_reflection);
		}

		private global::MirrorReflection mirror_reflection_;
	}
}

// ----------------------------------------------------------------
// EOF
