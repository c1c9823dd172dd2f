/*
 * Polls the shared VitaButtonInput once per frame and turns its press, release and auto-repeat
 * states into static events, one delegate type per button. Any object can react to buttons by
 * subscribing, without a reference to this component. Each frame raises all press events first,
 * then all release events, then all repeat events; the Cross button has no repeat event. Awake
 * records the input's repeat start and span counts as defaults, and static properties read or
 * change the live counts, so code can alter auto-repeat timing and later write the recorded values
 * back. The shared input is reset whenever the component is enabled or disabled.
 */
using UnityEngine;

namespace Scene.OptionMenu {
    public class VitaDeviceInputController : MonoBehaviour {
    #region delegate
        /// <summary>
        /// Every delegate here takes no arguments and returns nothing. The button and the state are
        /// known only from which event was raised, so a handler subscribed to several events must
        /// query VitaButtonInput itself, as the cursor menu does.
        /// </summary>
        public delegate void VitaDelegateOnkSelectButton();
        
        /// <summary>
        /// These events are static, so subscribers must remove themselves when disabled or
        /// destroyed; otherwise the events keep them referenced and keep calling them.
        /// </summary>
        public static event VitaDelegateOnkSelectButton OnkSelectButtonEDown;
        public static event VitaDelegateOnkSelectButton OnkSelectButtonEUp;
        public static event VitaDelegateOnkSelectButton OnkSelectButtonERepeat;
        
        public delegate void VitaDelegateOnkStartButton();
        
        public static event VitaDelegateOnkStartButton OnkStartButtonEDown;
        public static event VitaDelegateOnkStartButton OnkStartButtonEUp;
        public static event VitaDelegateOnkStartButton OnkStartButtonERepeat;
        
        public delegate void VitaDelegateOnkCircleButton();
        
        public static event VitaDelegateOnkCircleButton OnkCircleButtonEDown;
        public static event VitaDelegateOnkCircleButton OnkCircleButtonEUp;
        public static event VitaDelegateOnkCircleButton OnkCircleButtonERepeat;
        
        public delegate void VitaDelegateOnkCrossButton();
        
        /// <summary>
        /// Cross has press and release events but no repeat event, and Update never checks its
        /// repeat state.
        /// </summary>
        public static event VitaDelegateOnkCrossButton OnkCrossButtonEDown;
        public static event VitaDelegateOnkCrossButton OnkCrossButtonEUp;
      
        public delegate void VitaDelegateOnkUpButton();
        
        /// <summary>
        /// The cursor menu subscribes one handler to both the press and the repeat events of Up and
        /// Down.
        /// </summary>
        public static event VitaDelegateOnkUpButton OnkUpButtonEDown;
        public static event VitaDelegateOnkUpButton OnkUpButtonEUp;
        public static event VitaDelegateOnkUpButton OnkUpButtonERepeat;
        
        public delegate void VitaDelegateOnkDownButton();
        
        public static event VitaDelegateOnkDownButton OnkDownButtonEDown;
        public static event VitaDelegateOnkDownButton OnkDownButtonEUp;
        public static event VitaDelegateOnkDownButton OnkDownButtonERepeat;
        
        public delegate void VitaDelegateOnkLeftButton();
        
        public static event VitaDelegateOnkLeftButton OnkLeftButtonEDown;
        public static event VitaDelegateOnkLeftButton OnkLeftButtonEUp;
        public static event VitaDelegateOnkLeftButton OnkLeftButtonERepeat;
        
        public delegate void VitaDelegateOnkRightButton();
        
        public static event VitaDelegateOnkRightButton OnkRightButtonEDown;
        public static event VitaDelegateOnkRightButton OnkRightButtonEUp;
        public static event VitaDelegateOnkRightButton OnkRightButtonERepeat;
        
        public delegate void VitaDelegateOnkRightShoulderButton();
        
        public static event VitaDelegateOnkRightShoulderButton OnkRightShoulderButtonEDown;
        public static event VitaDelegateOnkRightShoulderButton OnkRightShoulderButtonEUp;
        public static event VitaDelegateOnkRightShoulderButton OnkRightShoulderButtonERepeat;
        
        public delegate void VitaDelegateOnkLeftShoulderButton();
        
        public static event VitaDelegateOnkLeftShoulderButton OnkLeftShoulderButtonEDown;
        public static event VitaDelegateOnkLeftShoulderButton OnkLeftShoulderButtonEUp;
        public static event VitaDelegateOnkLeftShoulderButton OnkLeftShoulderButtonERepeat;
        
        public delegate void VitaDelegateOnkTriangleButton();
        
