/*
 * Moves a perspective camera with touch gestures around a focus point held in target_position_.
 * Each frame Update calls UpdateCameraTransfrom, which first checks for a double tap that restores
 * the saved pose and then runs a three-state machine. Idle waits until one to three fingers have
 * been held and are all moving, then picks an operation by finger count. Operating applies the
 * finger motion until a tracked finger lifts. Finish waits for the screen to clear. All camera
 * methods share yaw_, pitch_, the focus point and camera_target_distance_, and every rotation
 * rebuilds the transform from those angles. SaveDefault must run before LoadDefault does anything;
 * Start calls it.
 */
using UnityEngine;

public class FreeCameraController : MonoBehaviour
{
    [SerializeField]
    private Camera  target_camera_  = null;

    [SerializeField]
    private Vector3 target_position_ = Vector3.zero;

    [SerializeField]
    private float camera_rotate_speed_ = 30.0f;

    /// <summary>
    /// Lets LoadDefault run only after SaveDefault has stored a pose.
    /// </summary>
    private bool    default_saved_  = false;

    /// <summary>
    /// Used to project the focus ahead in RotateCamera, to place the camera in RotateTargetCamera
    /// and to scale panning; ZoomTargetCamera keeps it at or above nearClipPlane.
    /// </summary>
    private float   camera_target_distance_  = 0.0f;

    /// <summary>
    /// Signed distance without the near-plane clamp; zero or below means the focus is not in front
    /// of the camera, and RotateTargetCamera then rotates in place instead. It starts at 0, so the
    /// first orbit call acts as RotateCamera, which sets it.
    /// </summary>
    private float   camera_target_real_distance_  = 0.0f;

    private Vector3 camera_default_position_ = Vector3.zero;
    private Vector3 camera_default_target_position_ = Vector3.zero;

    /// <summary>
    /// Euler angles in degrees, kept in 0 to 360 by the rotate methods; the rotation is always
    /// rebuilt from them with zero roll.
    /// </summary>
    private float   yaw_    = 0.0f;
    private float   pitch_  = 0.0f;

    private TouchState  touch_state_  = TouchState.kIdle;

    private OperationType   operation_type_ = OperationType.kNone;

    /// <summary>
    /// fingerIds captured in StateIdle; only the first finger_id_count_ entries are meaningful.
    /// </summary>
    private int[]           finger_ids_ = new int[ 3 ];

    private int finger_id_count_    = 0;

    [SerializeField]
    private float   operation_decide_wait_ = 0.2f;

    private float   operation_decide_wait_count_    = 0.0f;

    [SerializeField]
    private float   double_tap_time_limit_  = 0.3f;

    /// <summary>
    /// Counts down from double_tap_time_limit_ after a first press and may go below zero; zero or
    /// less means no first tap is pending.
    /// </summary>
    private float   double_tap_time_count_  = 0.0f;

	public Camera target_camera {
		get
		{
			return target_camera_;
		}

		set
		{
			target_camera_ = value;
		}
	}

	public Vector3 target_position {
		get
		{
			return target_position_;
		}

		set
		{
			target_position_ = value;
		}
	}

    /// <summary>
    /// Read-only so subclasses can scale their own input by the focus distance.
    /// </summary>
    public float camera_target_distance
    {
        get
        {
            return camera_target_distance_;
        }
    }

    protected virtual void Start()
    {
		// Skipped if SaveDefault was already called, so an earlier saved pose is kept.
		if(false == default_saved_)
		{
			SaveDefault();
		}
    }

    protected virtual void Update()
    {
        if( null != target_camera_ )
        {
            UpdateCameraTransfrom();
        }
        else
        {
            // With no camera the component stops and removes itself instead of checking for null
            // every frame.
            enabled = false;
            Destroy( this );
        }
    }

    protected virtual void OnEnable()
    {
        // Drops any gesture that was in progress when the component was disabled.
        ResetTouchState();
    }

    protected virtual void OnDestroy()
    {
        target_camera_  = null;
    }

