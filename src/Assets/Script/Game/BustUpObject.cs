/*
 * Loads a portrait prefab and drives its BustUpData from a single name string, applying one stored
 * tint color to whichever body, face and accessory sprites are current. Load splits the name on
 * underscores: the first part picks the prefab under Bustup/, the second picks the body and the
 * third picks the face. SetBodyBase, SetFace and SetAcce change parts and reapply the color, and
 * the Lua SetColor entry point recolors all three sprites at once.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

namespace Adventure
{
	public sealed class BustUpObject : TransformObject
	{
		private GameObject bustup_ = null;
		private BustUpData bustup_data_ = null;
		private bool bustup_visible_;
		private Color bustup_color_;
		private tk2dSprite body_ = null;
		private tk2dSprite face_ = null;
		private tk2dSprite acce_ = null;
		private bool acce_visible_ = false;

		private BustUpObject(GameObject obj) : base(obj)
		{
		}
		private void OnDestroy()
		{
			bustup_ = null;
			bustup_data_ = null;
		}
		public void Load(string name)
		{
			Unload();
			LoadNew(name);
		}
		private void LoadNew(string name)
		{
			// Example: "Hero_Casual_03" loads Bustup/Hero with body Casual and face 03, while
			// "Hero" alone passes null for both body and face.
			string[] param = name.Split('_');

			string path = "Bustup/" + param[0];
			Debug.Log(path);
			GameObject bustup_object = Resources.Load(path) as GameObject;
			if(bustup_object == null)
			{
				Debug.Log("BustUp Prefab Null");
				return ;
			}

			// A newly created prefab resets the color to opaque white and the visibility to true.
			if(bustup_ == null)
			{
				bustup_ = Object.Instantiate(bustup_object) as GameObject;
				bustup_.transform.parent = transform;
				bustup_.transform.localPosition = UnityEngine.Vector3.zero;
				bustup_.transform.localRotation = UnityEngine.Quaternion.identity;
				bustup_visible_ = true;
				bustup_color_ = new Color(1.0f, 1.0f, 1.0f, 1.0f);

				bustup_data_ = bustup_.GetComponent<BustUpData>();
				// The runtime slots must exist before SetBodyBase calls into SetBody.
				bustup_data_.InitializeRuntimeData();
				
				SetBodyBase(param.Length > 1 ? param[1] : null, param.Length > 2 ? param[2] : null);
			}
		}
		public void Unload()
		{
			// Destruction is skipped when the portrait is the wrapper's own object, so the wrapper
			// is not destroyed here.
			if(bustup_ != null && game_object != bustup_.gameObject)
			{
				Object.Destroy(bustup_.gameObject);
				bustup_ = null;
				bustup_data_ = null;
			}
		}
		public int
		GetBodyIndex(string body)
		{
			if(bustup_data_==null)
			{
				return -1;
			}
			
			return bustup_data_.GetBodyIndex(body);
		}
		public void
		SetBodyBase(string body, string face)
		{
			if(bustup_data_==null)
			{
				return ;
			}

			body_ = bustup_data_.SetBody(body);
			if(body_!=null)
			{
				body_.color = bustup_color_;
			}
			else
			{
				Debug.Log("Body Null " + body);
			}

			// A missing face falls back to "01", and the accessory state from earlier calls is
			// reapplied to the new body.
			if(string.IsNullOrEmpty(face))
			{
				face="01";
			}
			SetFace(face);
			SetAcce(acce_visible_);
		}
		public void
		SetFace(string face)
		{
			if(bustup_data_==null)
			{
				return ;
			}

			face_ = bustup_data_.SetFace(face);
			if(face_!=null)
			{
				face_.color = bustup_color_;
			}
			else
			{
				Debug.Log("Face Null " + face);
			}
		}
		public void
		SetAcce(bool visible)
		{
			if(bustup_data_==null)
			{
				return ;
			}
			
			// The value is remembered so SetBodyBase can restore it after a body change.
			acce_visible_ = visible;
			acce_ = bustup_data_.SetAccessory(acce_visible_);
			if(acce_!=null)
			{
				acce_.color = bustup_color_;
			}
		}
		public bool
		GetVisible()
		{
			return bustup_visible_;
		}
		
		public void
		SetVisible(bool visible)
		{
			bustup_visible_=visible;
			bustup_.SetActive(bustup_visible_);
		}
		[MkLuaDynamicBind]
		public static int GetColor(ILuaState lua)
		{
			if(!lua.IsTable(1))
			{
				return lua.L_Error("GetColor is function not static.");
			}
			
			lua.GetField(1,"this");
			BustUpObject bu = lua.ToObject(-1) as BustUpObject;
			lua.SetTop(0);
			ForUniLua.Color.Push(lua,bu.bustup_color_);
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
			BustUpObject bu = lua.ToObject(-1) as BustUpObject;
			// Drop the "this" value pushed above; the color is then read from argument 2.
			lua.Pop(1);
			bu.bustup_color_ = ForUniLua.Color.Get(lua,2);
			
			if(bu.body_ != null)
			{
				bu.body_.color = bu.bustup_color_;
			}
			if(bu.face_ != null)
			{
				bu.face_.color = bu.bustup_color_;
			}
			if(bu.acce_ != null)
			{
				bu.acce_.color = bu.bustup_color_;
			}
			
			lua.SetTop(0);
			return 0;
		}
		public void Destroy()
		{
			Unload();
			Object.Destroy(game_object);
		}
		public static BustUpObject Create()
		{
			return new BustUpObject(new GameObject("BustUp"));
		}
		public static BustUpObject Bind(GameObject obj)
		{
			return new BustUpObject(obj);
		}
	}
}
