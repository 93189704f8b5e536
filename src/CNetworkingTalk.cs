/*
 * Shows an emoticon bubble: say swaps and resizes the sprite, then toggles the root off and on so
 * its disable and enable handlers run again. can_say refuses while the bubble is active at full
 * alpha.
 */
using UnityEngine;

public class CNetworkingTalk
{
    UISprite root;
    UISprite emoticon;

    public CNetworkingTalk(Transform root)
    {
        this.root  = root.GetComponent<UISprite>();
        emoticon   = root.FindChild("emoticon").GetComponent<UISprite>();
    }

    public void hide()
    {
        root.gameObject.SetActive(false);
    }

    public void say(string msg)
    {
        emoticon.spriteName = msg;
        emoticon.MakePixelPerfect();
        
        root.gameObject.SetActive(false);
        root.gameObject.SetActive(true);
    }

    public bool can_say()
    {
        // 활성 상태이고 알파가 1이면 이전 메시지가 아직 지워지지 않았다는 의미입니다.
        if(root.gameObject.activeSelf && root.alpha == 1.0f)
        {
            return false;
        }
        
        return true;
    }
}
