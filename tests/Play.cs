// Test helpers: the host's part, as the example plays it (frames, buttons, the inspector's fields).
using System;
using UnityEngine;

static class Play
{
	static bool booted_;

	// Boots once through the example's boot scene; the game's singletons then live for the whole run.
	public static void Boot()
	{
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
		for (int i = 0; i < max && !condition(); i++) Host.Frame(Program.kFrameTime);
		return condition();
	}

	// Holds a button for some frames, then lets it go for one frame.
	public static void Press(string button, int hold = 1)
	{
		Host.SetButton(button, true);
		Frames(hold);
		Host.SetButton(button, false);
		Frames(1);
	}

	public static T Set<T>(T target, string field, object value)
	{
		Program.SetField(target, field, value);
		return target;
	}
}
