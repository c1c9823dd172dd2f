/*
 * Reads rows from Lua tables into objects or grouped lists by copying values into properties
 * marked with LuaDataKey, and offers lazily cached input, UI and system-data accessors plus a
 * helper that swaps a displayed event image. Accessors fetch their object on first use and keep it
 * in a private field. The two static strings are looked up in Lua on first read and shared by
 * every instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace Scene.BonusMenu
{
	public class BonusMenuBase : MonoBehaviour
	{
		VitaButtonInput _vitaButtonInput;
		MoveUI _moveUI;
		GuideButton _guideButton;
		Haunted.SystemData _systemData;

		public VitaButtonInput VitaButtonInput
		{
			get
			{
				if (_vitaButtonInput == null)
				{
					// The property named VitaButtonInput hides the type of the same name inside
					// this class, so the type is reached through global::.
					_vitaButtonInput = global::VitaButtonInput.Instance();
				}
				return _vitaButtonInput;
			}
		}

		public MoveUI MoveUI
		{
			get
			{
				if (_moveUI == null)
				{
					_moveUI = GetComponent<MoveUI>();
				}
				return _moveUI;
			}
		}

		public GuideButton GuideButton
		{
			get
			{
				if (_guideButton == null)
				{
					_guideButton = GetComponent <GuideButton>();
				}
				return _guideButton;
			}
		}

		public Haunted.SystemData SystemData
		{
			get {				
				if (_systemData == null)
				{
					_systemData = Common.Instance().system_data;
				}
				return _systemData;
			}
		}

		/// <summary>
		/// Lua arrays start at 1, so row i fills slot i-1; a table of length 3 reads rows 1..3 into
		/// slots 0..2. With isMono, T is added as a component to this GameObject instead of being
		/// constructed.
		/// </summary>
		protected T[] DeserializeLuaData <T>(string path, bool isMono) where T : class
		{
			T[] data = null;

			using (var table = HauntedLua.Instance().GetTable(path)) {

				data = new T[table.GetLength()];

				for (int i = 1; i <= data.Length; i++) {

					if (!isMono) {
						data[i - 1] = (T)Activator.CreateInstance(typeof(T));
					} else {
						data[i - 1] = gameObject.AddComponent(typeof(T).Name) as T;
					}

					using (var t = table.GetTable(i)) {

						PropertyInfo[] pInfo = data[i - 1].GetType().GetProperties();

						for (int n = 0; n < pInfo.Length; n++) {

							if (pInfo[n].GetCustomAttributes(typeof(LuaDataKey), false).Length > 0) {
								LuaDataKey key = pInfo[n].GetCustomAttributes(typeof(LuaDataKey), false)[0] as LuaDataKey;
								// Bool properties are read with GetBoolean; every other type is
								// read as a string and converted by Convert.ChangeType, so a "12"
								// becomes 12 for an int property.
								if (!pInfo[n].PropertyType.Equals(typeof(bool))) {
									pInfo[n].SetValue(data[i - 1], Convert.ChangeType(t.GetString(key.key), pInfo[n].PropertyType), null);
								} else {
									pInfo[n].SetValue(data[i - 1], Convert.ChangeType(t.GetBoolean(key.key), pInfo[n].PropertyType), null);
								}
							}
						}
					}
				}
			}

			// Every component of type T on this GameObject, both the ones just added and any
			// already there, is scheduled for destruction one second later.
			if (isMono) {
				UnityEngine.Component[] components = gameObject.GetComponents(typeof(T));
				foreach (var item in components) {
					GameObject.Destroy(item, 1.0f);
				}
			}

			return data;
		}


		/// <summary>
		/// Rows are grouped by the string in their key column, and rows that share a value are
		/// appended in table order; keys "a","b","a" give a→[row1,row3], b→[row2]. Unlike
		/// DeserializeLuaData, every property goes through GetString.
		/// </summary>
		protected Dictionary<string, List<T>> DeserializeLuaDataToDictionary <T>(string path, string key) where T : new()
		{
			Dictionary <string, List<T>> result = new Dictionary<string, List<T>> ();

			var data = HauntedLua.Instance().GetTable (path);

			try {
				for (int i = 1; i <= data.GetLength(); i++) {
					
					var d = new T ();
					var t = data.GetTable (i);
					
					try {
						PropertyInfo[] pInfo = d.GetType().GetProperties();
						for (int n = 0; n < pInfo.Length; n++) {
							
							if (pInfo[n].GetCustomAttributes (typeof(LuaDataKey), false).Length > 0) {
								LuaDataKey keyAttr = pInfo [n].GetCustomAttributes (typeof(LuaDataKey), false) [0] as LuaDataKey;
								
								pInfo [n].SetValue (d, Convert.ChangeType (t.GetString (keyAttr.key), pInfo [n].PropertyType), null);
							}
						}
						
						if (!result.ContainsKey (t.GetString (key))) {
							result.Add (t.GetString (key), new List <T> (){d});
						} else {
							result[t.GetString (key)].Add (d);
						}
					} finally {
						if (t != null) t.Dispose ();
					}
				}
			} finally {
				if (data != null) data.Dispose ();	
			}
			return result;
		}


		static string _unknownText = string.Empty;
		static string _unknownImageInCastMessage = string.Empty;

		public static string UnknownText
		{
			get {
				// The value is fetched from the string table on the first read and then served
				// from the static field.
				if (_unknownText == string.Empty) {
					using (var c = HauntedLua.Instance().GetTable ("Database.StringTable")) {
						_unknownText = c.GetString ("unknown");
					}
				}
				
				return _unknownText;
			}
		}

		public static string UnknownImageInCastMessage
		{
			get {
				if (_unknownImageInCastMessage == string.Empty) {
					using (var c = HauntedLua.Instance().GetTable ("Database.CastMessage")) {
						_unknownImageInCastMessage = c.GetString ("unknown_image");
					}
				}
				
				return _unknownImageInCastMessage;
			}
		}

		// 引数のファイル名からnewしたImageを引数のローカルポジションにおいて返す
		// 前の物を削除してくれる
		public tk2dSprite GenerateImageFromResource (tk2dSprite img, string fileName, Transform parent, Vector3 localPosition)
		{
			// When no texture loads, null comes back and the old img is left as it is.
			Texture tex = Resources.Load<Texture> ("Texture/event/" + fileName);
			
			if (tex != null) {
				if (img != null) {
					if (img.Collection != null) {
						// The old sprite's collection object is destroyed along with the sprite,
						// because each sprite built from a texture gets its own collection.
						GameObject.Destroy (img.Collection.gameObject);
					}
					GameObject.Destroy (img.gameObject);
					img = null;
				}
				GameObject go = tk2dSprite.CreateFromTexture (
					tex,
					tk2dSpriteCollectionSize.PixelsPerMeter (1.0f),
					new Rect (0, 0, tex.width, tex.height),
					new Vector2 (tex.width / 2f, tex.height / 2f)
					);

				go.name = "image";
				go.transform.parent = parent;
				go.transform.localPosition = localPosition;
				go.layer = LayerMask.NameToLayer ("UI");
				go.GetComponent<tk2dSprite> ().GetCurrentSpriteDef ().name = fileName;

				return go.GetComponent<tk2dSprite> ();
			} else {
				return null;
			}
		}
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class LuaDataKey	: Attribute
	{
		/// <summary>
		/// Names the Lua field that the marked property is filled from.
		/// </summary>
		public string key;
	}
}
