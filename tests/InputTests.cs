// J27: Vita buttons and sticks become VitaButtonInput flags and the events of both input controllers.
using System;
using System.Collections.Generic;
using System.Linq;
using Scene.OptionMenu;
using UnityEngine;
using Xunit;
using Flag = VitaButtonInput.ButtonFlag;
using Object = UnityEngine.Object;

/// <summary>
/// Test of one Vita-input path: host button and axis changes are turned into per-frame
/// VitaButtonInput flags, and the same press also fires events on both controllers attached below.
/// </summary>
public class InputTests
{
	[Fact]
	public void J27_VitaInput()
	{
		Play.Boot();
		Application.LoadLevel("Void");	// no other scene's input controllers count their events too
		VitaButtonInput input = VitaButtonInput.Instance();
		var log = new List<string>();
		GameObject controllers = new GameObject("Controllers");
		controllers.AddComponent<DeviceInputController>();
		controllers.AddComponent<VitaDeviceInputController>();
		// Every handler appends a tag to one shared list, so the final asserts can check both how
		// many events fired and in what order.
		Action down = () => log.Add("down"), pressed = () => log.Add("pressed"), released = () => log.Add("released");
		VitaDeviceInputController.VitaDelegateOnkCircleButton edown = () => log.Add("Edown"), eup = () => log.Add("Eup"), erepeat = () => log.Add("Erepeat");
		Action<Vector2> stick = v => log.Add("stick " + v.x);
		DeviceInputController.OnCircleButtonDown += down;
		DeviceInputController.OnCircleButtonPressed += pressed;
		DeviceInputController.OnCircleButtonReleased += released;
		DeviceInputController.OnLSChanged += stick;
		VitaDeviceInputController.OnkCircleButtonEDown += edown;
		VitaDeviceInputController.OnkCircleButtonEUp += eup;
		VitaDeviceInputController.OnkCircleButtonERepeat += erepeat;

		Host.SetButton("Circle", true);
		Play.Frames(1);
		Assert.True(input.IsButtonDown(Flag.kCircle) && input.IsButton(Flag.kCircle));
		Play.Frames(24);	// held past the repeat start (0.5 s), then repeating every 0.1 s
		// After 24 more frames the button is still held but no longer reported as down, so
		// IsButtonDown holds only on the frame the press begins.
		Assert.False(input.IsButtonDown(Flag.kCircle));
		Assert.True(input.IsButton(Flag.kCircle));
		Host.SetButton("Circle", false);
		Play.Frames(1);
		Assert.True(input.IsButtonUp(Flag.kCircle) && !input.IsButton(Flag.kCircle));
		Host.SetAxis("Left Stick Horizontal", -1);
		Play.Frames(1);
		Assert.True(input.IsButtonDown(Flag.kLSLeft));
		// Centring the stick again keeps it from staying deflected in the frames that follow.
		Host.SetAxis("Left Stick Horizontal", 0);

		// The events are static, so handlers left subscribed would keep writing to this log during
		// other tests.
		DeviceInputController.OnCircleButtonDown -= down;
		DeviceInputController.OnCircleButtonPressed -= pressed;
		DeviceInputController.OnCircleButtonReleased -= released;
		DeviceInputController.OnLSChanged -= stick;
		VitaDeviceInputController.OnkCircleButtonEDown -= edown;
		VitaDeviceInputController.OnkCircleButtonEUp -= eup;
		VitaDeviceInputController.OnkCircleButtonERepeat -= erepeat;
		Object.Destroy(controllers);
		// Object.Destroy takes effect at the end of the frame, so one frame passes before the log
		// is read.
		Play.Frames(1);

		int repeats = log.Count(e => e == "Erepeat");
		// A range is used because the exact number of repeat ticks depends on where frame
		// boundaries fall against the repeat timing.
		Assert.InRange(repeats, 3, 4);
		Assert.Equal(new[] { "down", "pressed", "Edown" }, log.Take(3));
		// The press fires "pressed" once, and every repeat fires it again, giving repeats + 1.
		Assert.Equal(repeats + 1, log.Count(e => e == "pressed"));
		// Releasing gives "released" and then "Eup"; the stick's -1 comes last because the stick
		// was moved only after the button was let go.
		Assert.Equal(new[] { "released", "Eup", "stick -1" }, log.Skip(log.Count - 3));
	}
}
