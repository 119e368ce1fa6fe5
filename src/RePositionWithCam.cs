/*
 * When it starts, also in edit mode, the object is placed at one edge of the main camera's
 * orthographic view, with the offsets added.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RePositionWithCam : MonoBehaviour {
    [SerializeField] private Position position = new Position ();   
    [SerializeField] private float offsetX = 0;
    [SerializeField] private float offsetY = 0;

    private void Start()
    {
        RePosition();
    }

    void RePosition()
    {
        gameObject.transform.position = GetPosition();
    }

    Vector3 GetPosition ()
    {
        // Half the width is orthographicSize times the aspect ratio. For example, size 5 on a
        // 1920x1080 screen gives about 8.89, so Left with offsetX 1 puts x at about -7.89. For
        // Left and Right, y is just offsetY; for Top and Bottom, x is just offsetX; z is kept.
        int sign = (position == Position.Left || position == Position.Bottom) ? -1 : 1;
        Vector3 newPos = Vector3.zero;

        if (position == Position.Left || position == Position.Right)
        {
            newPos = new Vector3(((GetCameraHorizontalExtent() * sign) + offsetX), offsetY, transform.position.z);
        }
        else if(position == Position.Top || position == Position.Bottom)
        {
            newPos = new Vector3(offsetX, ((GetCameraVerticalExtent() * sign) + offsetY), transform.position.z);
        }
        return newPos;
    }

    float GetCameraHorizontalExtent ()
    {
        return (Camera.main.orthographicSize * ((float)Screen.width / Screen.height));
    }

    float GetCameraVerticalExtent()
    {
        return Camera.main.orthographicSize;
    }

    #region Helper Class

    enum Position
    {
        Left,Right,Top,Bottom
    }

    #endregion
}
