/*
 * Runs a looping security-camera sweep. show starts a coroutine that begins at a random marker,
 * jumps to each serialized marker's position and rotation in turn, and pans the yaw by
 * limit_rotation_value over duration seconds. After the last marker it wraps to the first; hide
 * stops the sweep.
 */
using System;
using System.Collections;
using UnityEngine;

public class CCameraViewerSurveillance : CSingletonMonobehaviour<CCameraViewerSurveillance>
{
    [SerializeField]
    private Transform[] camera_position;

    [SerializeField]
    private float limit_rotation_value;

    [SerializeField]
    private float duration;

    public void show()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(routine_update());
    }

    public void hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    IEnumerator routine_update()
    {
        int start_idx = UnityEngine.Random.Range(0, camera_position.Length);
        
        while (true)
        {
            int index = start_idx;
            // The marker's local position and angles are applied as this object's world values.
            transform.position = camera_position[index].localPosition;
            transform.eulerAngles = camera_position[index].localEulerAngles;

            float begin_time = Time.time;
            float from_y = transform.localEulerAngles.y;

            // duration must be above zero; otherwise this loop never runs and the outer loop never
            // yields.
            while (Time.time - begin_time < duration)
            {
                // The progress fraction goes from 0 toward 1; for example, 2 s into a 4 s duration
                // it passes 0.5.
                float y = EasingUtil.linear(from_y, from_y + limit_rotation_value, (Time.time - begin_time) / duration);
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, y, transform.localEulerAngles.z);
                yield return null;
            }

            start_idx++;

            if (camera_position.Length <= start_idx)
            {
                start_idx = 0;
            }
        }
    }
}
