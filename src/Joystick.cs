using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] private float handleRange = 100;
    [SerializeField] private AxisOptions axisOptions;
    [SerializeField] private JoystickType joystickType;
    private Vector2 input;

    public float Horizontal { get { return axisOptions == AxisOptions.Vertical ? 0 : input.x; } }
    public float Vertical { get { return axisOptions == AxisOptions.Horizontal ? 0 : input.y; } }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Floating and Dynamic joysticks centre themselves where the pointer goes down.
        if (joystickType != JoystickType.Fixed)
        {
            transform.position = eventData.position;
        }
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer's offset from the centre, in handle ranges, clamped to length 1.
        Vector2 offset = (eventData.position - (Vector2)transform.position) / handleRange;
        if (offset.magnitude > 1)
        {
            // A Dynamic joystick follows a pointer dragged past its range.
            if (joystickType == JoystickType.Dynamic)
            {
                transform.position += (Vector3)((offset - offset.normalized) * handleRange);
            }
            offset = offset.normalized;
        }
        input = offset;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
    }
}
