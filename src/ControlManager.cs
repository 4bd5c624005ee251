/*
 * Turns player input into a smoothed angular velocity and spins the pivot circle and its indicator
 * by it. Update reads touch while any finger is down and the keyboard otherwise, easing velocity
 * toward a signed target. FixedUpdate applies velocity times the fixed step as a z rotation in
 * degrees. Both stop while the game is paused or there is no pivot, and PlayerInfo supplies
 * inversion and touch style through the two public setters.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class ControlManager : MonoBehaviour
{
    //Rotate speed
    public float rotateFactor = 400f;
    public float rampUpSpeed = 10f;
    public float dampingSpeed = 15f;

    /// <summary>
    /// Measured in degrees per second; a positive value is RotateLeft's direction when controls are
    /// not inverted.
    /// </summary>
    private float velocity;
    private Vector2 touchBeginPosition, touchBeginTangent;
    private float internalRotationFactor;

    //Update per frame
    void Update()
    {

        if (PlayerInfo.IsPaused || Circle.Pivot == null)
            return;

        // The keyboard turns the pivot while no finger touches the screen.
        if (Input.touchCount > 0)
            InputTouch();
        else
            InputKeyboard();
    }

    //Physics time update
    void FixedUpdate()
    {
        if (PlayerInfo.IsPaused || Circle.Pivot == null)
            return;

        RotatePivot(velocity);
    }

    //Handle keyboard input
    void InputKeyboard()
    {
        // Resets to full strength, since drag input may have scaled the factor down.
        internalRotationFactor = rotateFactor;
        //Rotate to the left
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            // Left wins when both directions are held.
            RotateLeft();
        }
        //Rotate to the right
        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            RotateRight();
        }
        else
        {
            StopRotation();
        }
    }

    void InputTouch()
    {
        switch (PlayerInfo.TouchStyle)
        {
            
            //Drag to rotate
            case TouchControlStyle.Drag:
                DragTouchInput();
                break;

            //Split screen hald
            case TouchControlStyle.Split:
                SplitTouchInput();
                break;
        }
    }

    void SplitTouchInput()
    {
        if (Input.touchCount > 0)
        {
            //Get first touch
            var touch = Input.GetTouch(0);

            internalRotationFactor = rotateFactor;

            //Right pressed
            if (touch.position.x > Screen.width/2)
            {
                RotateRight();
            }
            else
            {
                RotateLeft();
            }
        }
        else
        {
            StopRotation();
        }
    }

    void DragTouchInput()
    {
        if (Input.touchCount > 0)
        {
            //Get first touch
            var touch = Input.GetTouch(0);

            Vector2 centerOfView;
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    touchBeginPosition = touch.position;
                    break;
                case TouchPhase.Moved:
                    //Get Tangent of touch
                    centerOfView = (touchBeginPosition - (Vector2) Camera.main.WorldToScreenPoint(Vector3.zero)).normalized;
                    touchBeginTangent = new Vector2(centerOfView.y, -centerOfView.x);

                    //Dot product 
                    float direction = Vector2.Dot(touchBeginTangent, touchBeginPosition - touch.position);

                    //Find distance between touches
                    float distance = Vector3.Distance(touchBeginPosition, touch.position);

                    // Speed scales with finger travel since the last frame: 10 pixels gives
                    // InverseLerp 0.4 and a target of 160 with the default 400, and 25 pixels or
                    // more gives the full factor.
                    internalRotationFactor = Mathf.Lerp(0, rotateFactor, Mathf.InverseLerp(0, 25, distance));

                    //Rotate left or right using direction
                    if (direction > 0)
                    {
                        RotateLeft();
                    }
                    else
                    {
                        RotateRight();
                    }

                    // Storing the current point makes the next Moved frame measure only new
                    // movement.
                    touchBeginPosition = touch.position;
                    break;
                case TouchPhase.Stationary:
                    velocity = Mathf.Lerp(velocity, 0, Time.deltaTime * dampingSpeed);
                    break;
            }



        }
        else
        {
            StopRotation();
        }
    }

    void RotateLeft()
    {
        // Lerp clamps t at 1, so with rampUpSpeed 10 any frame longer than 0.1 seconds jumps
        // straight to the target; at 60 fps each frame closes about a sixth of the gap.
        velocity = Mathf.Lerp(velocity, (PlayerInfo.InvertControls? -1 : 1)  * internalRotationFactor, Time.deltaTime * rampUpSpeed);
    }

    void RotateRight()
    {
        velocity = Mathf.Lerp(velocity, (PlayerInfo.InvertControls ? 1 : -1) * internalRotationFactor, Time.deltaTime * rampUpSpeed);
    }

    void StopRotation()
    {
        velocity = Mathf.Lerp(velocity, 0, Time.deltaTime * dampingSpeed);
    }

    void RotatePivot(float speed)
    {
        // For example, velocity 400 with a 0.02 fixed step turns the pivot 8 degrees per step.
        float amount = speed * Time.fixedDeltaTime;
        Circle.Pivot.transform.Rotate(0, 0, amount);
        CircleManager.Instance.pivotIndicator.transform.Rotate(0,0, amount);
    }

    public void SetInvertedControl(int state)
    {
        // Only 1 inverts; any other value restores normal controls.
        PlayerInfo.InvertControls = state == 1;
    }

    public void SetControlType(int type)
    {
        // Any int casts, but values other than 0 or 1 match no case in InputTouch, so touches then
        // leave velocity unchanged.
        PlayerInfo.TouchStyle = (TouchControlStyle) type;
    }

    public enum TouchControlStyle
    {
        Drag, Split, Default = Drag
    }
}
