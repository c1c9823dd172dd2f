/*
 * Each frame, reads the state held by the VitaButtonInput adapter and fans it out to static
 * delegates that other code subscribes to. Sticks fire only when their vector is non-zero. Each of
 * twelve buttons has separate down, pressed (down or repeat) and released callbacks, and three
 * flag-based callbacks receive the whole down, up or down-plus-repeat mask. Because the delegates
 * are static, subscribers are shared across every instance of this component, and each delegate is
 * null-checked before it is invoked, so events nobody subscribes to are skipped.
 */
using UnityEngine;
using System;

// Vita実機においてコントローラーを扱い、共通メソッドに処理を振り分けます。
public class DeviceInputController : MonoBehaviour
{
	// 汎用プロパティ
	public static Action<Vector2> OnLSChanged;
	public static Action<Vector2> OnRSChanged;

	#region - Variables -
	/// <summary>
	/// Down callbacks fire on a frame where IsButtonDown reports that button.
	/// </summary>
	public static Action OnCircleButtonDown, OnSquareButtonDown, OnCrossButtonDown, OnTriangleButtonDown;
	public static Action OnArrowUpPressedDown, OnArrowDownPressedDown, OnArrowLeftPressedDown, OnArrowRightPressedDown;
	public static Action OnLButtonDown, OnRButtonDown, OnStartButtonDown, OnSelectButtonDown;

	/// <summary>
	/// Pressed callbacks fire when either IsButtonRepeat or IsButtonDown is true, so they run on
	/// the first press and again whenever the adapter reports a repeat.
	/// </summary>
	public static Action OnCircleButtonPressed, OnSquareButtonPressed, OnCrossButtonPressed, OnTriangleButtonPressed;
	public static Action OnArrowDownPressed, OnArrowUpPressed, OnArrowLeftPressed, OnArrowRightPressed;
	public static Action OnLButtonPressed, OnRButtonPressed, OnStartButtonPressed, OnSelectButtonPressed;

	/// <summary>
	/// Released callbacks fire on a frame where IsButtonUp reports that button.
	/// </summary>
	public static Action OnCircleButtonReleased, OnSquareButtonReleased, OnCrossButtonReleased, OnTriangleButtonReleased;
	public static Action OnArrowUpReleased, OnArrowDownReleased, OnArrowLeftReleased, OnArrowRightReleased;
	public static Action OnLButtonReleased, OnRButtonReleased, OnStartButtonReleased, OnSelectButtonReleased;

	/// <summary>
	/// These receive ButtonFlag masks straight from the adapter, so one subscriber can test several
	/// buttons with a single bitwise check.
	/// </summary>
	public static Action<VitaButtonInput.ButtonFlag> OnButtonDown;
	public static Action<VitaButtonInput.ButtonFlag> OnButtonUp;
	public static Action<VitaButtonInput.ButtonFlag> OnButton;
	
	private VitaButtonInput vitaButtonInput; // 本機用アダプタを呼び出す

	#endregion
	
	#region - Main Methods -
	
	void Awake()
	{
		// Obtained in Awake so it is set before the first Update, which reads it without a null
		// check.
		vitaButtonInput = VitaButtonInput.Instance(); // 本機用アダプタへの参照を確立
	}

