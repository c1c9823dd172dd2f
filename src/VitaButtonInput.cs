/*
 * Polls Unity's input buttons and axes in Update and stores the result as bit flags: buttons held,
 * buttons pressed or released since the previous Update, and buttons whose auto-repeat fired this
 * frame. Stick directions are folded into the same flags from the sign of each axis. One shared
 * instance comes from Instance, and Update must be called once per frame for the down, up and
 * repeat flags to describe one frame's change.
 */
using UnityEngine;

public class VitaButtonInput
{
    // ボタンの種類（ソニーのインプットにあわせてください）.
    public enum Button
    {
        kLeftShoulder,  // L
        kRightShoulder,	// R
        kLeft,  		// ←
        kUp,    		// ↑
        kRight, 		// →
        kDown,  		// ↓
        kSquare,		// □
        kTriangle,		// △
        kCircle,		// ○
        kCross, 		// ×
        kSelect,		// select
        kStart, 		// start
		kLSLeft,		// ←（左スティック）
        kLSUp,  		// ↑（左スティック）
        kLSRight,		// →（左スティック）
        kLSDown,		// ↓（左スティック）
		kRSLeft,		// ←（右スティック）
        kRSUp,  		// ↑（右スティック）
        kRSRight,		// →（右スティック）
        kRSDown,		// ↓（右スティック）
        /// <summary>
        /// Count of buttons, which sizes the repeat counters and bounds the repeat loop, so any new
        /// button belongs before it.
        /// </summary>
        kMax,
    }

    // ボタン用フラグ.
    [System.Flags]
    public enum ButtonFlag
    {
        kNone 			= 0,
        /// <summary>
        /// Each flag is the bit at its Button position, e.g. kCross is 1 &lt;&lt; 9 = 0x200; the
        /// repeat loop in Update relies on this to turn an index into its flag.
        /// </summary>
        kLeftShoulder  	= 1 << (int)Button.kLeftShoulder,
        kRightShoulder 	= 1 << (int)Button.kRightShoulder,
        kLeft  			= 1 << (int)Button.kLeft,
        kUp    			= 1 << (int)Button.kUp,
        kRight 			= 1 << (int)Button.kRight,
        kDown  			= 1 << (int)Button.kDown,
        kSquare			= 1 << (int)Button.kSquare,
        kTriangle		= 1 << (int)Button.kTriangle,
        kCircle			= 1 << (int)Button.kCircle,
        kCross 			= 1 << (int)Button.kCross,
        kSelect			= 1 << (int)Button.kSelect,
        kStart 			= 1 << (int)Button.kStart,
		kLSLeft			= 1 << (int)Button.kLSLeft,
        kLSUp  			= 1 << (int)Button.kLSUp,
        kLSRight		= 1 << (int)Button.kLSRight,
        kLSDown			= 1 << (int)Button.kLSDown,
		kRSLeft			= 1 << (int)Button.kRSLeft,
        kRSUp  			= 1 << (int)Button.kRSUp,
        kRSRight		= 1 << (int)Button.kRSRight,
        kRSDown			= 1 << (int)Button.kRSDown,
    }
	
    // ボタン状態取得.
    public ButtonFlag button
    {
        get { return button_; }
    }
    public ButtonFlag button_down
    {
        get { return button_down_; }
    }
    public ButtonFlag button_up
    {
        get { return button_up_; }
    }
    public ButtonFlag button_repeat
    {
        get { return button_repeat_; }
    }
	
	// ボタンリピート設定.
    public float button_repeat_start_count 
    {
        get { return button_repeat_start_count_; }
        set { button_repeat_start_count_ = value; }
    }
    public float button_repeat_span_count
    {
        get { return button_repeat_span_count_; }
        set { button_repeat_span_count_ = value; }
    }
    
    // スティック値.
    public Vector2 left_stick
    {
        get { return left_stick_; }
    }
    public Vector2 right_stick
    {
        get { return right_stick_; }
    }
	
