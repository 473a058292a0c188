using UnityEngine;

/// <summary>
/// Attached to a widget inside two nested scroll views.
/// Mostly horizontal drags are passed to the inner scroll view, all other drags to the outer one.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Cross Drag Scroll View")]
public class UICrossDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView_1;
    public UIScrollView scrollView_2;

    private bool isPressed;

    private bool isOnDrag_1;
    private bool isOnDrag_2;

    public bool ignoreScrollView_1;

    void OnEnable()
    {
        FindScrollView();
    }

    void FindScrollView()
    {
        scrollView_1 = NGUITools.FindInParents<UIScrollView>(transform);
        // The outer view is searched from the inner view's parent, because searching from the
        // inner view itself would find the inner view again.
        scrollView_2 = scrollView_1 == null ? null : NGUITools.FindInParents<UIScrollView>(scrollView_1.transform.parent);
    }

    void Start()
    {
        FindScrollView();
    }

    // On release, stop the scroll view that is being dragged
    void OnPress(bool pressed)
    {
        if (scrollView_1 != null && scrollView_2 != null)
        {
            if (!pressed)
            {
                // Only the view that took the drag gets the release, so neither is left stuck in a
                // pressed state.
                if (isOnDrag_1)
                {
                    isOnDrag_1 = false;
                    scrollView_1.Press(false);
                }

                if (isOnDrag_2)
                {
                    isOnDrag_2 = false;
                    scrollView_2.Press(false);
                }
            }

            isPressed = pressed;
        }
    }

    // Pass the drag to one of the two scroll views
    void OnDrag(Vector2 delta)
    {
        if (scrollView_1 != null && scrollView_2 != null)
        {
            // The delta.x test is always true; only the vertical amount and the lock flags decide.
            // Once the outer view holds the drag, the inner one cannot take it for the rest of
            // that press.
            if (!ignoreScrollView_1 && Mathf.Abs(delta.y) < 8 && Mathf.Abs(delta.x) >=0 &&  !isOnDrag_2)
            {
                // Press is sent only on the first drag after a press, so the view records its drag
                // start once.
                if (!isOnDrag_1 && isPressed)
                {
                    isOnDrag_1 = true;
                    scrollView_1.Press(isPressed);
                    scrollView_1.Drag();
                }
                else
                {
                    scrollView_1.Drag();
                }
            }
            else
            {

                // Once the inner view has the drag it keeps it until release, even if later frames
                // are mostly vertical.
                if (!isOnDrag_1)
                {
                    if (!isOnDrag_2 && isPressed)
                    {
                        isOnDrag_2 = true;
                        scrollView_2.Press(isPressed);
                        scrollView_2.Drag();
                    }
                    else
                    {
                        scrollView_2.Drag();
                    }
                }
            }
        }
    }
}
