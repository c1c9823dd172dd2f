/*
 * Static helpers for tk2d visuals: two methods walk a transform's children via ScriptHelper and
 * recolor or re-alpha each child's sprite, text mesh or static sprite batch, skipping children
 * whose names match an exclusion regardless of case. A third checks whether a sprite collection
 * defines a sprite with a given name.
 */
using System;
using System.Linq;

using UnityEngine;

public static class SpriteHelper
{
	/// <summary>
	/// 指定色、除外項目を除き、子供のスプライトやテキストの色を変更する
	/// </summary>
	public static void ChangeChildrenColor
	(
		Transform transformTarget,
		Color color,
		params string[] exclusions
	)
	{
		// A null or destroyed transform is ignored through Unity's bool conversion.
		if(!transformTarget)
		{
			return;
		}
		
		ScriptHelper.EnumerateTransformChildren(transformTarget, child =>
		{
			if(exclusions.ToList().Exists
			(
				st => st.ToLower() == child.name.ToLower()
			))
			{
				return;
			}
			
			// Only the first matching component kind is changed per child, checked in the order
			// sprite, text mesh, batcher.
			var sprite = child.GetComponent<tk2dBaseSprite>();
			if(sprite != null)
			{
				sprite.color = color;
				return;
			}
			
			var textMesh = child.GetComponent<tk2dTextMesh>();
			if(textMesh != null)
			{
				textMesh.color = color;
				return;
			}
			
			//	スプライトバッチはリビルド
			var batcher = child.GetComponent<tk2dStaticSpriteBatcher>();
			if(batcher != null)
			{
				var batchSprites = batcher.batchedSprites;
				for(var i = batchSprites.Length - 1; i >= 0; i--)
				{
					batchSprites[i].color = color;
				}
				// The batched sprites are built into one mesh, so Build regenerates it for the new
				// colors to show.
				batcher.Build();
			}
		});
	}
	
	
	
	/// <summary>
	/// 指定アルファ値、除外項目を除き、子供のスプライトやテキストのアルファ値を変更する
	/// </summary>
	public static void ChangeChildrenAlpha
	(
		Transform transformTarget,
		float alpha,
		params string[] exclusions
	)
	{
		if(!transformTarget)
		{
			return;
		}
		
		ScriptHelper.EnumerateTransformChildren(transformTarget, child =>
		{
			if(exclusions.ToList().Exists
			(
				st => st.ToLower() == child.name.ToLower()
			))
			{
				return;
			}
			
			var sprite = child.GetComponent<tk2dBaseSprite>();
			if(sprite != null)
			{
				// Only alpha changes and each sprite keeps its RGB; Color is a struct, so it is
				// copied, edited and written back.
				var color = sprite.color;
				color.a = alpha;
				sprite.color = color;
				return;
			}
			
			var textMesh = child.GetComponent<tk2dTextMesh>();
			if(textMesh != null)
			{
				var color = textMesh.color;
				color.a = alpha;
				textMesh.color = color;
				return;
			}
			
			//	スプライトバッチはリビルド
			var batcher = child.GetComponent<tk2dStaticSpriteBatcher>();
			if(batcher != null)
			{
				var batchSprites = batcher.batchedSprites;
				for(var i = batchSprites.Length - 1; i >= 0; i--)
				{
					batchSprites[i].color.a = alpha;
				}
				batcher.Build();
			}
		});
	}
	
	
	
	/// <summary>
	/// 指定スプライトが存在するかどうか判定する
	/// </summary>
	public static bool Exists(tk2dSpriteCollectionData collection_data, string sprite_name)
	{
		var sprite_defs	= collection_data.spriteDefinitions;
		for(var i = sprite_defs.Length - 1; i >= 0; i--)
		{
			// Names compare case-sensitively, unlike the exclusion check in the methods above.
			if (sprite_defs[i].name == sprite_name)
			{
				return true;
			}
		}
		return false;
	}
}
