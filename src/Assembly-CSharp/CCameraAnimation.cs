/*
 * Drives the main camera through canned motions. initialize instantiates five camera-motion rigs
 * and three hidden home-run effects. play maps a CAMERA_ACTION to one coroutine, after stopping
 * whichever one is running. Each rig routine reparents the main camera under the rig's
 * "camera_bn_01" bone so that the rig's Animation moves it; game 001 and the three home-run
 * routines then return it to CCameraRoot.trans with zeroed local position and rotation. The
 * home-run routines also show a matching effect for the clip's length and then raise
 * OnHitActionFinished. initialize must run before play or stop_all, because both index the arrays
 * it creates.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class CCameraAnimation : MonoBehaviour
{
    /// <summary>
    /// play matches these in order to rigs 0 to 4 and then the main view; NONE matches no branch,
    /// so play(NONE) only stops the running routine.
    /// </summary>
    public enum CAMERA_ACTION : byte
    {
        NONE,
        GAME_001,
        GAME_002,
        HOMERUN_001,
        HONERUN_002,
        HONERUN_003,
        MAIN_VIEW
    }
    public delegate void OnHitActionDelegate();

    /// <summary>
    /// Static, so it is shared by every instance. Only the three home-run routines raise it, and
    /// only when the routine runs to its end without being stopped.
    /// </summary>
    public static OnHitActionDelegate OnHitActionFinished;

    public void initialize()
    {
        // Camera.main is the first enabled camera tagged MainCamera; every routine moves this
        // transform, not any camera object inside the rigs.
        camera_object = Camera.main.transform;

        // init camera action
        camera_animations = new Animation[5];
        // The indices are fixed because the routines address rigs 0 to 4 by number, so reordering
        // these loads changes which motion each CAMERA_ACTION plays.
        camera_animations[0] = Instantiate(Resources.Load<GameObject>("prefabs/camera_motion/camera_game_001")).GetComponent<Animation>();
        camera_animations[1] = Instantiate(Resources.Load<GameObject>("prefabs/camera_motion/camera_game_002")).GetComponent<Animation>();
        camera_animations[2] = Instantiate(Resources.Load<GameObject>("prefabs/camera_motion/camera_homerun_001")).GetComponent<Animation>();
        camera_animations[3] = Instantiate(Resources.Load<GameObject>("prefabs/camera_motion/camera_homerun_002")).GetComponent<Animation>();
        camera_animations[4] = Instantiate(Resources.Load<GameObject>("prefabs/camera_motion/camera_homerun_003")).GetComponent<Animation>();

        for (int i = 0, size = camera_animations.Length; i < size; i++)
        {
            // Rigs sit at the world origin with unit scale, so the animated camera bone moves
            // relative to the world origin.
            camera_animations[i].transform.position = Vector3.zero;
            camera_animations[i].transform.localScale = Vector3.one;
           
        }

        // init homerun effect animation
        ef_homerun = new GameObject[3];
        ef_homerun[0] = Instantiate(Resources.Load<GameObject>("prefabs/ef_homerun_001"));
        ef_homerun[1] = Instantiate(Resources.Load<GameObject>("prefabs/ef_homerun_002"));
        ef_homerun[2] = Instantiate(Resources.Load<GameObject>("prefabs/ef_homerun_003"));
        for (int i=0, size=ef_homerun.Length; i<size; i++)
        {
            ef_homerun[i].transform.position = Vector3.zero;
            ef_homerun[i].transform.localScale = Vector3.one;
            // Effects start hidden; each home-run routine shows one only while its clip plays.
            ef_homerun[i].SetActive(false);
        }
    }

    public void play(CAMERA_ACTION action)
    {
        // Interrupting a running routine skips its restore step, so the camera stays under the
        // previous rig until the new routine reparents it.
        StopAllCoroutines();

        if (action == CAMERA_ACTION.GAME_001)
        {
            StartCoroutine(routine_game_001());
        }
        else if (action == CAMERA_ACTION.GAME_002)
        {
            StartCoroutine(routine_game_002());
        }
        else if (action == CAMERA_ACTION.HOMERUN_001)
        {
            StartCoroutine(routine_homerun_001());
        }
        else if (action == CAMERA_ACTION.HONERUN_002)
        {
            StartCoroutine(routine_homerun_002());
        }
        else if (action == CAMERA_ACTION.HONERUN_003)
        {
            StartCoroutine(routine_homerun_003());
        }
        else if (action == CAMERA_ACTION.MAIN_VIEW)
        {
            StartCoroutine(routine_main_view());
        }
    }

    /// <summary>
    /// Stops any routine, then hides all three effects and resets their transforms; the camera's
    /// parent, position and viewport are left as the interrupted routine set them.
    /// </summary>
    public void stop_all()
    {
        StopAllCoroutines();
        
        foreach (GameObject o in ef_homerun)
        {
            o.transform.position = Vector3.zero;
            o.transform.localScale = Vector3.one;
            o.SetActive(false);
        }
    }

    IEnumerator routine_game_001()
    {
        // Resets the viewport to the full screen, undoing the left shift that routine_main_view
        // applies.
        camera_object.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);

        camera_object.parent = camera_animations[0].transform.FindChild("camera_bn_01");
        camera_object.localPosition = Vector3.zero;
        // Zero local position puts the camera exactly on the bone; every rig routine applies this
        // same (-90, 0, 180) local rotation.
        camera_object.localEulerAngles = new Vector3(-90, 0, 180);

        // Rewind before Play restarts the clip from its first frame, even if it has already played
        // or is partway through.
        camera_animations[0].Rewind();
        camera_animations[0].Play();

        CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation(ANIMATION_TYPE.MAIN_TO_GAME);

        // A fixed 1.5 s wait, not the clip length; after it the camera returns to the root and the
        // hitter switches to idle.
        yield return new WaitForSeconds(1.5f);

        camera_object.parent = CCameraRoot.trans;
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = Vector3.zero;

        CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation(ANIMATION_TYPE.HITTER_IDLE);
    }

    IEnumerator routine_game_002()
    {
        camera_object.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);

        camera_object.parent = camera_animations[1].transform.FindChild("camera_bn_01");
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = new Vector3(-90, 0, 180);

        camera_animations[1].Rewind();
        camera_animations[1].Play();

        CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation(ANIMATION_TYPE.GAME_TO_MAIN);

        // Unlike game 001, this routine leaves the camera parented to rig 1 after the 1.33 s wait;
        // only the hitter animation changes, to MAIN_IDLE.
        yield return new WaitForSeconds(1.33f);

        CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_animation(ANIMATION_TYPE.MAIN_IDLE);
    }

    IEnumerator routine_homerun_001()
    {
        camera_object.parent = camera_animations[2].transform.FindChild("camera_bn_01");
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = new Vector3(-90, 0, 180);

        camera_animations[2].Rewind();
        camera_animations[2].Play();
        ef_homerun[0].SetActive(true);

        // Waits the clip's length from get_animation_length, so the restore below happens as the
        // rig finishes.
        yield return new WaitForSeconds(get_animation_length(camera_animations[2]));

        camera_object.parent = CCameraRoot.trans;
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = Vector3.zero;
        ef_homerun[0].SetActive(false);

        // Invoking a null delegate throws, so the call is skipped when nothing has subscribed.
        if (OnHitActionFinished != null)
        {
            OnHitActionFinished();
        }
    }

    IEnumerator routine_homerun_002()
    {
        camera_object.parent = camera_animations[3].transform.FindChild("camera_bn_01");
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = new Vector3(-90, 0, 180);

        camera_animations[3].Rewind();
        camera_animations[3].Play();
        // Effect 1 pairs with rig 3, just as effect 0 pairs with rig 2 and effect 2 with rig 4.
        ef_homerun[1].SetActive(true);

        yield return new WaitForSeconds(get_animation_length(camera_animations[3]));

        camera_object.parent = CCameraRoot.trans;
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = Vector3.zero;
        ef_homerun[1].SetActive(false);

        if (OnHitActionFinished != null)
        {
            OnHitActionFinished();
        }
    }

    IEnumerator routine_homerun_003()
    {
        camera_object.parent = camera_animations[4].transform.FindChild("camera_bn_01");
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = new Vector3(-90, 0, 180);

        camera_animations[4].Rewind();
        camera_animations[4].Play();
        ef_homerun[2].SetActive(true);

        yield return new WaitForSeconds(get_animation_length(camera_animations[4]));

        camera_object.parent = CCameraRoot.trans;
        camera_object.localPosition = Vector3.zero;
        camera_object.localEulerAngles = Vector3.zero;
        ef_homerun[2].SetActive(false);

        if (OnHitActionFinished != null)
        {
            OnHitActionFinished();
        }
    }

    IEnumerator routine_main_view()
    {
        // With no parent, the local values below are world values: the camera sits at (2.3, 0.9,
        // 0.2) with a yaw of -90.
        camera_object.parent = null;
        camera_object.localPosition = new Vector3(2.3f, 0.9f, 0.2f);
        camera_object.localEulerAngles = new Vector3(0f, -90f, 0f);
        // Setting parent to null keeps the world scale, which can leave a non-unit local scale
        // after a scaled rig bone, so scale is reset here.
        camera_object.localScale = Vector3.one;

        // The viewport spans x from -0.24 to 0.76 of the screen width, shifting the view left; the
        // game routines restore (0, 0, 1, 1).
        camera_object.GetComponent<Camera>().rect = new Rect(-0.24f, 0, 1, 1);

        yield return null;
    }

    float get_animation_length(Animation ani)
    {
        // Looks up the AnimationState of the rig's default clip by its name; length is in seconds,
        // so a 90-frame clip at 30 fps gives 3.
        return ani[ani.clip.name].length;
    }

    /// <summary>
    /// Main camera transform cached by initialize; null until then.
    /// </summary>
    Transform camera_object;
    /// <summary>
    /// Rig Animation components, indexed 0 to 4 in the order initialize loads them.
    /// </summary>
    Animation[] camera_animations;
    /// <summary>
    /// Home-run effect instances at indices 0 to 2, paired with rigs 2 to 4.
    /// </summary>
    GameObject[] ef_homerun;
}
