/*
 * Volume slider that sets both effect and background music volume from one NGUI scroll bar. Awake
 * adds on_set_volume to the bar's onChange list. show loads the current effect volume into the bar
 * and its percentage label before activating the object, and hide deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using Effect;

public class CSoundVolumeControl : MonoBehaviour
{
    UIScrollBar scroll;



    //! MonoBehaviour method
    //------------------------------------------
    void Awake()
    {
        scroll = transform.GetComponent<UIScrollBar>();

        
        // on_set_volume reads UIProgressBar.current, so it acts only when NGUI calls it during a
        // change.
        EventDelegate.Add(scroll.onChange, on_set_volume);
        scroll.onDragFinished += on_drag_finished;
    }



    //! method
    //------------------------------------------
    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void show()
    {
        scroll.value = CSingletonMonobehaviour<CSoundManager>.Instance.EffectVolume;
        // The target object of the first onChange delegate must carry a UILabel. A value of 0.5
        // writes 50%.
        scroll.onChange[0].target.GetComponent<UILabel>().text = string.Format("{0:N0}%", scroll.value * 100);

        gameObject.SetActive(true);
    }



    //! event
    //------------------------------------------
    public void on_set_volume()
    {
        if (UIProgressBar.current != null)
        {
            float value = UIProgressBar.current.value;
            // The same value goes to both channels, so they move together here.
            CSingletonMonobehaviour<CSoundManager>.Instance.set_effect_volume(value);
            CSingletonMonobehaviour<CSoundManager>.Instance.set_bgm_volume(value);
        }
    }

    public void on_drag_finished()
    {
        
    }



    //! coroutine
    //------------------------------------------
    IEnumerator routine_auto_hide()
    {
        // Waits 3 seconds, then deactivates the slider object.
        yield return new WaitForSeconds(3.0f);

        gameObject.SetActive(false);
    }
}
