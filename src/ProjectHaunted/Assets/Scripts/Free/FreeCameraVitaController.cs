/*
 * Adds handheld button and stick control to the touch camera. It reads the VitaButtonInput
 * instance each frame after the base touch handling has run. Start restores the default pose, the
 * direction buttons pan, the left stick rotates in place, the right stick orbits the focus, and
 * Cross and Square zoom. The input instance is fetched in Start, so it must exist by then.
 */
using UnityEngine;

public class FreeCameraVitaController : FreeCameraController {
    private VitaButtonInput vita_button_input_ = null;

    [SerializeField]
    private float camera_button_move_speed_ = 1.0f;

    [SerializeField]
    private float camera_button_rotate_speed_ = 20.0f;

    [SerializeField]
    private float camera_button_zoom_speed_ = 4.0f;

    protected override void Start()
    {
        base.Start();

        vita_button_input_  = VitaButtonInput.Instance();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        vita_button_input_  = null;
    }

    protected override void UpdateCameraTransfrom()
    {
        base.UpdateCameraTransfrom();

        if( vita_button_input_.IsButtonDown( VitaButtonInput.ButtonFlag.kStart ) )
        {
            LoadDefault();
        }

        {
            if( 0 != ( vita_button_input_.button
                     & (   VitaButtonInput.ButtonFlag.kLeft
                         | VitaButtonInput.ButtonFlag.kUp
                         | VitaButtonInput.ButtonFlag.kRight
                         | VitaButtonInput.ButtonFlag.kDown ) ) )
            {
                bool left   = vita_button_input_.IsButton( VitaButtonInput.ButtonFlag.kLeft );
                bool right  = vita_button_input_.IsButton( VitaButtonInput.ButtonFlag.kRight );
                bool down   = vita_button_input_.IsButton( VitaButtonInput.ButtonFlag.kDown );
                bool up     = vita_button_input_.IsButton( VitaButtonInput.ButtonFlag.kUp );

                // Pan speed grows with the focus distance, so a held button moves the view by a
                // similar share of the screen near or far; speed 1 at distance 10 and 60 fps gives
                // about 0.167 units per frame.
                float camera_speed  = camera_button_move_speed_ * Time.deltaTime * camera_target_distance;

                // Holding opposite directions together gives 0 through the XOR, and MoveCamera
                // ignores a zero move.
                MoveCamera(
                        ( left ^ right ) ? ( left ? -camera_speed : camera_speed ) : 0.0f,
                        ( down ^ up ) ? ( down ? -camera_speed : camera_speed ) : 0.0f );
            }
        }

        {
            if( 0.0f < vita_button_input_.left_stick.sqrMagnitude )
            {
                float speed = camera_button_rotate_speed_ * Time.deltaTime;

                // Stick values pass through unchanged, with no negation of y as in the touch
                // rotation path.
                RotateCamera( vita_button_input_.left_stick.x * speed, vita_button_input_.left_stick.y * speed );
            }
        }

        {
            if( 0.0f < vita_button_input_.right_stick.sqrMagnitude )
            {
                float speed = camera_button_rotate_speed_ * Time.deltaTime;

                RotateTargetCamera( vita_button_input_.right_stick.x * speed, vita_button_input_.right_stick.y * speed );
            }
        }

        {
            if( 0 != ( vita_button_input_.button
                     & (   VitaButtonInput.ButtonFlag.kSquare
                         | VitaButtonInput.ButtonFlag.kCross ) ) )
            {
                bool cross  = vita_button_input_.IsButton( VitaButtonInput.ButtonFlag.kCross );
                bool square = vita_button_input_.IsButton( VitaButtonInput.ButtonFlag.kSquare );

                float zoom_speed    = camera_button_zoom_speed_ * Time.deltaTime;

                // Cross moves the camera back and Square moves it forward; holding both gives 0,
                // which ZoomTargetCamera ignores.
                ZoomTargetCamera(
                        ( cross ^ square ) ? ( cross ? -zoom_speed : zoom_speed ) : 0.0f );
            }
        }
    }
}
