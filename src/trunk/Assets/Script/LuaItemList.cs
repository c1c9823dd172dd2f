/*
 * Item-selection menu driven by a Lua item table: CreateObject opens it once through
 * LuaItemListCaller, which shows loading and later calls Display to slide the page in. The circle
 * button looks up the selected item's table row by sort id and stores its id for
 * GetSelectEventItemId before closing; cross closes without choosing unless opened with force. The
 * static created_ flag blocks reopening until the page-out transition completes.
 */
using UnityEngine;

public class LuaItemList : UIItemList
{
	/// <summary>
	/// Set by CreateObject and cleared only in OnPageOutCompleted; IsClose reports its negation.
	/// </summary>
	public static bool created_;
	bool force_;

	static string event_item_id_ = string.Empty;
	
	private static LuaItemList instance;
	public static LuaItemList Instance { get { return instance; } }

	public static void CreateObject(bool force)
	{
		if( !created_ )
		{
			// instance is assigned in Awake, so the menu's Awake must have run before this is
			// called.
			instance.force_ = force;
			// Cleared so a session closed with cross does not report the previous session's
			// selection.
			event_item_id_ = string.Empty;

			created_ = true;
			LuaItemListCaller.Instance.DisplayItemList(force);
		}
	}

	public static string GetSelectEventItemId()
	{
		return event_item_id_;
	}

	public static bool IsClose()
	{
		return !created_;
	}

	void Awake()
	{
		instance = this;

		menuTransition = GetComponent<MenuTransition>();
		menuTransition.MoveToPageInPosition();

		itemList.SetDataSource(item_data);
		characterStatusList.SetDataSource(new Scene.MainMenu.CharacterData());
	}

	void Start()
	{
		common = Common.Instance();

		characterStatusList.Active = false;
		// The object starts hidden; Display activates it, which runs OnEnable to reload sort ids
		// and refresh the list.
		this.gameObject.SetActive( false );
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		item_data.LoadSortId();

		itemList.Refresh();
		itemList.HideSelection();
		focusedList = itemList;
	}

	public void Display()
	{
		menuTransition.MoveToPageInPosition();

		this.gameObject.SetActive(true);
		LuaItemListCaller.Instance.HideNowLoading();

		if( menuTransition )
		{
			menuTransition.StartPageIn();
		}
	}

	protected override void OnPageOutCompleted()
	{
		created_ = false;
		this.gameObject.SetActive( false );
	}

	protected override void OnCrossButtonDown()
	{
		// In forced mode cross does nothing, so the menu closes only through circle.
		if( force_ ){ return; }

		if( IsInterrupting )
		{
			return;
		}

		PlayCancelSound();
		CloseItemList();
	}

	protected override void OnCircleButtonDown()
	{
		if( IsInterrupting )
		{
			return;
		}

		if( itemDescription.Available )
		{
			int sort_id = item_data.GetSortId( itemList.SelectedIndex );
			int item_table_index = GetItemTableIndex( sort_id );
			
			// -1 means no row has this sort id; then nothing is stored and the menu stays open.
			if( item_table_index != -1 )
			{
				using( var t = itemTable = HauntedLua.Instance().GetTable( itemPath ) )
				using( var i = itemTable.GetTable( item_table_index ) )
				{
					event_item_id_ = i.GetString( keyId );
				}
				
				PlayDecideSound();
				CloseItemList();
			}
		}
	}

	protected override void DisplayFoundItemInfo( int sortId )
	{
		if( !itemDescription ){ return; }

		bool found = false;

		using( var t = itemTable = HauntedLua.Instance().GetTable( itemPath ) )
		{
			int table_length = itemTable.GetLength();

			// Lua tables are 1-based, so i runs from 1 up to and including the length.
			for( int i = 1; i <= table_length; i++ )
			{
				using( var item = itemTable.GetTable( i ) )
				{
					if( item != null )
					{
						if( item.GetInteger( keySortId ) == sortId )
						{
							itemDescription.SetDisplayImage( item.GetString( keyIconId ) );
							itemDescription.SetDisplayName( item.GetString( keyName ) );
							itemDescription.SetDisplayDescription( item.GetString( keyDesc ) );
							itemDescription.Available = item.GetBoolean( keyUseEvent );
							found = true;
						}
					}
				}
				
				if( found )
				{
					break;
				}
			}
		}

		// Blank description with Available false, so a circle press on this entry is ignored.
		if( !found )
		{
			itemDescription.SetDisplayImage( string.Empty );
			itemDescription.SetDisplayName( string.Empty );
			itemDescription.SetDisplayDescription( string.Empty );
			itemDescription.Available = false;
		}
	}

	int GetItemTableIndex( int target_sort_id )
	{
		int ret = -1;
		
		using( var t = itemTable = HauntedLua.Instance().GetTable( itemPath ) )
		{
			int table_length = itemTable.GetLength();
			
			// Scans from the end, so with duplicate sort ids the highest index wins; e.g. rows 2
			// and 5 both with sort id 7 return 5.
			for( int i = table_length; i >= 1; i-- )
			{
				using( var item = itemTable.GetTable( i ) )
				{
					if( item != null )
					{
						if( item.GetInteger( keySortId ) == target_sort_id )
						{
							ret = i;
						}
					}
				}
				
				if( ret == i )
				{
					break;
				}
			}
		}

		return ret;
	}
}
