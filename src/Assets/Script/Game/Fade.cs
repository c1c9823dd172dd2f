/*
 * Wraps a FadeEffect component so scripts can set its duration and color and start plain, slide
 * and shutter fades. Bind reuses a FadeEffect already on the object or adds one. As the direction
 * argument, the slide variants pass -1 for L and 1 for R, and the shutter variants pass -1 for T
 * and 1 for B.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

namespace Adventure
{
	public class Fade
	{
		private FadeEffect fade_;

		protected Fade(FadeEffect fade)
		{
			fade_ = fade;
		}
		private void OnDestroy()
		{
			fade_ = null;
		}
		public void
		SetFadeTime(float time)
		{
			fade_.fade_time = time;
		}
		
		public void
		FadeOut()
		{
			fade_.Fadeout();
		}
		
		public void
		FadeIn()
		{
			fade_.Fadein();
		}
		
		public void
		FadeOutSlideL()
		{
			fade_.FadeoutSlide(-1);
		}

		public void
		FadeOutSlideR()
		{
			fade_.FadeoutSlide(1);
		}
		
		public void
		FadeInSlideL()
		{
			fade_.FadeinSlide(-1);
		}
		
		public void
		FadeInSlideR()
		{
			fade_.FadeinSlide(1);
		}

		public void
		FadeOutShutterT()
		{
			fade_.FadeoutShutter(-1);
		}
		
		public void
		FadeOutShutterB()
		{
			fade_.FadeoutShutter(1);
		}
		
		public void
		FadeInShutterT()
		{
			fade_.FadeinShutter(-1);
		}
		
		public void
		FadeInShutterB()
		{
			fade_.FadeinShutter(1);
		}

		public bool IsFading()
		{
			return fade_.IsFading();
		}

		[MkLuaDynamicBind]
		public static int GetColor(ILuaState lua)
		{
			if(!lua.IsTable(1))
			{
				return lua.L_Error("GetColor is function not static.");
			}

			lua.GetField(1,"this");
			Fade fade = lua.ToObject(-1) as Fade;
			// Clears argument 1 and the "this" value so the color is the only result.
			lua.SetTop(0);
			ForUniLua.Color.Push(lua,fade.fade_.color);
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
			Fade fade = lua.ToObject(-1) as Fade;
			// Removes the "this" value; the color argument stays at index 2 for Get.
			lua.Pop(1);
			fade.fade_.color = ForUniLua.Color.Get(lua,2);
			lua.SetTop(0);
			
			return 0;
		}

		public static Fade Bind(GameObject obj)
		{
			FadeEffect fade = obj.GetComponent<FadeEffect>();
			
			if(fade==null)
			{
				fade = obj.AddComponent<FadeEffect>();
			}
			
			return new Fade(fade);
		}

	}
}
