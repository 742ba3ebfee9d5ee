using UnityEngine;

/// <summary>
/// Keeps the camera at its starting offset from the target while enabled; a failed level disables
/// it so the body drops out of view.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform _Target;
    Vector3 _Offset;

    void Start()
    {
        _Offset = transform.position - _Target.position;
    }

    void LateUpdate()
    {
        transform.position = _Target.position + _Offset;
    }
}