    /// <summary>
    /// Virtual so a subclass can run its own input after the touch handling.
    /// </summary>
    protected virtual void UpdateCameraTransfrom()
    {
		if( 0.0f < double_tap_time_count_ )
		{
			double_tap_time_count_ -= Time.deltaTime;
		}

        bool    one_press   = false;
        int     finger_count    = 0;

        // Counts fingers still on screen and notes whether any of them touched down this frame.
        foreach( Touch touch in Input.touches )
        {
            if( TouchPhase.Canceled != touch.phase
             && TouchPhase.Ended    != touch.phase )
            {
                ++ finger_count;

                if( TouchPhase.Began == touch.phase )
                {
                    one_press = true;
                }
            }
        }

        if( 1 < finger_count )
        {
            // Multi-finger contact cancels a pending tap, so the start of a pinch or pan is not
            // read as a double tap.
            double_tap_time_count_ = 0.0f;
        }
        else
        if( one_press )
        {
            // A first press arms the window and a second press restores the default pose. With a
            // 0.3 s limit, taps at t=0 and t=0.2 see 0.1 left and call LoadDefault.
            if( 0.0f >= double_tap_time_count_ )
            {
			    double_tap_time_count_ = double_tap_time_limit_;
            }
            else
            {
                LoadDefault();
            }
        }

        switch( touch_state_ )
        {
        case TouchState.kIdle:
            StateIdle();
            break;

        case TouchState.kOperating:
            StateOperating();
            break;

        case TouchState.kFinish:
            StateFinish();
            break;
        }
    }

    private void StateIdle()
    {
        // More than three touches leave the finger count and the wait timer as they are.
        if( 0 < Input.touchCount
         && 3 >= Input.touchCount )
        {
            int touch_index = 0;

            // The gesture commits only in a frame where every live touch reports Moved; a finger
            // that is stationary or just began holds it back.
            bool should_be_operating = true;

            foreach( Touch touch in Input.touches )
            {
                if( TouchPhase.Canceled != touch.phase
                 && TouchPhase.Ended    != touch.phase )
                {
                    finger_ids_[ touch_index ]  = touch.fingerId;

                    ++ touch_index;

                    if( TouchPhase.Moved != touch.phase )
                    {
                        should_be_operating = false;
                    }
                }
            }

            // A change in finger count restarts the timer, so the timer measures how long the
            // current count has been held.
            if( finger_id_count_ != touch_index )
            {
                operation_decide_wait_count_ = 0.0f;
            }

            finger_id_count_    = touch_index;

            if( 0 < finger_id_count_ )
            {
                // The timer runs while any finger is down, even in frames without movement. With a
                // 0.2 s wait at 60 fps, the same count must be held about 12 frames, and then all
                // fingers must move in one frame.
                operation_decide_wait_count_    += Time.deltaTime;

                if( operation_decide_wait_count_ >= operation_decide_wait_
                 && should_be_operating )
                {
                    touch_state_    = TouchState.kOperating;

                    if( 1 == finger_id_count_ )
                    {
                        operation_type_ = OperationType.kRotate;
                    }
                    else
                    if( 2 == finger_id_count_ )
                    {
                        // Two fingers moving the same way (positive dot) pan; opposite or
                        // perpendicular motion zooms. Deltas (5,0) and (4,1) give 20 and pan;
                        // (5,0) and (-5,0) give -25 and zoom.
                        Touch touch1    = Input.touches[ GetTouchIndexByFingerId( finger_ids_[ 0 ] ) ];
                        Touch touch2    = Input.touches[ GetTouchIndexByFingerId( finger_ids_[ 1 ] ) ];

                        float dot   = Vector2.Dot( touch1.deltaPosition, touch2.deltaPosition );

                        if( 0.0f < dot )
                        {
                            operation_type_ = OperationType.kMove;
                        }
                        else
                        {
                            operation_type_ = OperationType.kZoom;
                        }
                    }
                    else
                    if( 3 == finger_id_count_ )
                    {
                        operation_type_ = OperationType.kRotateTarget;
                    }

                    // Applies the first step in the same frame, so the motion that committed the
                    // gesture is not lost.
                    StateOperating();
                }
            }
        }
    }

