/*
 * Shows one tk2dSprite on the UI layer as a child of the wrapper's object, built either from a
 * named sprite collection or from a plain texture. Load and LoadTexture both unload first and
 * start at the collection's sprite 0, and ChangeSprite then switches sprites by name within that
 * collection. The Lua entry points read and write the sprite's tint and report its bounds, falling
 * back to white or zero vectors when no sprite is loaded.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

namespace Adventure
{
	public sealed class ImageObject : TransformObject
	{
		private tk2dSprite sprite_;

		private ImageObject(GameObject obj) : base(obj)
		{
		}
		private void OnDestroy()
		{
			sprite_ = null;
		}
		public void Load(string name)
		{
			Unload();
			// Unload keeps a sprite that sits on the wrapper's own object, as after Bind, and in
			// that case nothing is loaded here.
			if(sprite_ == null)
			{
				tk2dSpriteCollectionData sprite_collection_data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(name);
				
				if(sprite_collection_data!=null)
				{
					GameObject sprite_object = new GameObject("Sprite");
					sprite_object.transform.parent = transform;
					sprite_object.transform.localPosition = UnityEngine.Vector3.zero;
					sprite_object.transform.localRotation = UnityEngine.Quaternion.identity;
					sprite_object.layer = LayerMask.NameToLayer("UI");
					sprite_ = tk2dSprite.AddComponent(sprite_object, sprite_collection_data, 0);
				}
				else
				{
					Debug.Log("Load(string): \""+name+"\" not found.");
				}
			}
		}
		public void
		LoadTexture(string name)
		{
			Unload();
			if(sprite_ == null)
			{
				Texture texture = Resources.Load<Texture>(name);
				if(texture!=null)
				{
					// Builds a one-sprite collection that covers the whole texture at one pixel
					// per meter, with its anchor at the texture's center. For example, a 256x128
					// texture gets the anchor (128,64).
					tk2dSpriteCollectionData sprite_collection_data = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture, tk2dSpriteCollectionSize.PixelsPerMeter(1.0f), new Rect(0.0f, 0.0f, texture.width, texture.height), new UnityEngine.Vector2(texture.width/2.0f, texture.height/2.0f));
					// The generated collection's own game object becomes the sprite object, so
					// Unload destroys the collection and the sprite together.
					GameObject sprite_object = sprite_collection_data.gameObject;
					sprite_object.name = "Sprite";
					sprite_object.transform.parent = transform;
					sprite_object.transform.localPosition = UnityEngine.Vector3.zero;
					sprite_object.transform.localRotation = UnityEngine.Quaternion.identity;
					sprite_object.layer = LayerMask.NameToLayer("UI");
					sprite_ = tk2dSprite.AddComponent(sprite_object, sprite_collection_data, 0);
				}
				else
				{
					Debug.Log("LoadTexture(string) error: Can't load texture \""+name+"\"");
				}
			}
		}
		public void
		Unload()
		{
			if(sprite_ != null && game_object != sprite_.gameObject)
			{
				Object.Destroy(sprite_.gameObject);
				sprite_ = null;
			}
		}
		public void
		ChangeSprite(string name)
		{
			if(sprite_ != null)
			{
				// The name is looked up only in the sprite's current collection.
				sprite_.spriteId = sprite_.Collection.GetSpriteIdByName(name);
			}
		}
		public void
		SetVisible(bool visible)
		{
			if(sprite_ != null)
			{
				// Only the renderer is toggled, so the object stays active.
				if(sprite_.renderer!=null)
				{
					sprite_.renderer.enabled = visible;
				}
				else
				{
					Debug.Log("renderer is null.");
				}
			}
		}
		[MkLuaDynamicBind]
		public static int GetColor(ILuaState lua)
		{
			if(!lua.IsTable(1))
			{
				return lua.L_Error("GetColor is function not static.");
			}
			
			lua.GetField(1,"this");
			ImageObject image = lua.ToObject(-1) as ImageObject;
			lua.SetTop(0);
			// With no sprite loaded, white is reported so scripts still get a color.
			if(image.sprite_!=null)
			{
				ForUniLua.Color.Push(lua,image.sprite_.color);
			}
			else
			{
				ForUniLua.Color.Push(lua,Color.white);
			}
			return 1;
		}
		[MkLuaDynamicBind]
		public static int SetColor(ILuaState lua)
		{
			if(!lua.IsTable(1))
			{
				return lua.L_Error("SetColor is function not static.");
			}
			
			lua.GetField(1,"this");
			ImageObject image = lua.ToObject(-1) as ImageObject;
			lua.Pop(1);
			if(image.sprite_!=null)
			{
				image.sprite_.color = ForUniLua.Color.Get(lua,2);
			}
			
			lua.SetTop(0);
			return 0;
		}
		[MkLuaDynamicBind]
		public static int GetBounds(ILuaState lua)
		{
			if(!lua.IsTable(1))
			{
				return lua.L_Error("GetBounds is function not static.");
			}
			
			lua.GetField(1,"this");
			ImageObject image = lua.ToObject(-1) as ImageObject;
			// Pop followed by SetTop(0) leaves an empty stack before the two vectors are pushed.
			lua.Pop(1);
			lua.SetTop(0);
			if(image.sprite_!=null)
			{
				Bounds bounds = image.sprite_.GetBounds();
				Vector3.Push(lua,bounds.center);
				Vector3.Push(lua,bounds.size);
			}
			else
			{
				Vector3.Push(lua,UnityEngine.Vector3.zero);
				Vector3.Push(lua,UnityEngine.Vector3.zero);
			}
			// There are two results: the center first, then the size.
			return 2;
		}

		public void Destroy()
		{
			Unload();
			Object.Destroy(game_object);
		}
		public static ImageObject Create()
		{
			return new ImageObject(new GameObject("Image"));
		}
		public static ImageObject Bind(GameObject obj)
		{
			// Adopts an existing tk2dSprite on obj, which Unload will then never destroy.
			return new ImageObject(obj){sprite_ = obj.GetComponent<tk2dSprite>()};
		}
	}
}
