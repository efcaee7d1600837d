/*
 * Keeps a sideways thumb offset from NGUI drag and press events, clamped to plus or minus radius;
 * MoveJoystick turns it into a direction only past deadZone.
 */
using UnityEngine;

/// <summary>The on-screen stick: dragging moves the thumb sideways, letting go centres it.</summary>
public class Joystick : MonoBehaviour
{
    public Transform tr_Thumb;

    public float radius = 60f;

    public float deadZone = 20f;

    /// <summary>NGUI's drag event.</summary>
    private void OnDrag(Vector2 _delta)
    {
        // Drags add to the current x, so from 50 a drag of 30 stops at radius 60.
        float x = Mathf.Clamp(tr_Thumb.localPosition.x + _delta.x, -radius, radius);
        tr_Thumb.localPosition = new Vector3(x, 0f, 0f);
    }

    /// <summary>NGUI's press event.</summary>
    private void OnPress(bool _isPressed)
    {
        if (!_isPressed)
        {
            tr_Thumb.localPosition = Vector3.zero;
        }
    }

    public ButtonDirection MoveJoystick()
    {
        // The test is strict: at x = 20 with deadZone 20 the result is NONE.
        if (tr_Thumb.localPosition.x > deadZone)
        {
            return ButtonDirection.RIGHT;
        }
        if (tr_Thumb.localPosition.x < -deadZone)
        {
            return ButtonDirection.LEFT;
        }
        return ButtonDirection.NONE;
    }
}