    private void StateOperating()
    {
        if( 0 < Input.touchCount )
        {
            // Any tracked finger that lifts ends the gesture. Finish then waits until all fingers
            // are up, so the fingers left on screen cannot start a new gesture with a different
            // count.
            foreach( Touch touch in Input.touches )
            {
                int finger_id_index = GetFingerIdIndex( touch.fingerId );

                if( 0 <= finger_id_index )
                {
                    if( TouchPhase.Canceled == touch.phase
                     || TouchPhase.Ended    == touch.phase )
                    {
                        touch_state_    = TouchState.kFinish;

                        break;
                    }
                }
            }

            if( TouchState.kOperating == touch_state_ )
            {
                if( OperationType.kZoom != operation_type_ )
                {
                    Vector2 touch_delta_position    = Vector2.zero;

                    // Averages the tracked fingers' motion. A stationary finger adds nothing but
                    // still counts in the divisor, so a two-finger pan with one finger moving
                    // (6,0) averages to (3,0).
                    for( int index = 0 ; index < finger_id_count_ ; ++ index )
                    {
                        Touch touch = Input.touches[ GetTouchIndexByFingerId( finger_ids_[ index ] ) ];
    
                        if( TouchPhase.Moved ==  touch.phase )
                        {
                            touch_delta_position    += touch.deltaPosition;
                        }
                    }

                    touch_delta_position    /= finger_id_count_;

                    switch( operation_type_ )
                    {
                    case OperationType.kRotate:
                        {
                            float touch_rate    = camera_rotate_speed_ / Screen.height;

                            // The horizontal drag becomes yaw; the vertical drag is negated before
                            // it becomes pitch.
                            RotateCamera( touch_delta_position.x * touch_rate, -touch_delta_position.y * touch_rate );
                        }
                        break;

                    case OperationType.kMove:
                        {
                            // Scales pixels to world units at the focus distance and negates them,
                            // so the camera moves opposite the drag and the scene follows the
                            // fingers.
                            float touch_rate    = GetPixelToWorldScale();

                            MoveCamera( -touch_delta_position.x * touch_rate, -touch_delta_position.y * touch_rate );
                        }
                        break;

                    case OperationType.kRotateTarget:
                        {
                            float touch_rate    = camera_rotate_speed_ / Screen.height;

                            RotateTargetCamera( touch_delta_position.x * touch_rate, -touch_delta_position.y * touch_rate );
                        }
                        break;
                    }
                }
                else
                {
                    // The relative motion (finger1 delta minus finger2 delta) is projected onto
                    // the unit direction from finger2 to finger1. Finger1 at (200,0) moving +10
                    // and finger2 at (0,0) moving -10 give 20, which moves the camera forward by
                    // 20 pixels' worth of world units, so spreading the fingers zooms in.
                    Touch touch1    = Input.touches[ GetTouchIndexByFingerId( finger_ids_[ 0 ] ) ];
                    Touch touch2    = Input.touches[ GetTouchIndexByFingerId( finger_ids_[ 1 ] ) ];

                    Vector2 touch_delta_position    = Vector2.zero;

                    if( TouchPhase.Moved == touch1.phase )
                    {
                        touch_delta_position    += touch1.deltaPosition;
                    }
                    
                    if( TouchPhase.Moved == touch2.phase )
                    {
                        touch_delta_position    -= touch2.deltaPosition;
                    }

                    Vector2 delta_position  = touch1.position - touch2.position;

                    float delta_length  = delta_position.magnitude;

                    // Two fingers at the same point have no direction, so the zoom is skipped
                    // rather than dividing by zero.
                    if( 0.0f < delta_length )
                    {
                        delta_position  /= delta_length;

                        float touch_rate    = GetPixelToWorldScale();

                        float  zoom_speed   = Vector2.Dot( touch_delta_position, delta_position ) * touch_rate;

                        ZoomTargetCamera( zoom_speed );
                    }
                }
            }
        }
        else
        {
            // If no touches are left while operating, the state goes straight back to Idle without
            // passing through Finish.
            touch_state_    = TouchState.kIdle;
        }
    }

