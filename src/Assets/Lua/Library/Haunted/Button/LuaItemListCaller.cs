/*
 * Singleton that shows a loading indicator, waits half a second in a coroutine, then tells the
 * serialized item list to display itself; the list hides the indicator again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LuaItemListCaller : MonoBehaviour
{
	[SerializeField]
	GameObject nowLoading;

	[SerializeField]
	LuaItemList itemList;

	private static LuaItemListCaller instance;
	
	public static LuaItemListCaller Instance
	{
		get{ return instance; }
	}
	
	
	
	void Awake()
	{
		// Set in Awake so LuaItemList can reach this object through Instance.
		instance = this;
	}
	
	
	
	void Start()
	{
	}
	
	public void HideNowLoading()
	{
		nowLoading.SetActive( false );
	}

	public void DisplayItemList( bool force )
	{
		StartCoroutine( DisplayItemListCoroutine( force ) );
	}

	public IEnumerator DisplayItemListCoroutine( bool force )
	{
		nowLoading.SetActive( true );
		
		yield return new WaitForSeconds( 0.5f );
		
		itemList.Display();
	}
}
