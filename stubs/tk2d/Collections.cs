// Stand-in for 2D Toolkit's sprite collections: tk2dSpriteCollectionData (named tk2dSpriteDefinitions; a prefab sets
// them with spriteNames="a;b;c"), tk2dSpriteCollectionSize, tk2dRuntime.SpriteCollectionGenerator, tk2dSystem.
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData = { Vector3.zero, Vector3.zero };	// centre and size, in units
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public tk2dSpriteCollectionData inst { get { return this; } }

	public string[] spriteNames { set { spriteDefinitions = value.Select(n => new tk2dSpriteDefinition { name = n }).ToArray(); } }

	public int GetSpriteIdByName(string name) { return GetSpriteIdByName(name, 0); }

	internal int GetSpriteIdByName(string name, int defaultValue)
	{
		int id = Array.FindIndex(spriteDefinitions, d => d.name == name);
		return id < 0 ? defaultValue : id;
	}
}

public class tk2dSpriteCollectionSize
{
	internal float pixelsPerMeter;

	public static tk2dSpriteCollectionSize PixelsPerMeter(float pixelsPerMeter) { return new tk2dSpriteCollectionSize { pixelsPerMeter = pixelsPerMeter }; }
}

namespace tk2dRuntime
{
	public static class SpriteCollectionGenerator
	{
		// One sprite named after the texture: the region, its origin at anchor (pixels from the region's top left).
		public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
		{
			var data = new GameObject("SpriteCollection").AddComponent<tk2dSpriteCollectionData>();
			float ppm = size.pixelsPerMeter;
			data.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = texture.name, boundsData = new[] {
				new Vector3((region.width / 2 - anchor.x) / ppm, (anchor.y - region.height / 2) / ppm, 0),
				new Vector3(region.width / ppm, region.height / ppm, 0) } } };
			return data;
		}
	}
}

// 2D Toolkit's named resources are Resources paths here.
public static class tk2dSystem
{
	public static T LoadResourceByName<T>(string name) where T : UnityEngine.Object { return Resources.Load<T>(name); }
}