    private void StateFinish()
    {
        // Waits until every finger is up before another gesture can begin.
        if( 0 == Input.touchCount )
        {
            touch_state_    = TouchState.kIdle;
        }
    }

    /// <summary>
    /// finger_ids_ is not cleared because only the first finger_id_count_ entries are ever read.
    /// </summary>
    private void ResetTouchState()
    {
        touch_state_    = TouchState.kIdle;

        operation_type_ = OperationType.kNone;

        finger_id_count_    = 0;

        operation_decide_wait_count_    = 0.0f;
    }

    /// <summary>
    /// Maps a fingerId to its current position in Input.touches, or -1 when that finger is gone.
    /// </summary>
    private int GetTouchIndexByFingerId( int id )
    {
        for( int index = 0 ; index < Input.touchCount ; ++ index )
        {
            if( Input.touches[ index ].fingerId == id )
            {
                return  index;
            }
        }

        return  -1;
    }

    /// <summary>
    /// Returns the finger's slot in finger_ids_; -1 marks a touch that is not part of the gesture,
    /// and StateOperating ignores it.
    /// </summary>
    private int GetFingerIdIndex( int id )
    {
        for( int index = 0 ; index < finger_id_count_ ; ++ index )
        {
            if( finger_ids_[ index ] == id )
            {
                return  index;
            }
        }

        return  -1;
    }

    /// <summary>
    /// Stores the focus and camera positions, derives their distance and aims the camera at the
    /// focus so yaw_ and pitch_ match the stored pose. It does nothing without a camera.
    /// </summary>
    public void SaveDefault()
    {
        if( null != target_camera_ )
        {
			default_saved_	= true;

            camera_default_target_position_ = target_position_;
            camera_default_position_    = target_camera_.transform.position;

            camera_target_distance_ = ( camera_default_target_position_ - camera_default_position_ ).magnitude;

            LookAt( target_position_ );
        }
    }

    /// <summary>
    /// Restores both points and re-aims; the distance is recomputed from the restored points.
    /// </summary>
    public void LoadDefault()
    {
        if( null != target_camera_
		 && true == default_saved_ )
        {
			target_position_ = camera_default_target_position_;
            target_camera_.transform.position   = camera_default_position_;

            camera_target_distance_ = ( target_position_ - target_camera_.transform.position ).magnitude;

			LookAt( target_position_ );
        }
    }

    /// <summary>
    /// Rotates in place. The camera stays put, and the focus becomes the point
    /// camera_target_distance_ ahead along the new forward. Adding 360 before % keeps the angles
    /// non-negative for steps above -360: yaw 10 with step -15 gives (10+360-15)%360 = 355. It also
    /// sets the real distance again, which turns orbiting back on.
    /// </summary>
    public void RotateCamera( float horizontal_speed, float vertical_speed )
    {
        if( 0.0f      != horizontal_speed
         || 0.0f    != vertical_speed )
        {
            yaw_    = ( yaw_    + 360.0f + horizontal_speed ) % 360.0f;
            pitch_  = ( pitch_  + 360.0f + vertical_speed )   % 360.0f;

            target_camera_.transform.rotation   = Quaternion.Euler( pitch_, yaw_, 0.0f );

            target_position_    = target_camera_.transform.position + target_camera_.transform.forward * camera_target_distance_;

            camera_target_real_distance_    = camera_target_distance_;
        }
    }

