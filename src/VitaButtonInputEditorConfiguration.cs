/*
 * Serializable bindings that read one digital button or one analog axis from a key, a named input
 * button or a named input axis. A ScriptableObject below holds a default binding of each kind for
 * every pad control. The Mode field chooses which fields Get reads; None yields false or 0.
 */
using UnityEngine;

// ジョイスティックで使うボタンを KeyCode や ジョイスティック名から指定できる付属クラス.
[System.Serializable]
public class JoystickButton
{
    // 指定方法.
    public enum Mode
    {
        /// <summary>
        /// First value, so a binding made with the parameterless constructor or freshly
        /// deserialized starts unbound.
        /// </summary>
        None,       // なし.
        KeyCode,    // KeyCode 指定.
        Button,     // ジョイスティックボタン名からの指定.
        Axis,       // ジョイスティック軸からの指定.
    }

    // メンバー.
    public Mode mode_;
    public KeyCode key_code_;
    public string button_neme_ = string.Empty;
    public string axis_name_ = string.Empty;
    /// <summary>
    /// Read only in Axis mode: true treats a positive axis value as pressed, false a negative one.
    /// </summary>
    public bool axis_sign_;

    // 構築.
    public JoystickButton()
    {
    }

    // KeyCode からの生成.
    public JoystickButton(KeyCode key_code)
    {
        mode_ = Mode.KeyCode;
        key_code_ = key_code;
    }

    // ジョイスティックボタン名から生成.
    public JoystickButton(string button_neme)
    {
        mode_ = Mode.Button;
        button_neme_ = button_neme;
    }

    // ジョイスティック軸から生成.
    public JoystickButton(string axis_name, bool axis_sign)
    {
        mode_ = Mode.Axis;
        axis_name_ = axis_name;
        axis_sign_ = axis_sign;
    }

    // 値を取得.
    public bool Get()
    {
        // Reads the current frame's input through Unity's Input class; with Mode None nothing is
        // read and false is returned.
        bool push = false;
        if (mode_ == Mode.KeyCode) {
            push = Input.GetKey(key_code_);
        } else if (mode_ == Mode.Button) {
            push = Input.GetButton(button_neme_);
        } else if (mode_ == Mode.Axis) {
            float axis = Input.GetAxis(axis_name_);
            if (axis_sign_) {
                // Any value past zero counts, e.g. -0.1 on an axis bound with false is reported as
                // pressed.
                push = (axis > 0);
            } else {
                push = (axis < 0);
            }
        }
        return push;
    }
}

// ジョイスティックで使う軸を KeyCode や ジョイスティック名から指定できる付属クラス.
[System.Serializable]
public class JoystickAxis
{
    // 指定方法.
    public enum Mode
    {
        None,       // なし.
        KeyCode,    // KeyCode 指定.
        Button,     // ジョイスティックボタン名からの指定.
        Axis,       // ジョイスティック軸からの指定.
    }
	
    // メンバー.
    public Mode mode_;
    public KeyCode key_code_positive_;
    public KeyCode key_code_negative_;
    public string button_name_positive_ = string.Empty;
    public string button_name_negative_ = string.Empty;
    public string axis_name_ = string.Empty;
    /// <summary>
    /// Read only in Axis mode, where it flips the sign of the value.
    /// </summary>
    public bool invserse_sign_;
	
    // 構築.
    public JoystickAxis()
    {
    }
	
	// KeyCode からの生成.
	public JoystickAxis(KeyCode key_code_positive, KeyCode key_code_negative)
	{
        mode_ = Mode.KeyCode;
        key_code_positive_ = key_code_positive;
        key_code_negative_ = key_code_negative;
    }
	
    // ジョイスティックボタン名から生成.
    public JoystickAxis(string button_name_positive, string button_name_negative)
    {
        mode_ = Mode.Button;
        button_name_positive_ = button_name_positive;
        button_name_negative_ = button_name_negative;
    }
	
    // ジョイスティック軸から生成.
    public JoystickAxis(string axis_name, bool invserse_sign)
    {
        mode_ = Mode.Axis;
        axis_name_ = axis_name;
        invserse_sign_ = invserse_sign;
    }

