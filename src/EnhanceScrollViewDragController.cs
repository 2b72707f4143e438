using UnityEngine;

/// <summary>
/// World-input drag for EnhanceScrollView: while the mouse button is held, the horizontal mouse
/// movement moves the view, and the release snaps it; a press that never moved is no drag.
/// </summary>
public class EnhanceScrollViewDragController : MonoBehaviour
{
    private Camera targetCamera;
    private int rayCastMask = 0;
    private bool dragStart = false;
    private bool dragMoved = false;
    private Vector3 lastPosition;
    private EnhanceScrollView scrollView;

    public void SetTargetCameraAndMask(Camera camera, int mask)
    {
        targetCamera = camera;
        rayCastMask = mask;
    }

    void Awake()
    {
        scrollView = GetComponent<EnhanceScrollView>();
    }

    void Update()
    {
        if (targetCamera == null)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            dragStart = true;
            dragMoved = false;
            lastPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && dragStart)
        {
            Vector3 delta = Input.mousePosition - lastPosition;
            lastPosition = Input.mousePosition;
            if (Mathf.Abs(delta.x) > 0)
                dragMoved = true;
            scrollView.OnDragEnhanceViewMove(new Vector2(delta.x, delta.y));
        }
        else if (Input.GetMouseButtonUp(0) && dragStart)
        {
            dragStart = false;
            if (dragMoved)
                scrollView.OnDragEnhanceViewEnd();
        }
    }
}