	void Update()
	{
		#region - Analog -
		// A stick resting exactly at zero raises nothing, so subscribers get no call when it
		// returns to center and cannot rely on one to stop movement.
		if(vitaButtonInput.left_stick != Vector2.zero)
		{
			if( OnLSChanged != null )
			{
				OnLSChanged(vitaButtonInput.left_stick); // 左スティックの変化を呼び出す
			}
		}
		if (vitaButtonInput.right_stick != Vector2.zero)
		{
			if( OnRSChanged != null )
			{
				OnRSChanged(vitaButtonInput.right_stick); // 右スティックの変化を呼び出す
			}
		}
		#endregion
		
		#region - Button Down -
		
		// Order is fixed by these calls: within each group circle, square, triangle, cross, then
		// arrows, shoulders, start and select; every down callback runs before any pressed or
		// released one in the same frame.
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kCircle, OnCircleButtonDown); // circle
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kSquare, OnSquareButtonDown); // square
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kTriangle, OnTriangleButtonDown); // triangle
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kCross, OnCrossButtonDown); // cross
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kUp, OnArrowUpPressedDown); // kUp
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kDown, OnArrowDownPressedDown); // kDown
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kLeft, OnArrowLeftPressedDown); // kLeft
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kRight, OnArrowRightPressedDown); // kRight
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kLeftShoulder, OnLButtonDown); // L
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kRightShoulder, OnRButtonDown); // R
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kStart, OnStartButtonDown); // start
		CheckButtonDownAction(VitaButtonInput.ButtonFlag.kSelect, OnSelectButtonDown); // select
		
		#endregion
		
		#region - Button Pressed -
		
		// On the first frame of a press both the down and the pressed callback for that button
		// fire, so subscribing to both handles the press twice.
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kCircle, OnCircleButtonPressed); // circle
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kSquare, OnSquareButtonPressed); // square
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kTriangle, OnTriangleButtonPressed); // triangle
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kCross, OnCrossButtonPressed); // cross
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kUp, OnArrowUpPressed); // kUp
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kDown, OnArrowDownPressed); // kDown
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kLeft, OnArrowLeftPressed); // kLeft
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kRight, OnArrowRightPressed); // kRight
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kLeftShoulder, OnLButtonPressed); // L
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kRightShoulder, OnRButtonPressed); // R
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kStart, OnStartButtonPressed); // start
		CheckPressedButtonAction(VitaButtonInput.ButtonFlag.kSelect, OnSelectButtonPressed); // select
		
		#endregion
		
		#region - Button Released -
		
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kCircle, OnCircleButtonReleased); // circle
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kSquare, OnSquareButtonReleased); // square
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kTriangle, OnTriangleButtonReleased); // triangle
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kCross, OnCrossButtonReleased); // cross
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kUp, OnArrowUpReleased); // kUp
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kDown, OnArrowDownReleased); // kDown
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kLeft, OnArrowLeftReleased); // kLeft
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kRight, OnArrowRightReleased); // kRight
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kLeftShoulder, OnLButtonReleased); // L
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kRightShoulder, OnRButtonReleased); // R
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kStart, OnStartButtonReleased); // start
		CheckReleasedButtonAction(VitaButtonInput.ButtonFlag.kSelect, OnSelectButtonReleased); // select
		
		#endregion
		
		// button_down is a ButtonFlag mask; zero means no flag is set this frame.
		if((vitaButtonInput.button_down != 0) && OnButtonDown != null)
		{
			OnButtonDown(vitaButtonInput.button_down); // 押されたボタンのイベントを発火する
		}
		if((vitaButtonInput.button_up != 0) && OnButtonUp != null)
		{
			OnButtonUp(vitaButtonInput.button_up); // 離されたボタンのイベントを発火する
		}
		// Example: circle newly pressed while cross is reported as repeating gives a mask with
		// both bits, delivered in one call.
		if((vitaButtonInput.button_down | vitaButtonInput.button_repeat) > 0 && OnButton != null)
		{
			OnButton(vitaButtonInput.button_down | vitaButtonInput.button_repeat); // （とりあえず）汎用的に使える
		}
	}

	private void CheckButtonDownAction(VitaButtonInput.ButtonFlag buttonFlag, Action action)
	{
		if(vitaButtonInput.IsButtonDown(buttonFlag) && action != null)
		{
			action();
		}
	}
	
	private void CheckPressedButtonAction(VitaButtonInput.ButtonFlag buttonFlag, Action action)
	{
		// The non-short-circuit | evaluates both adapter queries; on two bools it gives the same
		// result as a logical OR.
		if((vitaButtonInput.IsButtonRepeat(buttonFlag) | vitaButtonInput.IsButtonDown(buttonFlag)) && action != null)
		{
			action();
		}
	}
	
	private void CheckReleasedButtonAction(VitaButtonInput.ButtonFlag buttonFlag, Action action)
	{
		if(vitaButtonInput.IsButtonUp(buttonFlag) && action != null)
		{
			action();
		}
	}
	#endregion
}
