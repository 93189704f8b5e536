/*
 * Tutorial panel. Showing it marks the tutorial as seen and saves at once. Closing it starts a
 * single-play classic game from the main start screen and sets a fixed camera layer mask.
 */
using System;
using UnityEngine;
using Vectrosity;
using Effect;

public class CTutorial : MonoBehaviour
{
    //! MonoBehaviour method
    //------------------------------------------
    void Awake()
    {
        CUIManager.add_button_event(transform.FindChild("b_close").gameObject, gameObject, "on_close");
    }



    //! method
    //------------------------------------------
    void refresh()
    {
        // The flag is saved as soon as the panel appears, not when it closes.
        CSingleton<CUserManager>.Instance.owner.game_tutorial = true;
        string resource_player = CSingleton<CUserManager>.Instance.owner.ToString();
        CSingleton<CSaveFileManager>.Instance.save(resource_player);
    }



    //! static method
    //------------------------------------------
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.TUTORIAL);
        CSingletonMonobehaviour<CUIManager>.Instance
            .get_component<CTutorial>()
            .refresh();
    }



    //! Event
    //------------------------------------------
    void on_close()
    {
        // Hides the tutorial and the networking overlay before setting up play.
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.TUTORIAL);
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.NETWORKING_FLAG);

        // Type, mode and hitter size 0 are set before the camera animation and the start screen
        // appear.
        CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_type(CPlayManager.GAME_TYPE.SINGLE_PLAY);
        CSingletonMonobehaviour<CPlayManager>.Instance.on_game_select_mode(CPlayManager.GAME_MODE.CLASSIC);
        CSingletonMonobehaviour<CPlayManager>.Instance.update_hitter_size(0);

        CSingletonMonobehaviour<CGameManager>.Instance.camera_animation(CCameraAnimation.CAMERA_ACTION.GAME_001);
        CMainStart.show();

        // camera setting
        string[] layers = new string[] {"Default", "TransparentFX", "Ignore Raycast", "Water", "ball", "Char", "BG_a", "homerun", "fense", "adballoon"};
        // Only the listed layers are drawn by the main camera; any layer not on this list stops
        // rendering.
        Camera.main.cullingMask = LayerMask.GetMask(layers);
    }

    void on_backbutton()
    {
        // The back button takes the same path as the close button.
        on_close();
    }
}
