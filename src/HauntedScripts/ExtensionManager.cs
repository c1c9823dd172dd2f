/*
 * Extension helpers for Unity transforms and tk2d objects: set one component of local scale or
 * position, fill a text mesh from a Lua table, change color or alpha on sprites, text meshes and
 * batched sprites down a whole hierarchy, and list one field from every row of a Lua table.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ExtensionManager
{	
	// Transform(localScale)
	public static void LocalScaleX (this Transform obj, float x)
	{
		// localScale returns a copy of the struct, so one axis is changed by building a new vector
		// from the two it keeps.
		obj.localScale = new Vector3 (x, obj.localScale.y, obj.localScale.z);
	}
	public static void LocalScaleY(this Transform obj, float y)
	{
		obj.localScale = new Vector3 (obj.localScale.x, y, obj.localScale.z);
	}
	public static void LocalScaleZ(this Transform obj, float z)
	{
		obj.localScale = new Vector3 (obj.localScale.x, obj.localScale.y, z);
	}
	public static void LocalScaleXYZ(this Transform obj, float xyz)
	{
		obj.localScale = new Vector3 (xyz, xyz, xyz);
	}

	// Transform(localPosotion)
	public static void LocalPositionX (this Transform obj, float x)
	{
		obj.localPosition = new Vector3 (x, obj.localPosition.y, obj.localPosition.z);
	}
	public static void LocalPositionY(this Transform obj, float y)
	{
		obj.localPosition = new Vector3 (obj.localPosition.x, y, obj.localPosition.z);
	}
	public static void LocalPositionZ(this Transform obj, float z)
	{
		obj.localPosition = new Vector3 (obj.localPosition.x, obj.localPosition.y, z);
	}
	public static void LocalPositionXYZ(this Transform obj, float xyz)
	{
		// All three axes take the same value.
		obj.localPosition = new Vector3 (xyz, xyz, xyz);
	}
	public static void LocalPosition(this Transform obj, float x, float y, float z)
	{
		obj.localPosition = new Vector3 (x, y, z);
	}

	// TextMesh
	public static void SetTextFromTable (this tk2dTextMesh obj, string path ,int key)
	{
		// The table handle is disposed as soon as the single string has been read.
		using (var textTable = HauntedLua.Instance().GetTable (path)) {
			obj.SetText (textTable.GetString (key));
		}
	}
	
	public static void SetTextFromTable (this tk2dTextMesh obj, string path ,string key)
	{
		using (var textTable = HauntedLua.Instance().GetTable (path)) {
			obj.SetText (textTable.GetString (key));
		}
	}
	// tk2dSprite
	public static void TK2DColorAlpha (this tk2dSprite obj, float alpha)
	{
		// RGB stays as it is and only alpha is replaced.
		obj.color = new Color (obj.color.r, obj.color.g, obj.color.b, alpha);
	}
	
	public static void TK2DColor (this tk2dSprite obj, Color color)
	{
		obj.color = new Color (color.r, color.g, color.b, color.a);
	}

	public static void TK2DColorAlpha (this tk2dTextMesh obj, float alpha)
	{
		obj.color = new Color (obj.color.r, obj.color.g, obj.color.b, alpha);
	}
	
	public static void TK2DColor (this tk2dTextMesh obj, Color color)
	{
		obj.color = new Color (color.r, color.g, color.b, color.a);
	}

	public static void TK2DColorAlpha (this tk2dBatchedSprite obj, float alpha)
	{
		obj.color = new Color (obj.color.r, obj.color.g, obj.color.b, alpha);
	}

	public static void TK2DColor (this tk2dBatchedSprite obj, Color color)
	{
		obj.color = new Color (color.r, color.g, color.b, color.a);
	}
	public static void ChangeTK2DAlphaThisObjectAndAllChildren (this Transform obj ,float alpha)
	{
		var sprite = obj.GetComponent <tk2dSprite> ();
		if (sprite != null) {
			sprite.TK2DColorAlpha (alpha);
		}
		
		var tm = obj.GetComponent <tk2dTextMesh> ();
		if (tm != null) {
			tm.TK2DColorAlpha (alpha);
		}
		
		var sb = obj.GetComponent <tk2dStaticSpriteBatcher> ();
		if (sb != null) {
			foreach (var c in sb.batchedSprites) {
				c.TK2DColorAlpha (alpha);
			}
			// Build is needed after editing batchedSprites, or the batched mesh keeps showing the
			// old colors.
			sb.Build ();
		}
		
		// Recursion is depth-first, so every descendant at any depth gets the same alpha.
		foreach (Transform t in obj) {
			t.ChangeTK2DAlphaThisObjectAndAllChildren (alpha);
		}
	}

	public static void ChangeTK2DColorThisObjectAndAllChildren (this Transform obj ,Color color)
	{
		var sprite = obj.GetComponent <tk2dSprite> ();
		if (sprite != null) {
			sprite.TK2DColor (color);
		}
		
		var tm = obj.GetComponent <tk2dTextMesh> ();
		if (tm != null) {
			tm.TK2DColor (color);
		}
		
		var sb = obj.GetComponent <tk2dStaticSpriteBatcher> ();
		if (sb != null) {
			foreach (var c in sb.batchedSprites) {
				c.TK2DColor (color);
			}
			sb.Build ();
		}
		
		foreach (Transform t in obj) {
			t.ChangeTK2DColorThisObjectAndAllChildren (color);
		}
	}

	public static void SetText (this tk2dTextMesh textMesh, object text)
	{
		// maxChars is sized before the text is set so nothing is cut off; "12345" sets maxChars to
		// 5.
		textMesh.maxChars = text.ToString ().Length;
		textMesh.text = text.ToString ();
	}
	/// <summary>
	/// 何かの文字列で指定したテーブルの各要素から、キーに対応するString型の値を順に返すメソッド。
	/// </summary>
	/// <param name="pathAndKey">&quot;パス&quot; + ',' + &quot;配列の値を持つキー名前&quot;があたえられているString型。</param>
	/// <returns>各要素のString型の値を順に返すIEnumerable。</returns>
	public static IEnumerable<string> GetStringArrayFromDatabaseByThisString (this string pathAndKey)
	{
		// The input must contain a comma; parts after the second are ignored, and spaces around
		// the path and the key are trimmed.
		var pk = pathAndKey.Split (',');
		pk [0] = pk [0].Trim ();
		pk [1] = pk [1].Trim ();
		
		// Because this is an iterator, the table is opened on the first MoveNext and disposed when
		// enumeration ends or the enumerator is disposed.
		using (var data = HauntedLua.Instance().GetTable (pk [0])) {
			
			int arrayIndex = 0;
			int dataIndex = 1;

			// arrayIndex counts from 0 against the length while dataIndex is the 1-based Lua row,
			// so a length of 2 reads rows 1 and 2.
			while (arrayIndex < data.GetLength()) {
				
				using(var d = data.GetTable (dataIndex)) {
					
					yield return d.GetString (pk [1]);
				}
				
				arrayIndex ++;
				dataIndex ++;
			}
		}
	}
}
