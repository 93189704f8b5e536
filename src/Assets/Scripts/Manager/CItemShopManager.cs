/*
 * Singleton item-shop manager whose Awake and initialize bodies are empty.
 */
using UnityEngine;

public class CItemShopManager : CSingletonMonobehaviour<CItemShopManager>
{
	void Awake()
	{
	}

    public void initialize()
    {
    }
}
