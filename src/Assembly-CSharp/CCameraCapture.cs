/*
 * Takes a snapshot into a Texture2D. capture makes a new RenderTexture and target texture of the
 * requested size, then starts a coroutine. The coroutine renders a dedicated camera into the
 * RenderTexture, optionally overlays the GUI camera's "UI_FOR_CAPTURE" layer, copies the pixels
 * back and raises OnCaptureFinished. get_photo holds the finished image only after that callback;
 * a new capture before then restarts the coroutine with fresh textures.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class CCameraCapture : MonoBehaviour
{
    public delegate void OnCaptureDelegate();

    public static OnCaptureDelegate OnCaptureFinished;

    public class Size
    {
        public Size(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width;
        public int height;
    }

    [SerializeField]
    private Texture2D screenshot_texture = null;

    [SerializeField]
    private Camera camera_for_capture;

    private RenderTexture render_texture = null;

    CAPTURE_TYPE capture_type;

    Size photo_size;

    void Awake ()
    {
        // Kept disabled so it draws only through the explicit Render call in routine_capture.
        camera_for_capture.enabled = false;
    }

    public void capture(CAPTURE_TYPE type, int x, int y)
    {
        // The previous RenderTexture is destroyed first so its memory is released before a new one
        // of the requested size is made.
        if (render_texture != null)
            Destroy(render_texture);
        render_texture = null;
        screenshot_texture = null;

        capture_type = type;
        photo_size = new Size(x, y);

        // 24 is the depth-buffer bit count; x and y become the pixel size, so capture(type, 512,
        // 512) gives a 512×512 photo.
        render_texture = new RenderTexture(photo_size.width, photo_size.height, 24);
        screenshot_texture = new Texture2D(photo_size.width, photo_size.height, TextureFormat.ARGB32, false);

        StopAllCoroutines();
        StartCoroutine(routine_capture());
    }

    IEnumerator routine_capture()
    {
        RenderTexture.active = null;       
        GL.Clear(true, true, Color.clear, 24f);

        yield return new WaitForEndOfFrame();

        camera_for_capture.enabled = true;
        camera_for_capture.targetTexture = render_texture;
        
        camera_for_capture.Render();
        
        yield return new WaitForEndOfFrame();

        float prev_ui_camera_size = CSingletonMonobehaviour<CUIManager>.Instance.gui_camera.orthographicSize;
       
        if (capture_type == CAPTURE_TYPE.CAPTURE_3D_WITH_UI)
        {
            // Shifting 1 by the layer index gives a mask holding only that layer, so the GUI
            // camera draws only capture UI, on top of the 3D image in the same texture.
            CSingletonMonobehaviour<CUIManager>.Instance.gui_camera.cullingMask = 1 << LayerMask.NameToLayer("UI_FOR_CAPTURE");
            CSingletonMonobehaviour<CUIManager>.Instance.gui_camera.targetTexture = render_texture;          
            CSingletonMonobehaviour<CUIManager>.Instance.gui_camera.Render();

            yield return new WaitForEndOfFrame();
        }


        // ReadPixels copies from the active RenderTexture, so it must be set here; the rect starts
        // at (0, 0) and covers the whole texture.
        RenderTexture.active = render_texture;
        screenshot_texture.ReadPixels(new Rect(0, 0, photo_size.width, photo_size.height), 0, 0);
        // Apply uploads the read pixels so the texture can be drawn.
        screenshot_texture.Apply();
       
        camera_for_capture.targetTexture = null;
        camera_for_capture.enabled = false;
                 
        if (capture_type == CAPTURE_TYPE.CAPTURE_3D_WITH_UI)
        {
            // Puts the GUI camera back to drawing only the "UI" layer, and to the screen.
            CSingletonMonobehaviour<CUIManager>.Instance.gui_camera.cullingMask = 1 << LayerMask.NameToLayer("UI");
            CSingletonMonobehaviour<CUIManager>.Instance.gui_camera.targetTexture = null;
        }

        RenderTexture.active = null;

        if (OnCaptureFinished != null)
        {
            OnCaptureFinished();
        }
    }

    public Texture2D get_photo()
    {
        return screenshot_texture;
    }
}
