/*
 * Exposes this camera's transform and instance statically on Awake; set_view places the camera for
 * one of three UI screens by field of view and local position.
 */
using UnityEngine;

public class CCameraRoot_UI_3D : MonoBehaviour
{
    public static Transform trans;
    public static CCameraRoot_UI_3D Instance;

    private Camera camera;

    public enum CameraView : byte
    {
        INVENTORY,
        PRIZE,
        FREE_GIFT,
    }

    void Awake()
    {
        trans = this.transform;
        Instance = this;
        camera = GetComponent<Camera>();
    }

    /// <summary>
    /// INVENTORY and FREE_GIFT share a 15° field of view and differ only in distance (z of -1800
    /// versus -950); PRIZE uses a wide 50° view at z -850.
    /// </summary>
    public void set_view(CameraView view)
    {
        // Inventory view
        if (view == CameraView.INVENTORY)
        {
            this.camera.fieldOfView = 15f;
            trans.localPosition = new Vector3(0f, 100f, -1800f);
        }
        // Prize view
        else if (view == CameraView.PRIZE)
        {
            this.camera.fieldOfView = 50f;
            trans.localPosition = new Vector3(0f, 0f, -850f);
        }
        // Free Gift view
        else if (view == CameraView.FREE_GIFT)
        {
            this.camera.fieldOfView = 15f;
            trans.localPosition = new Vector3(0f, 100f, -950f);
        }
    }
}
