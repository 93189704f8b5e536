/*
 * Hides every listed camera object, picks one at random once in Awake, and toggles that one
 * together with this object in show and hide; the list needs at least one entry.
 */
using System;
using UnityEngine;

public class CCameraViewer : CSingletonMonobehaviour<CCameraViewer>
{
    [SerializeField]
    private GameObject[] camera;

    int idx;

    void Awake()
    {
        for (int i = 0, size = camera.Length; i < size; i++)
        {
            camera[i].SetActive(false);
        }

        idx = UnityEngine.Random.Range(0, camera.Length);
    }

    public void show()
    {
        this.gameObject.SetActive(true);
        camera[idx].SetActive(true);
    }

    public void hide()
    {
        camera[idx].SetActive(false);
        this.gameObject.SetActive(false);
    }

}
