/*
 * Repositions a background layer in each late update from the camera window's z. With scrollValue
 * 1 the layer stays fixed in the world, and with 0 it stays fixed to the camera.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
    public float scrollValue = 1;

    CameraFollow cameraFollow;
    float _height;
    Vector3 pos;
    float winZ;
    float z;
    static float VirtualScreenHeight = Constants.OriginalScreenHeight;
    static float VirtualScreenHeightHalf = VirtualScreenHeight/2f;
    Transform _transform;
   
    void Awake()
    {
        _transform = transform;
    }

    void Start()
    {
        _height = 64000 - World.mapHeight * 64 - VirtualScreenHeight;

        cameraFollow = World.cameraFollow;          
        pos = _transform.position;
    }

    void OnDisable()
    {
        cameraFollow = null;
    }

    void LateUpdate()
    {
        winZ = cameraFollow.windowPosZ;
        z = _height - winZ;
        z = z*scrollValue;
        z = _height - z;

        // This simplifies to (winZ − _height)(1 − s) − H/2 − (0.5 − s)H. The layer moves (1 − s)
        // units for each unit the window moves; s = 1 gives a constant z of 0.
        pos.z = winZ - z - VirtualScreenHeightHalf - (.5f - scrollValue)*VirtualScreenHeight;
        _transform.position = pos;
    }

}
