/*
 * Slides groups of menu objects in and out of view with iTween and staggers the groups by menuId.
 * Each UI entry remembers whether it is in or out, and it works out its target position from its
 * current position, a per-type distance and a direction sign. Slide disables the BonusMenuBase
 * components and GuideButton during the tweens. It then starts a coroutine that waits for the
 * slide to finish, optionally re-enables those components, runs the caller's action and restores
 * the button colours. Init must run, as Awake does, so that every entry starts in the out state at
 * its off-screen position.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace Scene.BonusMenu
{
	public class MoveUI : MonoBehaviour
	{
		public UI[] menuUI;
		private const float INC_TITLE = 80f;
		private const float INC_MAIN = 950f;
		private const float INC_MESSAGEWINDOWS = 200f;
		private const float INC_BUTTON = 60f;
		/// <summary>
		/// Total duration of a slide in; outTime is used for a slide out.
		/// </summary>
		private float inTime = 0.9f;
		private float outTime = 0.4f;

		[System.Serializable]
		public class UI
		{
			public int menuId;
			public GameObject menuObject;
			public ObjectType objectType;
			public SlideOption slideOption;
			
			enum InOut
			{
				In, Out
			}
			/// <summary>
			/// Entries start out of view; SlideTo flips this flag.
			/// </summary>
			InOut inOut = InOut.Out;

			public enum ObjectType
			{
				Title, Main, MessageWindows, Button
			}

			public float SlideTo
			{
				get
				{
					// Reading SlideTo flips the in/out state before it computes the target. Each
					// read therefore counts as one slide, and reading it twice undoes the flip.
					inOut = inOut == InOut.In ? InOut.Out : InOut.In;
					return inOut == InOut.In ? SlideInTo() : SlideOutTo();
				}
			}

			public bool IsIn
			{
				get
				{
					return inOut == InOut.In;
				}
			}

			public string SlideDirection
			{
				get
				{
					return inOut == InOut.In ? slideOption.SlideInDirection : slideOption.SlideOutDirection;
				}
			}

			public void Init()
			{
				inOut = InOut.Out;
				// Vertical slide-outs place the object on Y. Horizontal ones place it on X, using
				// -950 in place of the main distance for Main objects.
				if(slideOption.slideOut == SlideOption.SlideType.BottomToTop ||
				   slideOption.slideOut == SlideOption.SlideType.TopToBottom)
				{
					menuObject.transform.LocalPositionY(SlideOutTo());
				}
				else
				{
					menuObject.transform.LocalPositionX(SlideOutTo(-950));
				}
			}

			public float SlideInTo()
			{
				if(objectType == ObjectType.Title)
				{
					return SlideInOutPos(slideOption.InX, slideOption.InY, INC_TITLE);
				}
				else if(objectType == ObjectType.Main)
				{
					return SlideInOutPos(slideOption.InX, slideOption.InY, INC_MAIN);
				}
				else if(objectType == ObjectType.MessageWindows)
				{
					return SlideInOutPos(slideOption.InX, slideOption.InY, INC_MESSAGEWINDOWS);
				}
				else
				{
					return SlideInOutPos(slideOption.InX, slideOption.InY, INC_BUTTON);
				}
			}

			public float SlideOutTo()
			{
				return SlideOutTo(INC_MAIN);
			}

			public float SlideOutTo(float incM)
			{
				if(objectType == ObjectType.Title)
				{
					return SlideInOutPos(slideOption.OutX, slideOption.OutY, INC_TITLE);
				}
				else if(objectType == ObjectType.Main)
				{
					return SlideInOutPos(slideOption.OutX, slideOption.OutY, incM);
				}
				else if(objectType == ObjectType.MessageWindows)
				{
					return SlideInOutPos(slideOption.OutX, slideOption.OutY, INC_MESSAGEWINDOWS);
				}
				else
				{
					return SlideInOutPos(slideOption.OutX, slideOption.OutY, INC_BUTTON);
				}
			}

			private float SlideInOutPos(int inOutX, int inOutY, float inc)
			{

				// A direction with no X component moves along Y. The target is the current
				// coordinate plus distance times sign, for example a Main object at x 0 sliding
				// LeftToRight goes to 950.
				return inOutX == 0 ? menuObject.transform.localPosition.y + inc * inOutY : menuObject.transform.localPosition.x + inc * inOutX;
			}

			[System.Serializable]
			public class SlideOption
			{
				public SlideType slideIn;
				public SlideType slideOut;
				public enum SlideType
				{
					TopToBottom, BottomToTop,
					RightToLeft, LeftToRight
				}

				public string SlideInDirection
				{
					get
					{
						return slideIn == SlideType.TopToBottom || slideIn == SlideType.BottomToTop ? "y" : "x";
					}
				}
				
				public string SlideOutDirection
				{
					get
					{
						return slideOut == SlideType.TopToBottom || slideOut == SlideType.BottomToTop ? "y" : "x";
					}
				}

				public int InX
				{
					get
					{
						// Gives -1 for RightToLeft, 1 for LeftToRight and 0 for the vertical
						// types; the Y, OutX and OutY properties use the same pattern.
						return  slideIn == SlideType.RightToLeft ? -1 : slideIn == SlideType.LeftToRight ? 1 : 0;
					}
				}
				public int InY
				{
					get
					{
						return slideIn == SlideType.TopToBottom ? -1 : slideIn == SlideType.BottomToTop ? 1 : 0;
					}
				}
				public int OutX
				{
					get
					{
						return  slideOut == SlideType.RightToLeft ? -1 : slideOut == SlideType.LeftToRight ? 1 : 0;
					}
				}
				public int OutY
				{
					get
					{
						return slideOut == SlideType.TopToBottom ? -1 : slideOut == SlideType.BottomToTop ? 1 : 0;
					}
				}
			}
		}
		
		public void Init()
		{
			foreach(UI ui in menuUI)
			{
				// One specific title object is positioned from its sprite bounds before the normal
				// out placement.
				if(ui.objectType == UI.ObjectType.Title && ui.menuObject.name == "Title - Menu")
				{
					tk2dSprite tk2d = ui.menuObject.GetComponent<tk2dSprite>();
					tk2d.transform.LocalPosition(-480f + tk2d.GetBounds().extents.x + 25f, 228f, 0f);
				}
				ui.Init();
			}
		}
		private void Awake()
		{
			Init();
		}
		public void SlideIn()
		{
			// The empty action lets callers slide without a callback.
			SlideIn(() => { });
		}
		public void SlideIn(System.Action action)
		{
			// The null binds to the params GameObject[] overload, so the components are re-enabled
			// afterwards.
			SlideIn(action, null);
		}
		public void SlideIn(System.Action action, bool isEnableMono)
		{
			SlideIn(action, isEnableMono, null);
		}
		public void SlideIn(System.Action action, params GameObject[] skipTheseGameObjects)
		{
			SlideIn(action, true, skipTheseGameObjects);
		}
		public void SlideIn(System.Action action, bool isEnableMono, params GameObject[] skipTheseGameObjects)
		{
			Slide(
				inTime,
				iTween.EaseType.easeOutCirc,
				action,
				isEnableMono,
				false,
				skipTheseGameObjects
				);
		}
		public void ResetMainPosition()
		{
			foreach(Transform item in
			        menuUI.Where(ui => ui.objectType == UI.ObjectType.Main)
			        .Select(ui => ui.menuObject.transform).ToArray())
			{
				// Main objects are shifted 1900 along X after a slide out, which is why SlideOut
				// asks for this reset.
				item.LocalPositionX(item.localPosition.x + 1900f);
			}
		}

		public void SlideOut()
		{
			SlideOut(() => { });
		}
		public void SlideOut(System.Action action)
		{
			SlideOut(action, null);
		}
		public void SlideOut(System.Action action, bool isEnableMono)
		{
			SlideOut(action, isEnableMono, null);
		}
		public void SlideOut(System.Action action, params GameObject[] skipTheseGameObjects)
		{
			SlideOut(action, true, skipTheseGameObjects);
		}
		public void SlideOut(System.Action action, bool isEnableMono, params GameObject[] skipTheseGameObjects)
		{
			Slide(
				outTime,
				iTween.EaseType.easeInQuad,
				action,
				isEnableMono,
				true,
				skipTheseGameObjects
				);
		}

		private void Slide(float slideTime, iTween.EaseType easeType, System.Action action, bool isEnableMono, bool isResetMainPosition, params GameObject[] skipTheseGameObjects)
		{
			// Input and the menu scripts stay off until WaitActionComplete turns them back on.
			GuideButton.IsEnable = false;
			foreach(MonoBehaviour mono in transform.root.GetComponents<BonusMenuBase>())
			{
				mono.enabled = false;
			}

			float time = slideTime;
			float delay = 0f;
			// Example: 0.9 s over 3 entries with distinct ids gives 0.3. The groups start at 0,
			// 0.3 and 0.6 with durations 0.9, 0.6 and 0.3, so they all finish at 0.9.
			float widthTime = time / menuUI.Length;
			int checkExitBonusMenu = easeType == iTween.EaseType.easeInQuad ? 1 : 0; // 1 = exit

			// An exit with more than five entries uses a fixed 0.08 step and an extra 0.03 per
			// group, as the delay line below adds.
			widthTime = checkExitBonusMenu == 1 && menuUI.Length > 5 ? 0.08f : widthTime;
			foreach(int id in menuUI.Select(ui => ui.menuId).Distinct())
			{
				// Slide out takes only entries that are in, and slide in takes only entries that
				// are out; inactive objects are ignored.
				foreach(UI ui in menuUI.Where(u => u.menuId == id && u.menuObject.activeSelf && u.IsIn == (checkExitBonusMenu == 1)).ToArray())
				{
					// The entry is skipped when the loop ends early because its object matched one
					// in skipTheseGameObjects.
					if(skipTheseGameObjects != null)
					{
						int i = 0;
						for(; i < skipTheseGameObjects.Length; i++)
						{
							if(skipTheseGameObjects[i] == ui.menuObject)
								break;
						}
						if(i != skipTheseGameObjects.Length)
							continue;
					}

					// Buttons are greyed while they move and turned white again in
					// WaitActionComplete.
					if(ui.objectType == UI.ObjectType.Button)
					{
						ui.menuObject.transform.ChangeTK2DColorThisObjectAndAllChildren(Color.gray);
					}

					// This read flips the entry's state, so SlideDirection on the next line
					// already sees the new state.
					float slideTo = ui.SlideTo;
					iTween.MoveTo(
						ui.menuObject,
						iTween.Hash(
							ui.SlideDirection, slideTo,
							"time", time,
							"delay", delay,
							"easetype", easeType
							)
						);
				}
				// Each group starts one step later and runs one step shorter than the group before
				// it.
				delay += checkExitBonusMenu == 1 && menuUI.Length > 5 ? widthTime + 0.03f : widthTime;
				time -= widthTime;
			}

			StartCoroutine(
				WaitActionComplete(
					slideTime + (checkExitBonusMenu == 1 && menuUI.Length > 5 ? 0.2f : 0.1f),
					action,
					isEnableMono,
					isResetMainPosition
					)
				);
		}

		private IEnumerator WaitActionComplete(float time, System.Action action, bool isEnableMono, bool isResetMainPosition)
		{
			// If nothing is active, nothing moved, so the callback runs without waiting.
			if(menuUI.All(u => u.menuObject.activeSelf == false)) time = 0f;
			yield return new WaitForSeconds(time);

			// Runs before the callback, so the action sees the reset positions.
			if(isResetMainPosition)
			{
				ResetMainPosition();
			}

			// When isEnableMono is false, the menu scripts stay disabled after the slide.
			if(isEnableMono)
			{
				foreach(MonoBehaviour mono in transform.root.GetComponents<BonusMenuBase>())
				{
					mono.enabled = true;
				}
			}
			// The button colours and GuideButton are restored only after the action runs.
			action();

			foreach(Transform t in menuUI.Where(u => u.objectType == UI.ObjectType.Button).Select(u => u.menuObject.transform))
			{
				t.ChangeTK2DColorThisObjectAndAllChildren(Color.white);
			}
			GuideButton.IsEnable = true;
		}
	}
}