    /// <summary>
    /// Orbits the fixed focus by placing the camera camera_target_distance_ behind it along the new
    /// forward. When the focus is not in front (real distance zero or less), it rotates in place
    /// instead.
    /// </summary>
    public void RotateTargetCamera( float horizontal_speed, float vertical_speed )
    {
        if( 0.0f >= camera_target_real_distance_ )
        {
            RotateCamera( horizontal_speed, vertical_speed );
        }
        else
        if( 0.0f      != horizontal_speed
         || 0.0f    != vertical_speed )
        {
            yaw_    = ( yaw_    + 360.0f + horizontal_speed ) % 360.0f;
            pitch_  = ( pitch_  + 360.0f + vertical_speed )   % 360.0f;

            target_camera_.transform.rotation   = Quaternion.Euler( pitch_, yaw_, 0.0f );

            target_camera_.transform.position   = target_position_ + target_camera_.transform.forward * -camera_target_distance_;
        }
    }

    /// <summary>
    /// Turns screen-plane amounts into a world offset along the camera's right and up axes.
    /// </summary>
    public void MoveCamera( float horizontal_speed, float vertical_speed )
    {
        if( 0.0f      != horizontal_speed
         || 0.0f    != vertical_speed )
        {
            MoveCamera( target_camera_.transform.right * horizontal_speed + target_camera_.transform.up * vertical_speed );
        }
    }

    /// <summary>
    /// Shifts the camera and the focus by the same vector, so their distance and the angles stay
    /// the same.
    /// </summary>
    public void MoveCamera( Vector3 move_vector )
    {
        target_position_     += move_vector;
        target_camera_.transform.position = target_camera_.transform.position + move_vector;
    }

    /// <summary>
    /// Moves the camera along its forward by speed (positive is forward) while the focus stays put.
    /// The real distance turns negative once the camera passes the focus, and the stored distance
    /// is clamped to nearClipPlane. With near 0.3 and the camera 1 unit away, a 1.5 step gives real
    /// -0.5 and stored 0.3, and orbiting then falls back to rotating in place.
    /// </summary>
    public void ZoomTargetCamera( float speed )
    {
        if( 0.0f    != speed )
        {
            Vector3 camera_position    = target_camera_.transform.position + target_camera_.transform.forward * speed;

            Vector3 target_direction    = target_position_ - camera_position;

            float length    = target_direction.magnitude;

            target_camera_.transform.position   = camera_position;

            if( 0.0f > Vector3.Dot( target_direction, target_camera_.transform.forward ) )
            {
                length  = -length;
            }

            camera_target_real_distance_    = length;
            camera_target_distance_         = length;

            if( camera_target_distance_ < target_camera_.nearClipPlane )
            {
                camera_target_distance_ = target_camera_.nearClipPlane;
            }
        }
    }

    /// <summary>
    /// The visible height at the focus distance is 2*d*tan(fov/2), with fieldOfView as the vertical
    /// angle; dividing it by Screen.height gives world units per pixel. With d=10, fov 60 and 1080
    /// px, that is about 11.55/1080, roughly 0.0107.
    /// </summary>
    private float GetPixelToWorldScale()
    {
        return camera_target_distance_ / Mathf.Tan( target_camera_.fieldOfView / 2.0f * Mathf.Deg2Rad ) * 2.0f / Screen.height;
    }

    /// <summary>
    /// Reads yaw and pitch back from a look rotation, so later increments start from the actual
    /// facing; any roll is dropped.
    /// </summary>
    private void LookAt( Vector3 target )
    {
        Quaternion  rotation    = Quaternion.LookRotation( target - target_camera_.transform.position );

        Vector3 angles  = rotation.eulerAngles;

        yaw_    = angles.y;
        pitch_  = angles.x;
        
        target_camera_.transform.rotation   = Quaternion.Euler( pitch_, yaw_, 0.0f );
    }

    /// <summary>
    /// Stays kNone until StateIdle commits a gesture.
    /// </summary>
    private enum    OperationType
    {
        kNone = 0,
        kRotate,
        kRotateTarget,
        kZoom,
        kMove,
    }

    private enum    TouchState
    {
        kIdle = 0,
        kOperating,
        kFinish,
    }
}
