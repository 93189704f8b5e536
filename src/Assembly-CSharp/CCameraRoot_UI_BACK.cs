/*
 * Publishes this object's transform statically on Awake for other code to use.
 */
using UnityEngine;

public class CCameraRoot_UI_BACK : MonoBehaviour
{
    public static Transform trans;

    void Awake()
    {
        trans = this.transform;
    }
}
