/*
 * Moves the camera between a desk pose and a window pose. t runs from 0 at the desk to 1 at the
 * window. setState sets the target, and Update moves t toward it at transitionSpeed per second, so
 * a full move takes 1 / transitionSpeed seconds. Position and rotation are eased by
 * transitionCurve.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFocus : MonoBehaviour
{
    
    public Transform deskPose;
    public Transform windowPose;

    public float deskFov = 60;
    public float windowFov = 60;

    public AnimationCurve transitionCurve;

    public bool initialIsDesk = true;
    public float transitionSpeed = 1;

    Camera cam;
    Transform trans;

    bool isDesk = true;
    float t = 0;

    void Awake()
    {
        cam = GetComponent<Camera>();
        trans = transform;

        setState(initialIsDesk, true);
    }

    void Update()
    {
        if (isDesk)
        {
            t -= Time.deltaTime * transitionSpeed;
        }
        else
        {
            t += Time.deltaTime * transitionSpeed;
        }
        t = Mathf.Clamp01(t);

        updatePose();
    }

    void updatePose()
    {
        float f = transitionCurve.Evaluate(t);
        trans.position = Vector3.Lerp(deskPose.position, windowPose.position, f);
        trans.rotation = Quaternion.Slerp(deskPose.rotation, windowPose.rotation, f);
        cam.fieldOfView = Mathf.Lerp(deskFov, windowFov, t);
    }

    public void setState(bool desk, bool instant)
    {
        isDesk = desk;
        // With instant set, t snaps to the end value and is applied in the same call, which is how
        // Awake sets the starting pose.
        if (instant) { t = desk ? 0 : 1; updatePose(); }
    }
}