	// 更新.
    public void Update()
    {
        ButtonFlag button = ButtonFlag.kNone;
        float delta_time = Time.deltaTime;

        // ボタンを取得.
        if (Input.GetButton("Left Shoulder")) { button |= ButtonFlag.kLeftShoulder; }
        if (Input.GetButton("Right Shoulder")) { button |= ButtonFlag.kRightShoulder; }
        if (Input.GetButton("Dleft")) { button |= ButtonFlag.kLeft; }
        if (Input.GetButton("Dup")) { button |= ButtonFlag.kUp; }
        if (Input.GetButton("Dright")) { button |= ButtonFlag.kRight; }
        if (Input.GetButton("Ddown")) { button |= ButtonFlag.kDown; }
        if (Input.GetButton("Square")) { button |= ButtonFlag.kSquare; }
        if (Input.GetButton("Triangle")) { button |= ButtonFlag.kTriangle; }
        if (Input.GetButton("Circle")) { button |= ButtonFlag.kCircle; }
        if (Input.GetButton("Cross")) { button |= ButtonFlag.kCross; }
		
        // スティックを取得.
        left_stick_.Set(Input.GetAxis("Left Stick Horizontal"), Input.GetAxis("Left Stick Vertical"));
        // Any non-zero axis value sets a direction flag; no extra threshold is applied here.
        if (left_stick_.x != 0.0f) {
            if (left_stick_.x < 0.0f) { button |= ButtonFlag.kLSLeft; }
            else { button |= ButtonFlag.kLSRight; }
        }
        if (left_stick_.y != 0.0f) {
            // A negative vertical value sets kLSUp and a positive one sets kLSDown; the right
            // stick below works the same way.
            if (left_stick_.y < 0.0f) { button |= ButtonFlag.kLSUp; }
            else { button |= ButtonFlag.kLSDown; }
        }
		
        right_stick_.Set(Input.GetAxis("Right Stick Horizontal"), Input.GetAxis("Right Stick Vertical"));
        if (right_stick_.x != 0.0f) {
            if (right_stick_.x < 0.0f) { button |= ButtonFlag.kRSLeft; }
            else { button |= ButtonFlag.kRSRight; }
        }
        if (right_stick_.y != 0.0f) {
            if (right_stick_.y < 0.0f) { button |= ButtonFlag.kRSUp; }
            else { button |= ButtonFlag.kRSDown; }
        }

        // 押している間は true になるボタン.
        if (Input.GetButton("Select")) { button |= ButtonFlag.kSelect; }
        if (Input.GetButton("Start")) { button |= ButtonFlag.kStart; }

        // 押した瞬間・離した瞬間だけ true になるボタン.
        button_down_ = button & ~button_;
        // Both lines still see the previous frame in button_: if Circle is pressed while Cross
        // stays held, button_down_ is kCircle, and if Cross is then let go, this gives kCross.
        button_up_ = ~button & button_;

        // 押している間 true になるボタン.
        button_ = button;

        // 押し続けると反復するボタン.
        button_repeat_ = ButtonFlag.kNone;
        // Repeat example with the defaults 0.5 and 0.1 and 0.1 seconds per frame: the press frame
        // loads 0.5 and subtracts to 0.4, the counter goes below zero after about half a second,
        // then 0.1 is added back, so the flag fires about every 0.1 seconds while held. At most
        // one repeat is set per frame.
        for (int i = 0; i < (int)Button.kMax; ++i) {
            ButtonFlag flag = (ButtonFlag)(1 << i);
            if ((button_ & flag) != 0) {
                if ((button_down_ & flag) != 0) {
                    // Only the press frame reloads the counter, so a release leaves it stale until
                    // the next press.
                    button_repeat_counter_ [i] = button_repeat_start_count_;
                }
                button_repeat_counter_ [i] -= delta_time;
                if (button_repeat_counter_ [i] < 0.0f) {
                    button_repeat_counter_ [i] += button_repeat_span_count_;
                    button_repeat_ |= flag;
                }
            }
        }
    }
    
    // リセット.
    public void Reset()
    {
        // Clears flags and stick values but not the repeat counters, which each new press reloads
        // anyway.
        this.button_ = ButtonFlag.kNone;
        this.button_down_ = ButtonFlag.kNone;
        this.button_up_ = ButtonFlag.kNone;
        this.button_repeat_ = ButtonFlag.kNone;
        this.left_stick_.Set(0.0f, 0.0f);
        this.right_stick_.Set(0.0f, 0.0f);
    }
    
    public bool IsButton(ButtonFlag flag)
    {
        return (button_ & flag) != 0;
    }
    
    public bool IsButtonDown(ButtonFlag flag)
    {
        return (button_down_ & flag) != 0;
    }
    
    public bool IsButtonUp(ButtonFlag flag)
    {
        return (button_up_ & flag) != 0;
    }
    
    public bool IsButtonRepeat(ButtonFlag flag)
    {
        return (button_repeat_ & flag) != 0;
    }
    
    // インスタンス取得.
    public static VitaButtonInput Instance()
    {
        // Created on first use and shared by every caller, including VitaButtonInputForLua.
        if (instance_ == null) {
            instance_ = new VitaButtonInput();
            instance_.Reset();
        }
        return instance_;
    }
    
    // プライベート.
    private static VitaButtonInput instance_ = null;
    private ButtonFlag button_;
    private ButtonFlag button_down_;
    private ButtonFlag button_up_;
    private ButtonFlag button_repeat_;
    /// <summary>
    /// One countdown in seconds per Button, indexed by enum position.
    /// </summary>
    private float[] button_repeat_counter_ = new float[(int)Button.kMax];
    /// <summary>
    /// Seconds from a press to the first repeat.
    /// </summary>
    private float button_repeat_start_count_ = 0.5f;
    /// <summary>
    /// Seconds between later repeats.
    /// </summary>
    private float button_repeat_span_count_ = 0.1f;
    private Vector2 left_stick_;
    private Vector2 right_stick_;
	
}
