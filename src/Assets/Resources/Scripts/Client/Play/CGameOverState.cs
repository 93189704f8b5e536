/*
 * Play state that stops the main camera's hit-camera component on entry and ignores swings.
 */
using UnityEngine;

public class CGameOverState : MonoBehaviour, IPlayState
{
    void IPlayState.on_enter() {
        Camera.main.GetComponent<CHitCameraWorking>().stop();
    }
    void IPlayState.on_swing() {
    }
}
