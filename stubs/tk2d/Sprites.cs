// Stand-in for 2D Toolkit's sprites: tk2dBaseSprite, tk2dSprite, tk2dClippedSprite and tk2dStaticSpriteBatcher show
// a sprite definition of a tk2dSpriteCollectionData (a list of named definitions) with colour and scale; no mesh is built.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = Mathf.Clamp(value, 0, collection.spriteDefinitions.Length - 1); }
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return collection.spriteDefinitions[_spriteId]; }
	public int GetSpriteIdByName(string name) { return collection.GetSpriteIdByName(name); }
	public bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection) { return collection == spriteCollection; }

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

	public bool SetSprite(string spriteName)
	{
		int id = collection.GetSpriteIdByName(spriteName, -1);
		if (id < 0) Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
		else spriteId = id;
		return id >= 0;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		return SetSprite(spriteName);
	}

	public Bounds GetBounds()
	{
		Vector3[] b = GetCurrentSpriteDef().boundsData;
		return new Bounds(Vector3.Scale(b[0], scale), Vector3.Scale(b[1], scale));
	}

	public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) where T : tk2dBaseSprite
	{
		T sprite = go.AddComponent<T>();
		sprite.SetSprite(spriteCollection, spriteId);
		return sprite;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		return AddComponent<tk2dSprite>(go, spriteCollection, spriteId);
	}

	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName)
	{
		return AddComponent<tk2dSprite>(go, spriteCollection, spriteCollection.GetSpriteIdByName(spriteName));
	}

	public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		var go = new GameObject();
		AddComponent(go, tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture, size, region, anchor), 0);
		return go;
	}
}

// ClipRect is the part of the sprite shown, in fractions of its size.
public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect { get; set; } = new Rect(0, 0, 1, 1);
}

[Serializable]
public class tk2dBatchedSprite
{
	public Color color = Color.white;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	public tk2dBatchedSprite[] batchedSprites = new tk2dBatchedSprite[0];

	public void Build() { }	// rebuilds the batch mesh: the stand-in builds none
}
