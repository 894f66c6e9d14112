/*
 * Drives an on-screen joystick and reports its direction through three events. On Android and iOS,
 * the first new touch outside the blocking rects claims a finger, jumps the stick base to that
 * point and shows it. While the finger is held, the knob follows it, clamped to JoyStickRadius,
 * and move events carry the scaled axis; lifting the finger hides and recentres the stick. On
 * other platforms the Horizontal and Vertical input axes are sent as a move event every frame.
 * Nothing runs while joyEnable is false.
 */
using UnityEngine;

public class Eat_JoyStick : MonoBehaviour {

    public float JoyStickRadius = 50f;
    public float JoyStickResetSpeed = 5f;

    RectTransform selfTransform;
    Vector2 touchedAxis;

    RectTransform joyStick;
    public RectTransform[] rects;

    /// <summary>
    /// -1 means no finger owns the stick; otherwise this holds the fingerId being followed.
    /// </summary>
    int touchFingerId = -1;
	CanvasGroup canGroup;

    public bool joyEnable;

	public Vector2 TouchedAxis
    {
        get
        {
            // Inside the radius the result grows with the deflection, reaching unit length at
            // the rim.
            if (touchedAxis.magnitude < JoyStickRadius)
            {
                return touchedAxis / JoyStickRadius;
            }
            // GetJoyStickAxisByScreenP clamps to the radius, so this branch sees the rim value and
            // returns a unit vector. With radius 50, the offset (30,40) becomes (0.6,0.8).
            return touchedAxis.normalized;
        }
    }

    public delegate void JoyStickTouchBegin(Vector2 vec);
    public event JoyStickTouchBegin OnJoyStickTouchBegin;

    public delegate void JoyStickTouchEnd();
    public event JoyStickTouchEnd OnJoyStickTouchEnd;

    public delegate void JoyStickTouchMove(Vector2 vec);
    public event JoyStickTouchMove OnJoyStickTouchMove;


    private bool isTouched = false;

    void Start()
    {
        joyStick = transform.GetChild(0).GetComponent<RectTransform>();
        selfTransform = GetComponent<RectTransform>();
		canGroup = GetComponent<CanvasGroup>();
    }

    void Update()
    {
        if (!joyEnable)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) //game on mobile device
        {
            if (touchFingerId < 0 && Input.touchCount >= 1)
            {
                for (int index = 0; index < Input.touchCount; index++)
                {
                    float x = Input.GetTouch(index).position.x;
                    float y = Input.GetTouch(index).position.y;

                    // Touches over any of the rects are ignored, and the break keeps only the
                    // first qualifying touch.
                    if (Input.GetTouch(index).phase == TouchPhase.Began && canClick(new Vector2(x, y)))
                    {
                        touchFingerId = Input.GetTouch(index).fingerId;
                        isTouched = true;
                        Vector2 screenP = new Vector2(x, y);
						
						canGroup.alpha = 1.0f;
                        Vector3 worldCenter;
                        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, screenP, Camera.main, out worldCenter))
                        {
                            selfTransform.position = worldCenter;
                        }

                        // The begin event always reports a zero axis.
                        touchedAxis = Vector2.zero;
                        if (OnJoyStickTouchBegin != null)
                        {
                            OnJoyStickTouchBegin.Invoke(TouchedAxis);
                        }
                        break;
                    }
                }
            }

            if (touchFingerId >= 0 && Input.touchCount >= 1)
            {
                for (int index = 0; index < Input.touchCount; index++)
                {
                    Touch _touch = Input.GetTouch(index);
                    if (_touch.fingerId == touchFingerId && (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled))
                    {
                        isTouched = false;
						canGroup.alpha =0f;

                        joyStick.anchoredPosition = Vector2.zero;
                        touchedAxis = Vector2.zero;
                        // Clearing the id lets the next Began touch claim the stick.
                        touchFingerId = -1;

                        if (OnJoyStickTouchEnd != null)
                        {
                            OnJoyStickTouchEnd.Invoke();
                        }
                    }
                }
            }

            if (isTouched)
            {
                touchedAxis = GetJoyStickAxisByScreenP();
                // A knob offset under one unit raises no move event.
                if (OnJoyStickTouchMove != null && touchedAxis.magnitude >= 1)
                {
                    OnJoyStickTouchMove.Invoke(TouchedAxis);
                }
            }
        }
        else
        {
            // Off mobile the event fires every frame, including a zero vector when no key is held.
            float y = Input.GetAxis("Vertical");
            float x = Input.GetAxis("Horizontal");
            Vector2 keyAxis = new Vector2(x, y);
            if (OnJoyStickTouchMove != null)
            {
                OnJoyStickTouchMove.Invoke(keyAxis);
            }
        }
    }

    /// <summary>
    /// Finds the owning touch and places the knob at it in the base's plane. It then reads the
    /// knob's anchored offset from the base and clamps it to the radius: offset (60,80) has length
    /// 100 and becomes (30,40) with radius 50. Returns zero when the finger is not among the
    /// current touches.
    /// </summary>
    Vector2 GetJoyStickAxisByScreenP()
    {
        if (touchFingerId >= 0 && Input.touchCount >= 1)
        {
            for (int index = 0; index < Input.touchCount; index++)
            {
                Touch _touch = Input.GetTouch(index);
                float x = _touch.position.x;
                float y = _touch.position.y;

                if (_touch.fingerId == touchFingerId)
                {
                    Vector2 screenP = new Vector2(x, y);

                    Vector3 pos;
                    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, screenP, Camera.main, out pos))
                    {
                        joyStick.position = pos;
                    }

                    Vector2 aPos = joyStick.anchoredPosition;
                    if (aPos.magnitude >= JoyStickRadius)
                    {
                        aPos = aPos.normalized * JoyStickRadius;
                        joyStick.anchoredPosition = aPos;
                    }
                    return aPos;
                }
            }
        }
        return Vector2.zero;
    }
	/// <summary>
	/// Returns false when the screen point lies inside any of the rects, so taps on those areas
	/// never start the joystick.
	/// </summary>
	private bool canClick(Vector2 p){
		foreach(RectTransform rect in rects){
			if(RectTransformUtility.RectangleContainsScreenPoint(rect,p,Camera.main))
				return false;
		}
		return true;
	}
}
