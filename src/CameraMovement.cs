using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    /// <summary>
    /// The star point the map camera moves to when the map opens: -1 for none, or the level just
    /// won.
    /// </summary>
    public static int StarPointMoveIndex = -1;
}