        public static event VitaDelegateOnkTriangleButton OnkTriangleButtonEDown;
        public static event VitaDelegateOnkTriangleButton OnkTriangleButtonEUp;
        public static event VitaDelegateOnkTriangleButton OnkTriangleButtonERepeat;
        
        public delegate void VitaDelegateOnkSquareButton();
        
        public static event VitaDelegateOnkSquareButton OnkSquareButtonEDown;
        public static event VitaDelegateOnkSquareButton OnkSquareButtonEUp;
        public static event VitaDelegateOnkSquareButton OnkSquareButtonERepeat;
       
    #endregion
        /// <summary>
        /// Static and public, shared by every instance and by the static properties below; it stays
        /// null until some instance runs Awake.
        /// </summary>
        public static VitaButtonInput vita_button_input_ =null;
       
        /// <summary>
        /// The repeat timing as it stood when Awake last ran. Each Awake overwrites these with the
        /// current values, so live counts changed before a later Awake become the new defaults.
        /// </summary>
        private static float button_span_default_;
        private static float button_start_default_;

        // Use this for initialization
        void Awake () {
            // Awake runs before OnEnable on the same object, so the input is cached before the
            // Reset calls below use it.
            vita_button_input_ = VitaButtonInput.Instance();
            button_span_default_ = vita_button_input_.button_repeat_span_count;
            button_start_default_ = vita_button_input_.button_repeat_start_count;
        }
        void OnEnable () {
            // Resets the shared input state whenever this component starts polling.
            vita_button_input_.Reset ();
        }
		
        void OnDisable () {
            // Resets it again when polling stops.
            vita_button_input_.Reset ();
        }
		
