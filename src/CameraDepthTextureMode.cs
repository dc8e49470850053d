/*
 * Copies the serialized depth texture mode onto the Camera on this object, both at Awake and
 * whenever the inspector value changes.
 */
using UnityEngine;

public class CameraDepthTextureMode : MonoBehaviour
{
    [SerializeField] private DepthTextureMode depthTextureMode;

    private void OnValidate()
    {
        SetCameraDepthTextureMode();
    }

    private void Awake()
    {
        SetCameraDepthTextureMode();
    }

    private void SetCameraDepthTextureMode()
    {
        GetComponent<Camera>().depthTextureMode = depthTextureMode;
    }
}
