/*
 * Upgrading spends COST runes from the owner through update_rune, sets the item's entry to 1,
 * saves the owner's serialized state and then notifies any OnUpgradeFinished listeners.
 */
using UnityEngine;

public class CUpgradeManager : CSingletonMonobehaviour<CUpgradeManager>
{
	public const int COST = 4;

	public delegate void CUpgradeManagerDelegate();
	public static CUpgradeManagerDelegate OnUpgradeFinished;

	public void upgrade(RefItem item)
	{
		CSingleton<CUserManager>.Instance.owner.update_rune (-COST);
		CSingleton<CUserManager> .Instance.owner.item_manager.set_item(item.idx, 1);

		string user_info = CSingleton<CUserManager> .Instance.owner.ToString ();

		CSingleton<CSaveFileManager> .Instance.save (user_info);

		if (OnUpgradeFinished != null)
		{
			OnUpgradeFinished ();
		}
	}
}
