/*
 * Wraps a GameObject that carries a 2D Toolkit tk2dTextMesh, so scripts can create text and change
 * its string, color and visibility. Craete builds a new "Text" object with the mesh and the shared
 * font from AdventureSystem. Bind wraps an object that already has a mesh. The Lua color functions
 * find the wrapper through the self table's "this" field.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using UniLua;

namespace Adventure{
	public sealed class TextObject : TransformObject{
		private TextObject( GameObject obj) : base( obj){}

		private void OnDestroy()
		{
			text_mesh_ = null;
		}
		
		// public methods.
		// ------------------------------------------------------------
		public string GetText()
		{
			return text_mesh_.text;
		}
		
		public void SetText( string text)
		{
			// Commit is called after setting the text so the new string is applied to the mesh.
			text_mesh_.text = text;
			text_mesh_.Commit();
		}
		
		public void SetVisible( bool visible)
		{
			if( text_mesh_.renderer != null)
			{
				text_mesh_.renderer.enabled = visible;
			}
			else
			{
				Debug.Log( "renderer is null.");
			}
		}
		
		// lua.
		// ------------------------------------------------------------
		[MkLuaDynamicBind]
		public static int GetColor( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "GetColor is function not static.");
			}
			
			lua.GetField( 1, "this");
			TextObject self = lua.ToObject( -1) as TextObject;
			
			// SetTop(0) clears the self table and the pushed "this" value, so the color that Push
			// leaves is the single result.
			lua.SetTop( 0);
			
			ForUniLua.Color.Push( lua, self.text_mesh_.color);
			return 1;
		}
		
		[MkLuaDynamicBind]
		public static int SetColor( ILuaState lua)
		{
			if( ! lua.IsTable( 1) )
			{
				return lua.L_Error( "SetColor is function not static.");
			}
			
			lua.GetField( 1, "this");
			TextObject self = lua.ToObject( -1) as TextObject; lua.Pop( 1);
			
			// The color is read from argument 2 before SetTop(0) clears the stack.
			self.text_mesh_.color = ForUniLua.Color.Get( lua, 2);
			
			lua.SetTop( 0);
			
			return 0;
		}
		
		// public methods.
		// ------------------------------------------------------------
		public void Destroy()
		{
			GameObject.Destroy( game_object);
		}
		
		// statics methodsn
		// ------------------------------------------------------------
		public static TextObject Craete()
		{
			GameObject      obj       = new GameObject( "Text");
			TextObject       self      = new TextObject( obj);
			self.text_mesh_   = obj.AddComponent<tk2dTextMesh>();
			self.text_mesh_.font = AdventureSystem.Instance().font;
			return self;
		}
		
		public static TextObject Bind( GameObject obj)
		{
			return new TextObject( obj){
				text_mesh_ = obj.GetComponent<tk2dTextMesh>(),
			};
		}

		// private members.
		// ------------------------------------------------------------
		private tk2dTextMesh  text_mesh_;
	}
}

// ----------------------------------------------------------------
// EOF
