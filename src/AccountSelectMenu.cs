/*
 * Shows a menu entry for each account that AccountHelper holds and keeps the list current.
 * OnEnable marks the menu as visited, builds items from the cached data, starts a fetch, and
 * subscribes to account changes. Each rebuild destroys the old items under accountRoot and makes
 * new ones from the prefab. Update shows the loading object while there are no items.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccountSelectMenu : BaseMenuController
{
	public Transform					accountRoot;
	public GameObject					accountItemPrefab;
	public GameObject					loading;

	/// <summary>
	/// Set on every enable and never cleared here, so once the menu has been shown it stays true
	/// for the rest of the run.
	/// </summary>
	public static bool					MenuVisited 			{ get; private set; }

	void OnEnable( )
	{
		MenuVisited = true;

		// Fills the list at once from any cached accounts, before the fetch below returns.
		this.UpdateAccounts( );
		this.ListAccounts( );
		AccountHelper.OnAccountChanged += OnAccountChanged;
	}

	void OnDisable( )
	{
		AccountHelper.OnAccountChanged -= OnAccountChanged;
	}

	public override void OnBackButton( )
	{
	}

	void ClearAccounts( )
	{
		// The children are copied to a list first, so the destroy loop does not read accountRoot's
		// child indices while objects are being removed.
		var accounts = new List<GameObject>( );
		for( int i = 0; i < accountRoot.childCount; ++i )
		{
			accounts.Add( accountRoot.GetChild( i ).gameObject );
		}
		for( int i = 0; i < accounts.Count; ++i )
		{
			GameObject.Destroy( accounts[ i ] );
		}
	}

	void UpdateAccounts( )
	{
		// The rebuild is skipped while the menu is hidden in the hierarchy, because callbacks can
		// arrive after it has been disabled.
		if( !gameObject.activeInHierarchy )
		{
			return;
		}
		ClearAccounts( );

		if( AccountHelper.Accounts != null )
		{
			for( int i = 0; i < AccountHelper.Accounts.Count; ++i )
			{
				SimpleJson.JsonObject accountJson = (SimpleJson.JsonObject)AccountHelper.Accounts[i];

				AccountMenuItem item = (GameObject.Instantiate( accountItemPrefab ) as GameObject).GetComponent<AccountMenuItem>( );
				item.transform.SetParent( accountRoot, false );
				item.SetInfo( accountJson );
			}
		}
	}

	public void ListAccounts( )
	{
		AccountHelper.FetchAccounts( ( accounts ) =>
		{
			this.UpdateAccounts( );
			if( !AccountHelper.AccountsFetchSuccess )
			{
				// The call is made by method name. It retries once per second for as long as
				// fetches fail, and each failure schedules the next try.
				Invoke( "ListAccounts", 1.0f );
			}
		} );
	}

	void OnAccountChanged( )
	{
		this.UpdateAccounts( );
	}
	public override void Update( )
	{
		base.Update( );

		// Destroy is deferred in Unity, so old items still count here until the end of the frame.
		bool show = accountRoot.childCount == 0;
		if( show != loading.activeInHierarchy )
		{
			loading.SetActive( show );
		}
	}
}