    // 値を取得.
    public float Get()
    {
        // With Mode None nothing is read and 0 is returned.
        float axis = 0;
        if (mode_ == Mode.KeyCode) {
            bool positive = Input.GetKey(key_code_positive_);
            bool negative = Input.GetKey(key_code_negative_);
            // Both keys held or neither held cancel to 0; only the negative key held gives -1.
            if (positive != negative) {
                axis = positive ? 1.0f : -1.0f;
            }
        } else if (mode_ == Mode.Button) {
            bool positive = Input.GetButton(button_name_positive_);
            bool negative = Input.GetButton(button_name_negative_);
            // Same rule as the key mode, using named input buttons instead.
            if (positive != negative) {
                axis = positive ? 1.0f : -1.0f;
            }
        } else if (mode_ == Mode.Axis) {
            axis = Input.GetAxis(axis_name_);
            if (invserse_sign_) {
                // Flips the sign, so 0.7 is returned as -0.7.
                axis = -axis;
            }
        }
        return axis;
    }
}

// 環境設定.
public class VitaButtonInputEditorConfiguration : ScriptableObject
{
    // KeyCode.
    public KeyCode left_shoulder_ = KeyCode.LeftShift; 
    /// <summary>
    /// Keyboard default for each control.
    /// </summary>
    public KeyCode right_shoulder_ = KeyCode.KeypadEnter; 
    public KeyCode left_ = KeyCode.A; 
    public KeyCode up_ = KeyCode.W;
    public KeyCode right_ = KeyCode.D;
    public KeyCode down_ = KeyCode.S;
    public KeyCode square_ = KeyCode.Keypad4; 
    public KeyCode triangle_ = KeyCode.Keypad8;
    public KeyCode circle_ = KeyCode.Keypad6;
    public KeyCode cross_ = KeyCode.Keypad5;
    /// <summary>
    /// Each stick direction has a negative and a positive key, the same pairing that JoystickAxis
    /// takes in its KeyCode mode.
    /// </summary>
    public KeyCode left_horizontal_negative_ = KeyCode.C;
    public KeyCode left_horizontal_positive_ = KeyCode.B;
    public KeyCode left_vertical_negative_ = KeyCode.F;
    public KeyCode left_vertical_positive_ = KeyCode.V;
    public KeyCode right_horizontal_negative_ = KeyCode.LeftArrow;
    public KeyCode right_horizontal_positive_ = KeyCode.RightArrow;
    public KeyCode right_vertical_negative_ = KeyCode.UpArrow;
    public KeyCode right_vertical_positive_ = KeyCode.DownArrow;
    public KeyCode select_ = KeyCode.Keypad0;
    public KeyCode start_ = KeyCode.KeypadPeriod;

    // ジョイスティック.
    public JoystickButton joystick_left_shoulder_ = new JoystickButton("Editor Left Shoulder");
    /// <summary>
    /// Shoulder and face buttons are bound by input button name through the one-string constructor.
    /// </summary>
    public JoystickButton joystick_right_shoulder_ = new JoystickButton("Editor Right Shoulder");
    /// <summary>
    /// The string-and-bool constructor puts the directional pad in Axis mode: left and down count
    /// when their axis goes below zero, up and right when it goes above.
    /// </summary>
    public JoystickButton joystick_left_ = new JoystickButton("Editor Dleft", false);
    public JoystickButton joystick_up_ = new JoystickButton("Editor Dup", true);
    public JoystickButton joystick_right_ = new JoystickButton("Editor Dright", true);
    public JoystickButton joystick_down_ = new JoystickButton("Editor Ddown", false);
    public JoystickButton joystick_square_ = new JoystickButton("Editor Square");
    public JoystickButton joystick_triangle_ = new JoystickButton("Editor Triangle");
    public JoystickButton joystick_circle_ = new JoystickButton("Editor Circle");
    public JoystickButton joystick_cross_ = new JoystickButton("Editor Cross");
    /// <summary>
    /// Stick axes read their named input axis with the sign unchanged, since inversion is off.
    /// </summary>
    public JoystickAxis joystick_left_horizontal_ = new JoystickAxis("Editor Left Stick Horizontal", false);
    public JoystickAxis joystick_left_vertical_ = new JoystickAxis("Editor Left Stick Vertical", false);
    public JoystickAxis joystick_right_horizontal_ = new JoystickAxis("Editor Right Stick Horizontal", false);
    public JoystickAxis joystick_right_vertical_ = new JoystickAxis("Editor Right Stick Vertical", false);
    /// <summary>
    /// Select and Start are bound by button name, like the face buttons.
    /// </summary>
    public JoystickButton joystick_select_ = new JoystickButton("Editor Select");
    public JoystickButton joystick_start_ = new JoystickButton("Editor Start");
}
