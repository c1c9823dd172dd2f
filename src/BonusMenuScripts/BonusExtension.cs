using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Scene.BonusMenu
{

	/// <summary>
	/// Input helpers here report a button state and, when it is true, play a menu sound as a side
	/// effect. Every call that returns true plays the sound again, so check each button once per
	/// decision.
	/// </summary>
	public static class BonusExtension
	{

		#region VitaButtonInput

		//	何かのボタン。

		/// <summary>
		/// ×Press。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool CROSS_DOWN (this VitaButtonInput v)
		{
			// The one-argument form always plays the sound; pass false to test the button
			// silently.
			return CROSS_DOWN (v, true);

		}

		/// <summary>
		/// ×Press。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		/// <param name='isPlaySound'>
		/// isPlaySound。
		/// </param> 
		public static bool CROSS_DOWN (this VitaButtonInput v, bool isPlaySound)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kCross)) {

				if (isPlaySound) {
					// The sound plays only on the press frame; repeat frames are handled by the
					// _REPEAT helpers.
					BonusAudioManager.Instance.SY_X();
				}
				return true;
			}

			return false;
		}


	
		/// <summary>
		/// ○Press.
	 	/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool CIRCLE_DOWN (this VitaButtonInput v)
		{
			return CIRCLE_DOWN (v, true);
		}

		/// <summary>
		/// ○Press.
	 	/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		/// <param name='isPlaySound'>
		/// IsPlaySound.
		/// </param>
		public static bool CIRCLE_DOWN (this VitaButtonInput v, bool isPlaySound)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kCircle)) {
				if (isPlaySound) {
					BonusAudioManager.Instance.SY_Others();
				}
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// ■Press。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool SQUARE_DOWN (this VitaButtonInput v)
		{
			// There is no silent overload, so Square always plays SY_Others on press. Triangle,
			// Select, Start, Right and Left behave the same way with their own sounds.
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kSquare)) {
				BonusAudioManager.Instance.SY_Others();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// △Press  
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput.
		/// </param>
		public static bool TRIANGLE_DOWN (this VitaButtonInput v)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kTriangle)) {
				BonusAudioManager.Instance.SY_Others();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Select。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool SELECT_DOWN (this VitaButtonInput v)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kSelect)) {
				BonusAudioManager.Instance.SY_Others();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// RightShoulderDown.
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool RIGHTSHOULDER_DOWN (this VitaButtonInput v)
		{
			return RIGHTSHOULDER_DOWN (v, true);
		}

		/// <summary>
		/// RightShoulderDown。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		/// <param name='isPlaySound'>
		/// IsPlaySound。
		/// </param>
		public static bool RIGHTSHOULDER_DOWN (this VitaButtonInput v, bool isPlaySound)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kRightShoulder)) {
				
				if (isPlaySound) {
					BonusAudioManager.Instance.SY_LR();
				}
				return true;
				
			}
			
			return false;
		}


		/// <summary>
		/// RightShoulderRepeat。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool RIGHTSHOULDER_REPEAT (this VitaButtonInput v)
		{
			// Repeat helpers have no silent form and always play SY_LR.
			if (v.IsButtonRepeat (VitaButtonInput.ButtonFlag.kRightShoulder)) {
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// RightShoulderを押しているとき。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool RIGHTSHOULDER_MOVEMENTCURSOR (this VitaButtonInput v)
		{
			// The `|` operator runs both calls every time, so the repeat check and its sound still
			// run after a fresh press. If both report true in one frame, SY_LR plays twice. Both
			// calls use the sounding forms, so cursor movement is never silent.
			return RIGHTSHOULDER_DOWN (v) | RIGHTSHOULDER_REPEAT (v);
		}
		


		/// <summary>
		/// LeftShoulder。
		/// </summary>
		/// <returns>
		/// The shoulder.
		/// </returns>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool LEFTSHOULDER_DOWN (this VitaButtonInput v)
		{
			return LEFTSHOULDER_DOWN (v, true);
		}

		/// <summary>
		/// LeftShoulder。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		/// <param name='isPlaySound'>
		/// IsPlaySound。
		/// </param>
		public static bool LEFTSHOULDER_DOWN (this VitaButtonInput v, bool isPlaySound)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kLeftShoulder)) {
				
				if (isPlaySound) {
					BonusAudioManager.Instance.SY_LR();
				}
				return true;
				
			}
			
			return false;
		}


		/// <summary>
		/// LeftShoulderRepeat。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool LEFTSHOULDER_REPEAT (this VitaButtonInput v)
		{
			if (v.IsButtonRepeat (VitaButtonInput.ButtonFlag.kLeftShoulder)) {
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// LeftShoulderを押しているとき。
		/// </summary>
		/// <param name='v'>
		/// V.
		/// </param>
		public static bool LEFTSHOULDER_MOVEMENTCURSOR (this VitaButtonInput v)
		{
			return LEFTSHOULDER_DOWN (v) | LEFTSHOULDER_REPEAT (v);
		}



		/// <summary>
		/// UpDown。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool UP_DOWN (this VitaButtonInput v)
		{
			return UP_DOWN (v, true);
		}

		/// <summary>
		/// UpDown。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		/// <param name='isPlaySound'>
		/// isPlaySound。
		/// </param>
		public static bool UP_DOWN (this VitaButtonInput v, bool isPlaySound)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kUp)) {
				
				if (isPlaySound) {
					BonusAudioManager.Instance.SY_LR();
				}
				return true;
				
			}
			
			return false;
		}

		/// <summary>
		/// UpRepeat。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool UP_REPEAT (this VitaButtonInput v)
		{
			if (v.IsButtonRepeat (VitaButtonInput.ButtonFlag.kUp)) {
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Upを押しているとき。
		/// </summary>
		/// <param name='v'>
		/// V.
		/// </param>
		public static bool UP_MOVEMENTCURSOR (this VitaButtonInput v)
		{
			return UP_DOWN (v) | UP_REPEAT (v);
		}

		/// <summary>
		/// DownDown。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool DOWN_DOWN (this VitaButtonInput v)
		{
			return DOWN_DOWN (v, true);
		}

		/// <summary>
		/// DownDown。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		/// <param name='isPlaySound'>
		/// IsPlaySound。
		/// </param>
		public static bool DOWN_DOWN (this VitaButtonInput v, bool isPlaySound)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kDown)) {
				
				if (isPlaySound) {
					BonusAudioManager.Instance.SY_LR();
				}
				return true;
				
			}
			
			return false;
		}

		/// <summary>
		/// DownRepeat。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool DOWN_REPEAT (this VitaButtonInput v)
		{
			if (v.IsButtonRepeat (VitaButtonInput.ButtonFlag.kDown)) {
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Downを押しているとき。
		/// </summary>
		/// <param name='v'>
		/// V.
		/// </param>
		public static bool DOWN_MOVEMENTCURSOR (this VitaButtonInput v)
		{
			return DOWN_DOWN (v) | DOWN_REPEAT (v);
		}

		/// <summary>
		/// RightDown。
		/// </summary>
		/// <returns>
		/// The down.
		/// </returns>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool RIGHT_DOWN (this VitaButtonInput v)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kRight)) {
				
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// RightRepeat。
		/// </summary>
		/// <returns>
		/// The repeat.
		/// </returns>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool RIGHT_REPEAT (this VitaButtonInput v)
		{
			if (v.IsButtonRepeat (VitaButtonInput.ButtonFlag.kRight)) {
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Rightを押しているとき。
		/// </summary>
		/// <param name='v'>
		/// V.
		/// </param>
		public static bool RIGHT_MOVEMENTCURSOR (this VitaButtonInput v)
		{
			return RIGHT_DOWN (v) | RIGHT_REPEAT (v);
		}

		/// <summary>
		/// LeftDown。
		/// </summary>
		/// <returns>
		/// The down.
		/// </returns>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool LEFT_DOWN (this VitaButtonInput v)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kLeft)) {
				
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// LeftRepeat。
		/// </summary>
		/// <returns>
		/// The repeat.
		/// </returns>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool LEFT_REPEAT (this VitaButtonInput v)
		{
			if (v.IsButtonRepeat (VitaButtonInput.ButtonFlag.kLeft)) {
				BonusAudioManager.Instance.SY_LR();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Leftを押しているとき
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool LEFT_MOVEMENTCURSOR (this VitaButtonInput v)
		{
			return LEFT_DOWN (v) | LEFT_REPEAT (v);
		}


		/// <summary>
		/// start。
		/// </summary>
		/// <param name='v'>
		/// VitaButtonInput。
		/// </param>
		public static bool START_DOWN (this VitaButtonInput v)
		{
			if (v.IsButtonDown (VitaButtonInput.ButtonFlag.kStart)) {
				
				BonusAudioManager.Instance.SY_Others();
				return true;
			}
			
			return false;
		}

		#endregion VitaButtonInput


		#region GameObject

		/// <summary>
		/// GameObjectにアタッチしているtk2dTextMeshコンポーネントを外部に出力。
		/// </summary>
		/// <returns>
		/// The t k2 d text mesh.
		/// </returns>
		/// <param name='obj'>
		/// Object.
		/// </param>
		public static tk2dTextMesh TK2DTextMesh (this Transform obj)
		{
			// A missing component is only logged and null is returned, so callers must null-check.
			tk2dTextMesh result = obj.GetComponent<tk2dTextMesh> ();

			if (result == null) {
				Debug.Log ("Error Method: TK2DTextMesh, Object Name: " + obj.name + ", Reason: No tk2dTextMesh component");
			}

			return result;
			
		}



		/// <summary>
		/// GameObjectにアタッチしているtk2dSpriteコンポーネントを外部に出力。
		/// </summary>
		/// <returns>
		/// The t k2 d sprite.
		/// </returns>
		/// <param name='obj'>
		/// Object.
		/// </param>
		public static tk2dSprite TK2DSprite (this Transform obj)
		{
			tk2dSprite result = obj.GetComponent<tk2dSprite> ();

			if (result == null) {
				Debug.Log ("Error Method: tk2dSprite, Object Name: " + obj.name + ", Reason: No tk2dSprite component");
			}

			return result;
			
		}
			
		/// <summary>
		/// GameObjectをアクティブ／非アクティブにします。
		/// </summary>
		/// <param name='obj'> Object. </param>
		/// <param name='value'> Value. </param>
		public static void SetActive (this Transform obj, bool value)
		{
			// This acts on the whole GameObject, so all its components and children go inactive,
			// not just the Transform.
			obj.gameObject.SetActive (value);
		}
		#endregion GameObject


		#region Transform

		/// <summary>
		/// 表示状態にあるTransformのみを返す
		/// </summary>
		/// <returns>
		/// The only render child.
		/// </returns>
		/// <param name='obj'>
		/// Object.
		/// </param>
		public static IEnumerable<Transform> GetOnlyRenderChild (this Transform obj)
		{
			// Only direct children are examined. The check runs lazily at enumeration time, so it
			// sees renderer changes made before iterating. Children without a renderer are
			// skipped.
			for (int i = 0; i < obj.childCount; i++) {
				Transform t = obj.GetChild (i);
				
				if (t.renderer != null && t.renderer.enabled) {
					yield return t;
				}
			}
		}

		/// <summary>
		/// GameObjectにアタッチしているRenderer以下の子を全て表示／非表示にします。
		/// </summary>
		/// <param name='obj'> Object. </param>
		/// <param name='enable'> Enable. </param>
		public static void SetRenderer (this Transform obj, bool enable)
		{
			// This recurses depth-first through every descendant. An object without a Renderer is
			// left alone, but its children are still visited.
			if (obj.GetComponent <Renderer> () != null) {
				obj.renderer.enabled = enable;
			}

			foreach (Transform t in obj) {
				t.SetRenderer (enable);
			}
		}

		/// <summary>
		/// AddComponent。
		/// </summary>
		/// <returns>
		/// The component.
		/// </returns>
		/// <param name='obj'>
		/// Object.
		/// </param>
		/// <typeparam name='T'>
		/// T：Componentをつくる。
		/// </typeparam>
		public static T AddComponent <T> (this Transform obj) where T : Component
		{
			return obj.gameObject.AddComponent <T> ();
		}

		#endregion Transform

		#region GenericExtensions
		
		/// <summary>
		/// Array.
		/// </summary>
		public static TResult[] ToArray <T,TResult>(this IEnumerable<T> obj, Func <T, TResult>selector)
		{
			// The source is enumerated immediately; later changes to it are not reflected in the
			// array.
			return obj.Select (selector).ToArray ();			
		}

		/// <summary>
		/// List.
		/// </summary>
		public static void Remove <T>(this List<T> obj, T[] items)
		{
			// Each List.Remove call drops only the first equal element and ignores items that are
			// not present. Duplicates in items therefore remove one copy each: [a, a, b] minus [a]
			// leaves [a, b]. A null items array throws when Length is read.
			for (int i = 0, max = items.Length; i < max; i++) {
				obj.Remove (items[i]);
			}
		}

		/// <summary>
		/// Arrayの文字列を引数に入れて、一致するIndexを返す。
		/// </summary>
		/// <returns>
		/// The index.
		/// </returns>
		/// <param name='obj'>
		/// Object.
		/// </param>
		/// <param name='match'>
		/// Match.
		/// </param>
		public static int FindIndex <T> (this T[] obj, Predicate <T> match) 
		{
			// Returns the first matching index, or -1 when nothing matches or the array is empty.
			for (int i = 0, max = obj.Length; i < max; i++) {
				if (match (obj[i])) {
					return i;
				}
			}	
			return -1;
		}
		#endregion GenericExtensions
}
}
