// Test helpers: the host's part, as the example plays it (frames, buttons, the inspector's fields, scene objects, level loads).
using System;
using UnityEngine;

static class Play
{
	static bool booted_;

	// Boots once through the example's boot scene; the game's singletons then live for the whole run.
	public static void Boot()
	{
		// A failed boot leaves booted_ false, so the next test tries again.
		if (!booted_) booted_ = Program.Boot();
		Xunit.Assert.True(booted_);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.Frame(Program.kFrameTime);
	}

	// Runs frames until the condition holds; false if it never does within max frames.
	public static bool Until(Func<bool> condition, int max = 3000)
	{
		// The condition is checked once more after the loop, so at most max frames run and the
		// last check decides. Conditions may run up to max + 1 times.
		for (int i = 0; i < max && !condition(); i++) Host.Frame(Program.kFrameTime);
		return condition();
	}

	// Holds a button for some frames, then lets it go for one frame.
	public static void Press(string button, int hold = 1)
	{
		Host.SetButton(button, true);
		Frames(hold);
		Host.SetButton(button, false);
		// The released frame keeps two Press calls in a row from merging into one hold.
		Frames(1);
	}

	public static T Set<T>(T target, string field, object value)
	{
		Program.SetField(target, field, value);
		return target;
	}

	// Objects are built inactive under an inactive root, so that Awake sees the inspector's fields, as in a loaded scene.
	public static GameObject Obj(string name, Transform parent)
	{
		var go = new GameObject(name);
		// Inactive before reparenting. The object becomes active only with a parent, so roots and
		// prefab holders stay inactive, and children wait for their root's activation.
		go.SetActive(false);
		go.transform.parent = parent;
		go.SetActive(parent != null);
		return go;
	}

	// AddComponent with the inspector's fields, given as name, value pairs.
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		return Fields(go.AddComponent<T>(), fields);
	}

	// A serialized (maybe non-public) class with its fields, given as name, value pairs.
	public static object New(Type type, params object[] fields)
	{
		// True allows a non-public constructor.
		return Fields(Activator.CreateInstance(type, true), fields);
	}

	static T Fields<T>(T target, object[] fields)
	{
		// Takes name, value pairs: names must be strings, and an odd count throws on the missing
		// value.
		for (int i = 0; i < fields.Length; i += 2) Set(target, (string)fields[i], fields[i + 1]);
		return target;
	}

	public static tk2dTextMesh Text(string name, Transform parent) { return Add<tk2dTextMesh>(Obj(name, parent)); }

	// A sprite of the collection, set to the named sprite if one is given.
	public static tk2dSprite Sprite(string name, Transform parent, tk2dSpriteCollectionData collection, string sprite = null)
	{
		tk2dSprite s = Add<tk2dSprite>(Obj(name, parent), "collection", collection);
		if (sprite != null) s.SetSprite(sprite);
		return s;
	}

	// Waits until no level load is fading.
	public static void Settle()
	{
		Xunit.Assert.True(Until(() => !Common.Instance().is_level_load_fading));
	}

	// Waits until the scene has loaded and its fade is over, and the caller's condition (if any) holds.
	public static void Wait(string scene, Func<bool> also = null)
	{
		Xunit.Assert.True(Until(() => Application.loadedLevelName == scene && !Common.Instance().is_level_load_fading && (also == null || also())), "loading " + scene);
	}

	// Loads the scene as the game does (Common.LoadLevel, with its fade) and waits for it.
	public static void Load(string scene, Func<bool> also = null)
	{
		Common.Instance().LoadLevel(scene);
		Wait(scene, also);
	}

	// Loads the scene once no other load is fading, and waits for it.
	public static void Open(string scene, Func<bool> also = null)
	{
		// Loading starts only once the previous fade is over.
		Settle();
		Load(scene, also);
	}
}
