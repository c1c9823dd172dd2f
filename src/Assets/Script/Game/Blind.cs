/*
 * Exposes a BlindQuad component to scripts. Bind finds or adds both this component and a BlindQuad
 * on the same game object and links them, and the other methods forward alpha, time, color and
 * start calls to that BlindQuad. GetColor and SetColor are Lua entry points that take the calling
 * table as argument 1 and read its "this" field to find the Blind.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

namespace Adventure
{
	public class Blind:MonoBehaviour
	{
		private BlindQuad blind_;

		protected Blind()
		{
		}
		private void OnDestroy()
		{
		}
		public void
		SetBlindAlpha(float alpha)
		{
			blind_.blind_alpha = alpha;
		}
		
		public void
		SetBlindTime(float time)
		{
			blind_.blind_time = time;
		}
		
		public void
		BlindIn()
		{
			blind_.Blindin();
		}
		
		public void
		BlindOut()
		{
			blind_.Blindout();
		}

		public bool IsBling()
		{
			return blind_.IsBling();
		}

		[MkLuaDynamicBind]
		public static int GetColor(ILuaState lua)
		{
			if(!lua.IsTable(1))
			{
				return lua.L_Error("GetColor is function not static.");
			}

			lua.GetField(1,"this");
			Blind blind = lua.ToObject(-1) as Blind;
			// Clear the stack so the pushed color is the only value, which matches the return
			// count of 1.
			lua.SetTop(0);
			ForUniLua.Color.Push(lua,blind.blind_.color);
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
			Blind blind = lua.ToObject(-1) as Blind;
			lua.Pop(1);
			blind.blind_.color = ForUniLua.Color.Get(lua,2);
			lua.SetTop(0);
			
			return 0;
		}

		public static Blind Bind(GameObject obj)
		{
			Blind blind = obj.GetComponent<Blind>();
			
			if(blind==null)
			{
				blind = obj.AddComponent<Blind>();
			}

			blind.blind_ = obj.GetComponent<BlindQuad>();
			if(blind.blind_ == null)
			{
				blind.blind_ = obj.AddComponent<BlindQuad>();
			}

			return blind;
		}

	}
}
