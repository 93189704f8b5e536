/*
 * Publishes this object's transform statically on Awake; camera routines reparent onto it.
 */
using UnityEngine;

public class CCameraRoot : MonoBehaviour
{
    public static Transform trans;

    void Awake()
    {
        trans = this.transform;
    }
}
