/*
 * Moves this object each frame by how far the first Camera found has moved since the last frame,
 * in the opposite direction. The move is eased with `Vector3.Lerp` rather than applied at once.
 */
using UnityEngine;

public class GameObjectParallaxing : MonoBehaviour
{
    Transform cam;
    Vector3 previousCamPos;
    public float parallaxScale = 39f;

    void Awake ()
    {   
        // Runs in Awake so that Start can read the camera position; `FindObjectOfType` returns
        // just one Camera, even if the scene has several.
        cam = FindObjectOfType<Camera> ().transform;
    }

    void Start ()
    {   
        previousCamPos = cam.position;
    }

    void Update ()
    {   
        // Camera delta with its sign flipped: a camera moving from x=0 to x=2 gives -2, so the
        // target lies 2 units left of this object.
        float parallax =  previousCamPos.x - cam.position.x;
        float paralaxY =  previousCamPos.y - cam.position.y;
        float paralaxZ =  previousCamPos.z - cam.position.z;

        float backgroundTargetPosX = transform.position.x + parallax;
        float backgroundTargetPosY = transform.position.y + paralaxY;
        float backgroundTargetPosZ = transform.position.z + paralaxZ;

        Vector3 backgroundTargetPos = new Vector3 (backgroundTargetPosX, backgroundTargetPosY, backgroundTargetPosZ);

        // fade between current position and target position using lerp
        transform.position = Vector3.Lerp (transform.position, backgroundTargetPos, parallaxScale * Time.deltaTime);

        previousCamPos = cam.position;
    }
}