        /// <summary>
        /// Each enabled instance raises the same static events, so two enabled controllers would
        /// call every handler twice per frame.
        /// </summary>
        void Update () {
			
            // Each button is checked on its own, so one frame can raise several press events, one
            // per pressed button, in this fixed order.
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kSelect)) {
                // The null check is needed because raising an event that has no subscribers would
                // throw a NullReferenceException.
                if (OnkSelectButtonEDown != null) {
                    OnkSelectButtonEDown ();//OnkSelectButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kStart)) {
                if (OnkStartButtonEDown != null) {
                    OnkStartButtonEDown ();//OnkStartButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kCircle)) {
                if (OnkCircleButtonEDown != null) {
                    OnkCircleButtonEDown ();//OnkCircleButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kCross)) {
                if (OnkCrossButtonEDown != null) {
                    OnkCrossButtonEDown ();//OnkCrossButtonEDown事柄を実行
                }
            }
            // A handler subscribed to both the Up press and the Up repeat events runs once for
            // each of them that is true in a frame.
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kUp)) {
                if (OnkUpButtonEDown != null) {
                    OnkUpButtonEDown ();//OnkUpButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kDown)) {
                if (OnkDownButtonEDown != null) {
                    OnkDownButtonEDown ();//OnkDownButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kLeft)) {
                if (OnkLeftButtonEDown != null) {
                    OnkLeftButtonEDown ();//OnkLeftButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kRight)) {
                if (OnkRightButtonEDown != null) {
                    OnkRightButtonEDown ();//OnkRightButtonEDown事柄を実行
                }
            }   
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kLeftShoulder)) {
                if (OnkLeftShoulderButtonEDown != null) {
                    OnkLeftShoulderButtonEDown ();//OnkLeftShoulderButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kRightShoulder)) {
                if (OnkRightShoulderButtonEDown != null) {
                    OnkRightShoulderButtonEDown ();//OnkRightShoulderButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kTriangle)) {
                if (OnkTriangleButtonEDown != null) {
                    OnkTriangleButtonEDown ();//OnkTriangleButtonEDown事柄を実行
                }
            }
            if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kSquare)) {
                if (OnkSquareButtonEDown != null) {
                    OnkSquareButtonEDown ();//OnkSquareButtonEDown事柄を実行
                }
            }
                		
            // -----Up------------------------
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kSelect)) {
                if (OnkSelectButtonEUp != null) {
                    OnkSelectButtonEUp ();//OnkSelectButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kStart)) {
                if (OnkStartButtonEUp != null) {
                    OnkStartButtonEUp ();//OnkStartButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kCircle)) {
                if (OnkCircleButtonEUp != null) {
                    OnkCircleButtonEUp ();//OnkCircleButtonEUp事柄
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kCross)) {
                if (OnkCrossButtonEUp != null) {
                    OnkCrossButtonEUp ();//OnkCrossButtonEUp事柄を実行
                }
            }
            // Release events come after every press event of the same frame; the cursor menu does
            // not subscribe to the Up or Down release.
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kUp)) {
                if (OnkUpButtonEUp != null) {
                    OnkUpButtonEUp ();//OnkUpButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kDown)) {
                if (OnkDownButtonEUp != null) {
                    OnkDownButtonEUp ();//OnkDownButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kLeft)) {
                if (OnkLeftButtonEUp != null) {
                    OnkLeftButtonEUp ();//OnkLeftButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kRight)) {
                if (OnkRightButtonEUp != null) {
                    OnkRightButtonEUp ();//OnkRightButtonEUp事柄
                }
            }   
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kLeftShoulder)) {
                if (OnkLeftShoulderButtonEUp != null) {
                    OnkLeftShoulderButtonEUp ();//OnkLeftShoulderButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kRightShoulder)) {
                if (OnkRightShoulderButtonEUp != null) {
                    OnkRightShoulderButtonEUp ();//OnkRightShoulderButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kTriangle)) {
                if (OnkTriangleButtonEUp != null) {
                    OnkTriangleButtonEUp ();//OnkTriangleButtonEUp事柄を実行
                }
            }
            if (vita_button_input_.IsButtonUp (VitaButtonInput.ButtonFlag.kSquare)) {
                if (OnkSquareButtonEUp != null) {
                    OnkSquareButtonEUp ();//OnkSquareButtonEUp事柄を実行
                }
            }
                
            // リピートのフラグが立ってたら繰り返し実行
			
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kSelect)) {
                if (OnkSelectButtonERepeat != null) {
                    OnkSelectButtonERepeat ();//// OnkSelectButtonERepeat事柄を実行
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kStart)) {
                if (OnkStartButtonERepeat != null) {
                    OnkStartButtonERepeat ();//// OnkStartButtonERepeat事柄
                }
            }
            // The repeat checks use a different button order from the press and release checks:
            // Left and Right come before Up and Down.
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kLeft)) {
                if (OnkLeftButtonERepeat != null) {
                    OnkLeftButtonERepeat ();//// OnkLeftButtonERepeat事柄
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kRight)) {
                if (OnkRightButtonERepeat != null) {
                    OnkRightButtonERepeat ();//// OnkRightButtonERepeat事柄
                }
            }   
            // Up and Down repeats come after all press events of the frame, so the cursor handler
            // may already have run for a press before it runs again for a repeat.
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kUp)) {
                if (OnkUpButtonERepeat != null) {
                    OnkUpButtonERepeat ();//OnkUpButtonERepeat事柄実行
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kDown)) {
                if (OnkDownButtonERepeat != null) {
                    OnkDownButtonERepeat ();//OnkDownButtonERepeat事柄実行
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kCircle)) {
                if (OnkCircleButtonERepeat != null) {
                    OnkCircleButtonERepeat ();//OnkCircleButtonERepeat事柄実行
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kRightShoulder)) {
                if (OnkRightShoulderButtonERepeat != null) {
                    OnkRightShoulderButtonERepeat ();//OnkRightShoulderButtonERepeat事柄
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kLeftShoulder)) {
                if (OnkLeftShoulderButtonERepeat != null) {
                    OnkLeftShoulderButtonERepeat ();//OnkLeftShoulderButtonERepeat事柄
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kTriangle)) {
                if (OnkTriangleButtonERepeat != null) {
                    OnkTriangleButtonERepeat ();//OnkTriangleButtonERepeat事柄
                }
            }
            if (vita_button_input_.IsButtonRepeat (VitaButtonInput.ButtonFlag.kSquare)) {
                if (OnkSquareButtonERepeat != null) {
                    OnkSquareButtonERepeat ();//OnkSquareButtonERepeat事柄
                }
            }
    
        }
        /// <summary>
        /// These are the values captured in Awake; writing them back through the setters below
        /// restores the original repeat timing.
        /// </summary>
        public static float DefaultButtonRepeatSpan {
            get {
                return button_span_default_;
            }
        }

        public static float DefaultButtonRepeatStart {
            get {
                return button_start_default_;//第二射ボタンの間隔
            }
        }
        /// <summary>
        /// Reads and writes the shared VitaButtonInput directly, so a change affects every reader
        /// of that input, not just this component; an instance must have run Awake first, because
        /// vita_button_input_ starts null.
        /// </summary>
        public static float ButtonRepeatStartCount {
            get {
                return vita_button_input_.button_repeat_start_count;//ボタンの連続実行
            }
            set {
                vita_button_input_.button_repeat_start_count = value;
            }
        }
        /// <summary>
        /// Same as above for the span between repeats once auto-repeat has begun.
        /// </summary>
        public static float ButtonRepeatSpanCount {
            get {
                return vita_button_input_.button_repeat_span_count;
            }
            set {
                vita_button_input_.button_repeat_span_count = value;
            }
        }  	
    
    }
}
