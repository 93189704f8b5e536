/*
 * Shop screen with eight product buttons that start in-app purchases. Awake wires each image
 * button to its own handler and wraps it in a CShopProduct. refresh binds each product to a fixed
 * table id and shows the localized price from the in-app table. A tap looks up the product id in
 * the same table and passes it to the purchase manager.
 */
using UnityEngine;

public class CShop : MonoBehaviour {
#region Class
	/// <summary>
	/// One product button, holding the table id it is bound to and its price label.
	/// </summary>
	public class CShopProduct
	{
		/// <summary>
		/// Stays 0 until refresh finds the id in the in-app table.
		/// </summary>
		public int		idx;

		private GameObject		button;
		private UILabel			price;

		public CShopProduct( Transform target)
		{
			button		= target.gameObject;
			price		= target.FindChild( "money" ).GetComponent<UILabel>();
		}
		public void refresh( int idx )
		{
			// An id missing from the table leaves both idx and the price label unchanged.
			if( CSingletonMonobehaviour<CTableManager>.Instance.inapp_list.ContainsKey( idx ) )
			{
				this.idx			= idx;
				price.text			= CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[ idx ].localized_price_string;
			}
		}

		public void on_buy()
		{
			string		product_id	= string.Empty;
			
			// The id is checked again at purchase time. A product never bound, or one whose entry
			// has since gone, starts no purchase.
			if( CSingletonMonobehaviour<CTableManager>.Instance.inapp_list.ContainsKey( idx ) )
			{
				product_id		= CSingletonMonobehaviour<CTableManager>.Instance.inapp_list[ idx ].product_id;
			

				CSingletonMonobehaviour<CInAppPurchaseManager>.Instance.buy_product_id( product_id );
			}
			else
			{
			}
		}
	}
#endregion

#region Inspector Interface
	private	CShopProduct		product_1;
	private	CShopProduct		product_2;
	private	CShopProduct		product_3;
	private	CShopProduct		product_4;
	
	private	CShopProduct		product_5;
	private	CShopProduct		product_6;
	private	CShopProduct		product_7;
	private	CShopProduct		product_8;
#endregion		


	void Awake() 
	{
		// Each handler forwards to the product built from the same image child below.
		CUIManager.add_button_event( transform.FindChild( "img1" ).gameObject,				gameObject, "on_buy_product_1" );
		CUIManager.add_button_event( transform.FindChild( "img2" ).gameObject,				gameObject, "on_buy_product_2" );
		CUIManager.add_button_event( transform.FindChild( "img3" ).gameObject,				gameObject, "on_buy_product_3" );
		CUIManager.add_button_event( transform.FindChild( "img4" ).gameObject,				gameObject, "on_buy_product_4" );
		CUIManager.add_button_event( transform.FindChild( "img5" ).gameObject,				gameObject, "on_buy_product_5" );
		CUIManager.add_button_event( transform.FindChild( "img6" ).gameObject,				gameObject, "on_buy_product_6" );
		CUIManager.add_button_event( transform.FindChild( "img7" ).gameObject,				gameObject, "on_buy_product_7" );
		CUIManager.add_button_event( transform.FindChild( "img8" ).gameObject,				gameObject, "on_buy_product_8" );
		CUIManager.add_button_event( transform.FindChild( "b_close" ).gameObject,			gameObject, "on_close" );
				
		product_1	= new CShopProduct( transform.FindChild( "img1" ) );
		product_2	= new CShopProduct( transform.FindChild( "img2" ) );
		product_3	= new CShopProduct( transform.FindChild( "img3" ) );
		product_4	= new CShopProduct( transform.FindChild( "img4" ) );
		product_5	= new CShopProduct( transform.FindChild( "img5" ) );
		product_6	= new CShopProduct( transform.FindChild( "img6" ) );
		product_7	= new CShopProduct( transform.FindChild( "img7" ) );
		product_8	= new CShopProduct( transform.FindChild( "img8" ) );
	}

	void	refresh()
	{
		// The first four buttons use ids 900001 to 900004 and the last four use 900101 to 900104.
		product_1.refresh( 900001 );
		product_2.refresh( 900002 );
		product_3.refresh( 900003 );
		product_4.refresh( 900004 );
		product_5.refresh( 900101 );
		product_6.refresh( 900102 );
		product_7.refresh( 900103 );
		product_8.refresh( 900104 );
	}

	public static void	show()
	{
	}

	void on_buy_product_1()
	{
		product_1.on_buy();
	}

	void on_buy_product_2()
	{
		product_2.on_buy();
	}

	void on_buy_product_3()
	{
		product_3.on_buy();
	}

	void on_buy_product_4()
	{
		product_4.on_buy();
	}

	void on_buy_product_5()
	{
		product_5.on_buy();
	}

	void on_buy_product_6()
	{
		product_6.on_buy();
	}

	void on_buy_product_7()
	{
		product_7.on_buy();
	}

	void on_buy_product_8()
	{
		product_8.on_buy();
	}

	void on_close()
	{
	}

	/// <summary>
	/// The back button behaves the same as the close button.
	/// </summary>
	void on_backbutton()
	{
		on_close();
	}

}
