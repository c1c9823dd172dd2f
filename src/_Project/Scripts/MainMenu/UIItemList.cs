/*
 * Runs the item screen. It lists the player's items from game_data, shows the highlighted item's
 * icon, name and text from the Lua item table, and lets the player use an item at once or on a
 * character picked in a second panel. foucsId tracks which panel takes input, and the slide
 * coroutines swap the two panels while is_transitting_panel blocks input. MenuTransition slides
 * the whole screen in at start and out on cancel, after which the Menu level loads. ItemData keeps
 * sort ids and names in arrays parallel to game_data.items and reorders or shrinks them in step.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI.List;
using Haunted;
using Haunted.Database;
using ForUniLua;
using CharacterData = Scene.MainMenu.CharacterData;
using Color = UnityEngine.Color;

public class UIItemList : MonoBehaviour
{
    // テーブル項目名
    protected const string keyId = "id";                // ID
    /// <summary>
    /// Column names of rows in the item table at itemPath; rows are matched by sort_id or id.
    /// LoadSortId uses the same names as literals.
    /// </summary>
    protected const string keySortId = "sort_id";       // 並び順
    protected const string keyIconId = "icon_id";       // アイコン画像ID
    protected const string keyName = "name";            // 名前
    protected const string keyDesc = "desc";            // 説明文
    protected const string keyUseEffect = "use_effect"; // 効果発動
    protected const string keySelectTarget = "select_target";  // 対象選択
    protected const string keyUseEvent = "use_event";   //使用選択

    // テーブルパス
    protected const string itemPath = "Database.Item";


    [SerializeField]
    protected UIScrollList itemList           = null;
    [SerializeField]
    protected UIScrollList characterStatusList= null;
    [SerializeField]
    protected UIItemDescription itemDescription = null;
    /// <summary>
    /// Assigned in Initialize from Start, so it is null during Awake and OnEnable; IsInterrupting
    /// reads it, and that happens only from Update onward.
    /// </summary>
    protected Common common = null;

    // テーブルデータ
    protected Table itemTable = null;

    // UI切り替え用
    protected MenuTransition menuTransition = null;
    protected UIScrollList focusedList = null;
    /// <summary>
    /// 1 means the item list has input and 2 the character list; both button handlers switch on it
    /// and ignore other values.
    /// </summary>
    private int foucsId = 1;
    
    /// <summary>
    /// Recomputed whenever the character cursor moves; while it is false the circle button in focus
    /// 2 does nothing.
    /// </summary>
    private bool is_valid_for_character = false;   // 選択キャラクターが使用効果のあるキャラクターか
    private string recovery_item_id = string.Empty;    // 回復アイテムのID. ステータスリストの選択キャラ判別に必要.
    /// <summary>
    /// Set when a panel slide starts and cleared at its end, blocking input through IsInterrupting.
    /// </summary>
    private bool is_transitting_panel = false;   // パネル切り替え中か
    protected ItemData item_data = new ItemData();   // アイテムリストの内容
    private tk2dSprite character_list_circle_button = null;  // アイテムリストの決定ボタン
    /// <summary>
    /// Set once an item is used on a character. Circle and direction input stay ignored until cross
    /// clears it and slides back with PanelNextAfterUseEffect.
    /// </summary>
    private bool used_effect_item = false;

    // UI切り替えを中断できない状態か
    protected bool IsInterrupting {
        // True during the level-load fade, a MenuTransition page-in or page-out, or a panel slide;
        // a missing MenuTransition counts as not transiting.
        get {
            return common.is_level_load_fading == true
                || (menuTransition && menuTransition.IsTransiting == true)
                || is_transitting_panel == true;
        }
    }
    /// <summary>
    /// Static, so one value is shared by all instances and outlives each of them.
    /// DisplayFoundItemInfo picks its availability rule from it, and CloseItemList resets it.
    /// </summary>
    public static bool isFromMainMenu = false;

    void Awake()
    {
        // MenuTransition must be on this GameObject, since it is used unguarded here. Snapping to
        // the in-positions now also sets the page-in times that StartPageIn in Start relies on.
        menuTransition = GetComponent<MenuTransition>();
        menuTransition.MoveToPageInPosition();

        // Its renderer is enabled when the character panel opens and disabled after a use, and its
        // colour shows whether the highlighted character can take the item.
        character_list_circle_button = characterStatusList.transform.FindChild("CircleButton").GetComponent<tk2dSprite>();

        focusedList = itemList;
    }

    void Start()
    {
        // Initialize must come first: it gives both lists their data sources and sets common
        // before the refresh and before Update reads IsInterrupting.
        Initialize();
        itemList.Refresh();
        itemList.HideSelection();
        // The character panel starts inactive; only select_target items open it.
        characterStatusList.Active = false;

        // 画面遷移開始
        if ( menuTransition )
        {
            menuTransition.StartPageIn();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 各アニメーション中は以下の入力を無視する
        if ( IsInterrupting == true )
        {
            return;
        }
        
        if ( VitaButtonInput.Instance().IsButtonDown( VitaButtonInput.ButtonFlag.kCross ) )
        {
            OnCrossButtonDown();
        }
        if ( VitaButtonInput.Instance().IsButtonDown( VitaButtonInput.ButtonFlag.kCircle ) )
        {
            OnCircleButtonDown();
        }
        // Fires on a fresh press or a repeat, but passes the held buttons plus repeats.
        // OnVitaButton compares against single direction flags, so a combination such as two held
        // directions matches none and moves nothing.
        if ( ( VitaButtonInput.Instance().button_down | VitaButtonInput.Instance().button_repeat ) != VitaButtonInput.ButtonFlag.kNone )
        {
            OnVitaButton( VitaButtonInput.Instance().button | VitaButtonInput.Instance().button_repeat );
        }
    }
    
    #region イベント処理

    /// <summary>
    /// Unity runs OnEnable after Awake, so menuTransition is already set here. Each += is undone in
    /// OnDisable, so disabling and re-enabling never subscribes twice.
    /// </summary>
    protected virtual void OnEnable()
    {
        if ( itemList )
        {
            itemList.OnSelectedItemChanged      += OnSelectedItemChanged;
            itemList.OnSelectionDisplayed       += OnSelectionDisplayed;
            itemList.OnSelectionHidden          += OnSelectionHidden;
        }
        if ( characterStatusList )
        {
            characterStatusList.OnSelectedItemChanged += OnSelectedCharacterChanged;
        }
        if ( menuTransition )
        {
            menuTransition.OnPageInCompleted    += OnPageInCompleted;
            menuTransition.OnPageOutCompleted   += OnPageOutCompleted;
        }
    }

    void OnDisable()
    {
        if ( itemList )
        {
            itemList.OnSelectedItemChanged      -= OnSelectedItemChanged;
            itemList.OnSelectionDisplayed       -= OnSelectionDisplayed;
            itemList.OnSelectionHidden          -= OnSelectionHidden;
        }
        if ( characterStatusList )
        {
            characterStatusList.OnSelectedItemChanged -= OnSelectedCharacterChanged;
        }
        if ( menuTransition )
        {
            menuTransition.OnPageInCompleted    -= OnPageInCompleted;
            menuTransition.OnPageOutCompleted   -= OnPageOutCompleted;
        }
    }
    
    #endregion UI切り替え


    #region イベント


    #region コールバック

    #region UIScrollList

    /// <summary>
    /// アイテムリストの選択中項目が変わった際のコールバック
    /// </summary>
    /// <param name="selectedItem">アイテムのIDと名前</param>
    private void OnSelectedItemChanged( object selectedItem )
    {
        // The callback argument is ignored; the sort id is read by list position from ItemData,
        // whose arrays Sort keeps aligned with the items.
        int sortId = item_data.GetSortId( itemList.SelectedIndex );
        DisplayFoundItemInfo( sortId );
    }

    private void OnSelectedCharacterChanged( object selected_character )
    {
        // Validity is tested with the stored item id and the list index; an invalid target greys
        // the circle button to half brightness.
        is_valid_for_character = Item.IsValidEffect( recovery_item_id, characterStatusList.SelectedIndex );
        character_list_circle_button.color = ( is_valid_for_character ) ? Color.white : new Color( 0.5f, 0.5f, 0.5f, 1f );
    }

    #endregion UIScrollList

    #region MenuTransition

    /// <summary> 
    /// 画面の表示イン終了のコールバック
    /// </summary>
    private void OnPageInCompleted()
    {
        if ( itemList )
        {
            // Selecting index 0 and showing the cursor wait until the slide-in has finished.
            itemList.SetSelectedItem( 0 );
            itemList.DisplaySelection();
        }
    }

    /// <summary> 
    /// 画面の表示アウト終了のコールバック
    /// </summary>
    protected virtual void OnPageOutCompleted()
    {
        // Virtual, so a derived screen can go elsewhere after the slide-out; here it loads the
        // Menu level.
        common.LoadLevel( "Menu" );
    }
    
    #endregion MenuTransition

    /// <summary>
    /// 選択枠表示のコールバック
    /// </summary>
    private void OnSelectionDisplayed()
    {
        DisplayFoundItemInfo( item_data.GetSortId(itemList.SelectedIndex) );
    }
    
    /// <summary>
    /// 選択枠非表示のコールバック
    /// </summary>
    private void OnSelectionHidden()
    {
        // -1 is the same no-item value GetSortId returns for an empty inventory; unless a row
        // carries that sort id, DisplayFoundItemInfo blanks the panel and marks it unavailable.
        DisplayFoundItemInfo( -1 );
    }
    
    #endregion コールバック

    /// <summary>
    /// VITAのボタンが押された時の処理
    /// </summary>
    protected virtual void OnCrossButtonDown()
    {
        // Repeats Update's check, so any caller is also ignored mid-transition.
        if ( IsInterrupting == true )
        {
            return;
        }
        
        PlayCancelSound();

        switch ( foucsId )
        {
            case 1:
                CloseItemList();
                break;
            case 2:
                // Set before the slide starts so input stops at once; each slide coroutine clears
                // it at its end.
                is_transitting_panel = true;
                if (used_effect_item == true)
                {
                    // Stops any iTween animation still running on the character viewers, such as
                    // those started by the use, before sliding back.
                    characterStatusList.itemViewers.ToList().ForEach( e => { iTween.Stop( e.gameObject ); } );
                    
                    // The description was deactivated when its fade-out finished in
                    // PanelNextToUseEffect, so it must be active again before it can tween back.
                    itemDescription.gameObject.SetActive( true );

                    foucsId = 1;
                    focusedList = itemList;
                    StartCoroutine( PanelNextAfterUseEffect() );
                }
                else
                {
                    characterStatusList.HideSelection();

                    itemDescription.gameObject.SetActive( true );

                    foucsId = 1;
                    focusedList = itemList;
                    StartCoroutine( PanelBackCoroutine() );
                }

                used_effect_item = false;

                break;
        }
    }

    /// <summary>
    /// 円のボタン決定時の処理
    /// </summary>
    protected virtual void OnCircleButtonDown()
    {
        // After a use, the circle does nothing until cross returns to the item list.
        if ( IsInterrupting || used_effect_item ) 
        { 
            return; 
        }

        switch ( foucsId )
        {
            case 1:
                // Available is set by DisplayFoundItemInfo for the highlighted item, so unusable
                // items ignore the circle.
                if ( itemDescription.Available )
                {
                    bool isIt = false;
                    int sortId = item_data.GetSortId( itemList.SelectedIndex );
                    // Finds the row with the highlighted item's sort id; the first match counting
                    // from the last row is used, and the loop then stops.
                    using ( Table table = HauntedLua.Instance().GetTable( itemPath ) )
                    {
                        for ( int i = table.GetLength(); i >= 1; i-- )    // ボトルのckey, ckeyGame参照のため逆順で読む
                        {
                            using (Table item = table.GetTable(i))
                            {
                                if (item.GetInteger(keySortId) == sortId)
                                {
                                    PlayDecideSound();

                                    // Items that need a target open the character panel; all
                                    // others are used at once on the current character.
                                    if (item.GetBoolean(keySelectTarget) != false)
                                    {
                                        is_transitting_panel = true;
                                        character_list_circle_button.renderer.enabled = true;
                                        
                                        // Kept so that OnSelectedCharacterChanged can test each
                                        // character against this item.
                                        recovery_item_id = item.GetString( keyId );
                                        
                                        characterStatusList.Active = true;
                                        characterStatusList.Refresh();

                                        foucsId = 2;
                                        focusedList = characterStatusList;
                                        // The cursor is parked on the first character but stays
                                        // hidden until PanelNextToUseEffect finishes sliding and
                                        // shows it.
                                        focusedList.SelectedIndex = 0;
                                        focusedList.HideSelection();
                                        
                                        StartCoroutine( PanelNextToUseEffect() );
                                    }
                                    else
                                    {
                                        UseItem( item_data.GetItemId( itemList.SelectedIndex ), common.game_data.current_character_index );
                                    }

                                    isIt = true;
                                }
                            }
                            if ( isIt )
                            {
                                break;
                            }
                        }
                    }
                }

                break;
            case 2:
                if ( is_valid_for_character )
                {
                    used_effect_item = true;

                    PlayDecideSound();
                    
                    // The target is looked up by the character's id in game_data rather than by
                    // list position.
                    string character_id = ( (Character)characterStatusList.SelectedItem ).id;
                    int character_index = common.game_data.SearchCharacter( character_id );
                    UseItem( item_data.GetItemId( itemList.SelectedIndex ), character_index );

                    // The viewer marked selected gets its icon colour and HP bar moved to the new
                    // stats; if none is selected, the display is left as it was.
                    var character_status = characterStatusList.itemViewers.FirstOrDefault( e => e.GetSelected() == true );
                    if ( character_status )
                    {
                        var character = common.game_data.characters[ character_index ];
                        var listItem = character_status.GetComponent<CharacterStatus>();
                        
                        CharacterStatus.UpdateBlack( listItem, character.menu_icon, character.black );
                        CharacterStatus.IncreaseHPSmoothly( listItem, character.hp, character.max_hp );
                    }

                    // Hiding the cursor and the circle button leaves cross as the only way
                    // forward.
                    characterStatusList.HideSelection();
                    character_list_circle_button.renderer.enabled = false;
                }
                break;
        }
    }

    IEnumerator PanelNextToUseEffect()
    {
        // Both panels move for 0.5 s while the alphas fade over 0.3 s (time * 0.6). The
        // description slides to x = -468 and is deactivated when its fade ends; the character list
        // slides in to x = 116.
        float time = 0.5f;

        iTween.MoveTo( itemDescription.gameObject,
            iTween.Hash( "x", -468, "time", time, "islocal", true ) );

        iTween.ValueTo( itemDescription.gameObject, iTween.Hash( "from", 1.0d, "to", 0.0d,
                                                                     "time",time * 0.6f,
                                                                     "onupdate", (Action<float>)( ( v ) => 
                                                                     {
                                                                         SpriteHelper.ChangeChildrenAlpha( itemDescription.transform, v );
                                                                     } ),
                                                                     "oncomplete", (Action)( () =>
                                                                     {
                                                                         itemDescription.gameObject.SetActive( false );
                                                                     } ) ) );
        
        iTween.MoveTo( characterStatusList.gameObject,
            iTween.Hash( "x", 116, "time", time, "islocal", true ) );

        iTween.ValueTo( characterStatusList.gameObject, iTween.Hash( "from", 0.0d, "to", 1.0d,
               "time",time * 0.6f,
               "onupdate", (Action<float>)( ( v ) => 
               {
                    SpriteHelper.ChangeChildrenAlpha( characterStatusList.transform, v );
                } ) ) );

        // Waits 0.55 s, just past the 0.5 s moves, before showing the character cursor and
        // releasing input.
        yield return new WaitForSeconds( time + 0.05f );

        characterStatusList.DisplaySelection();

        is_transitting_panel = false;
    }

    IEnumerator PanelBackCoroutine()
    {
        float time = 0.5f;

        // The character list leaves to x = 700 and its Active flag is cleared when that move
        // completes, while the description returns to x = 116.
        iTween.MoveTo( characterStatusList.gameObject,
            iTween.Hash( "x", 700, "time", time, "islocal", true,
                                        "oncomplete",( Action )(() => 
                                        {
                                            characterStatusList.Active = false;
                                        } ) ) );
        iTween.ValueTo( characterStatusList.gameObject, iTween.Hash( "from", 1.0d, "to", 0.0d,
               "time", time * 0.6f,
               "onupdate", ( Action<float> )( ( v ) =>
               {
                    SpriteHelper.ChangeChildrenAlpha( characterStatusList.transform, v );
               } ) ) );

        iTween.MoveTo( itemDescription.gameObject,
            iTween.Hash( "x", 116, "time", time, "islocal", true ) );

        iTween.ValueTo( itemDescription.gameObject, iTween.Hash( "from", 0.0d, "to", 1.0d,
                                                                     "time", time * 0.6f,
                                                                     "onupdate", ( Action<float> )( ( v ) =>
                                                                     {
                                                                         SpriteHelper.ChangeChildrenAlpha( itemDescription.transform, v );
                                                                     } ) ) );

        yield return new WaitForSeconds( time + 0.05f );

        // The entries are removed only after the slide, so the list empties while off-screen.
        characterStatusList.RemoveAllItems();

        is_transitting_panel = false;
    }

    IEnumerator PanelNextAfterUseEffect()
    {
        // The description is placed at x = 700 first, so it enters from the right rather than from
        // x = -468, where the earlier slide left it.
        itemDescription.gameObject.SetActive(true);
        Vector3 pos = itemDescription.transform.localPosition;
        pos.x = 700;
        itemDescription.transform.localPosition = pos;

        float time = 0.5f;

        iTween.MoveTo( itemDescription.gameObject,
            iTween.Hash( "x", 116, "time", time, "islocal", true ) );

        iTween.ValueTo( itemDescription.gameObject, iTween.Hash( "from", 0.0d, "to", 1.0d,
                                                                     "time", time * 0.6f,
                                                                     "onupdate", (Action<float>)( ( v ) =>
                                                                     {
                                                                         SpriteHelper.ChangeChildrenAlpha(itemDescription.transform, v);
                                                                     } ) ) );
        
        iTween.MoveTo( characterStatusList.gameObject,
            iTween.Hash( "x", 700, "time", time, "islocal", true,
                                        "oncomplete", (Action)(() =>
                                        {
                                            characterStatusList.gameObject.SetActive( false );
                                        } ) ) );

        iTween.ValueTo( characterStatusList.gameObject, iTween.Hash( "from", 1.0d, "to", 0.0d,
                                                                     "time", time * 0.6f,
                                                                     "onupdate", (Action<float>)( ( v ) =>
                                                                     {
                                                                         SpriteHelper.ChangeChildrenAlpha( characterStatusList.transform, v );
                                                                     } ) ) );


        // Same 0.55 s wait as the other slides before the list is emptied and input released.
        yield return new WaitForSeconds( time + 0.05f );

        characterStatusList.RemoveAllItems();

        is_transitting_panel = false;
    }

    /// <summary>
    /// VITAのアナログ操作とDパッド操作時の入力処理
    /// </summary>
    /// <param name="buttonFlag">入力された方向</param>
    private void OnVitaButton( VitaButtonInput.ButtonFlag buttonFlag )
    {
        // 各アニメーション中は以下の入力を無視する
        if ( IsInterrupting == true || used_effect_item ) 
        { 
            return; 
        }

        // Thanks to ||'s short-circuit, each Select call runs only when its direction matches; it
        // returns true when the cursor moved, which plays the cursor sound.
        if
        ( 
            ( buttonFlag == VitaButtonInput.ButtonFlag.kDown && focusedList.SelectDown()  == true ) ||
            ( buttonFlag == VitaButtonInput.ButtonFlag.kUp && focusedList.SelectUp()    == true ) ||
            ( buttonFlag == VitaButtonInput.ButtonFlag.kLeft && focusedList.SelectLeft()  == true ) ||
            ( buttonFlag == VitaButtonInput.ButtonFlag.kRight && focusedList.SelectRight() == true )
        )
        {
            PlayCursorSound();
        }
    }

    #endregion イベント


    #region メソッド

    /// <summary>
    /// アイテムの使用効果を発動し、アイテムを削除する
    /// </summary>
    /// <param name="item_id">アイテムのID</param>
    /// <param name="target">効果対象(0:主人公)</param>
    protected void UseItem( string item_id, int target )
    {
        // Nothing is removed when Item.UseEffect reports failure. On success the item is removed
        // by the id read again from the current selection, which is what both callers pass as
        // item_id.
        if ( Item.UseEffect( item_id, target ) == true )
        {
            itemList.RemoveItem( item_data.GetItemId(itemList.SelectedIndex) );

            // Once the last item is gone the description panel is blanked, since no selection
            // remains.
            if ( item_data.Count == 0 )
            {
                DisplayFoundItemInfo( -1 );
            }
        }
    }

    /// <summary>
    /// 選択中のアイテム情報を表示する
    /// </summary>
    protected virtual void DisplayFoundItemInfo( int sortId )
    {
        if ( !itemDescription ) 
        { 
            return; 
        }

        // アイテム情報をテーブルから取得する
        bool isIt = false;
        using ( Table table = itemTable = HauntedLua.Instance().GetTable( itemPath ) )
        {
            // Scans rows from 1 upward and stops at the first row whose sort_id equals sortId;
            // null rows are skipped.
            for ( int i = 1; i <= itemTable.GetLength(); i++ )
            {
                using (Table item = table.GetTable(i))
                {
                    if (item != null && item.GetInteger(keySortId) == sortId)
                    {
                        // 説明文
                        itemDescription.SetDisplayImage( item.GetString( keyIconId ) );

                        // アイテム名
                        itemDescription.SetDisplayName( item.GetString( keyName ) );

                        // 説明文
                        itemDescription.SetDisplayDescription( item.GetString( keyDesc ) );

                        // From the main menu an item is usable when it has a use_effect and
                        // use_event is false; elsewhere only use_event items are usable.
                        if (isFromMainMenu == true)
                        {
                            itemDescription.Available = (!item.IsNil(keyUseEffect) && item.GetBoolean(keyUseEvent) == false);
                            itemDescription.UpdateCircleButtonColor(Color.white);

                            // For this one id the circle button is greyed when flashlight_battery
                            // equals its maximum, though Available keeps the value set above.
                            if(item.GetString(keyId) == "item06") {
                                itemDescription.UpdateCircleButtonColor( 
                                (Common.Instance().game_data.flashlight_battery == Common.Instance().game_data.max_flashlight_battery ) ?
                                    new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white );
                            }
                        }
                        else
                        {
                            itemDescription.Available = item.GetBoolean( keyUseEvent );
                        }
                        

                        isIt = true;
                    }
                }

                if ( isIt ) { break; }
            }
        }

        // When no row matches, including sortId -1 if no row carries it, the panel is cleared and
        // the circle does nothing in focus 1.
        if ( !isIt )
        {
            itemDescription.SetDisplayImage( string.Empty );
            itemDescription.SetDisplayName( string.Empty );
            itemDescription.SetDisplayDescription( string.Empty );
            itemDescription.Available = false;
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected void Initialize()
    {
        // A fresh ItemData reloads sort ids and names from the current game_data.items; this must
        // happen before SetDataSource so the list reads filled arrays.
        item_data = new ItemData();
        item_data.LoadSortId();

        characterStatusList.SetDataSource( new CharacterData() );
        itemList .SetDataSource( item_data );
        focusedList = itemList;

        common = Common.Instance();
    }

    /// <summary>
    /// アイテムの一覧表示を終了し、表示前の画面に戻る
    /// </summary>
    protected void CloseItemList()
    {
        //アイテムリストから遷移した時だけ
        isFromMainMenu = false;

        // 表示処理はMenuTransitionのOnPageOutCompletedで呼ばれる
        if ( itemList ) itemList.HideSelection();
        // StartPageOut also cancels any page-in still running, and input stays blocked through
        // IsInterrupting until the level loads.
        if ( menuTransition ) menuTransition.StartPageOut();
    }

    #endregion  メソッド


    #region サウンド

    /// <summary>
    /// カーソル移動用のSE再生
    /// </summary>
    protected void PlayCursorSound()
    {
        AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kCursor );
    }

    /// <summary>
    /// キャンセル用のSE再生
    /// </summary>
    protected void PlayCancelSound()
    {
        AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kCancel );
    }
    
    /// <summary>
    /// 決定用のSE再生
    /// </summary>
    protected void PlayDecideSound()
    {
        AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kDecide );
    }

    #endregion サウンド


    #region 所持アイテム
    /// <summary>
    /// アイテムリストのデータ構造
    /// </summary>
    public class ItemData : UIScrollList.IStore
    {
        /// <summary>
        /// Parallel to game_data.items, so slot i holds that item's sort id and display name.
        /// Remove and Sort move entries in all these arrays together to keep the slots aligned.
        /// </summary>
        private int[] sort_id_store = null; // アイテムの並び順を保存する
        private string[] item_names = null; // アイテムの名前を保存する


        public object this[ int index ]
        {
            // Each row is a string that joins the item id and its name with a vertical bar; writes
            // are ignored.
            get { return string.Format("{0}|{1}", Common.Instance().game_data.items[ index ], item_names[ index ]); }
            set { /* 何もしない */ }
        }

        public object[] Elements
        {
            get { return Common.Instance().game_data.items; }
        }

        public int Count
        {
            // Count comes from game_data.item_count, not from the array length that LoadSortId
            // uses.
            get { return Common.Instance().game_data.item_count; }
        }

        public bool Add( object value )
        {
            return Common.Instance().game_data.AddItem( (string)value );
        }

        /// <summary>
        /// Example: names [a, b, c] with count 3 and b removed give idx 1; slot 1 takes c, count
        /// drops to 2, and slot 2 is cleared to an empty name and sort id 0. An id that is not
        /// found leaves the arrays alone but is still passed to RemoveItem.
        /// </summary>
        public bool Remove( object value )
        {
            // アイテムの名前を保存しているため並び替える
            int idx = Common.Instance().game_data.SearchItem( (string)value );
            int itemCount = Common.Instance().game_data.item_count;
            if ( idx >= 0 )
            {
                for ( int i = idx + 1; i < itemCount; i++ )
                {
                    item_names[ i - 1 ] = item_names[ i ];
                    sort_id_store[ i - 1 ] = sort_id_store[ i ];
                }

                itemCount--;
                item_names[ itemCount ] = string.Empty;
                sort_id_store[ itemCount ] = 0;
            }

            // データを削除する
            return Common.Instance().game_data.RemoveItem( (string)value );
        }

        public void Clear()
        {
            ;   // 何もしない
        }

        public int Search( object value )
        {
            return Common.Instance().game_data.SearchItem( (string)value );
        }
        #region 独自処理
        /// <summary>
        /// 指定位置のアイテムの並び順を取得する
        /// </summary>
        public int GetSortId( int index )
        {
            // An empty inventory returns -1 without touching the array, whatever index is passed.
            if ( Common.Instance().game_data.item_count == 0 )
            {
                return -1;
            }

            return sort_id_store[ index ];
        }


        public string GetItemId( int index )
        {
            return Common.Instance().game_data.items[ index ];
        }

        /// <summary>
        /// 持っているアイテム名と並び順を取得する
        /// </summary>
        public void LoadSortId()
        {
            // Both arrays are sized to the full items array, not item_count, and cleared first, so
            // unmatched slots keep an empty name and sort id 0.
            using ( Table table = HauntedLua.Instance().GetTable( "Database.Item" ) )
            {
                int tableLength = table.GetLength();
                string[] items = Common.Instance().game_data.items;
                int itemLength = items.Length;

                sort_id_store = new int[ itemLength ];
                item_names = new string[ itemLength ];
                for ( int i = itemLength - 1; i >= 0; i-- )
                {
                    item_names[ i ] = string.Empty;
                    sort_id_store[ i ] = 0;
                }


                for ( int i = itemLength - 1; i >= 0; i-- )
                {
                    // Every row is checked for every slot with no early exit, so if two rows share
                    // an id the later row wins; null rows are skipped.
                    for ( int j = 1; j <= tableLength; j++ )
                    {
                        using ( Table roopTable = table.GetTable(j) )
                        {
                            if ( roopTable == null )
                            {
                                continue;
                            }

                            if ( roopTable.GetString( "id" ) != items [ i ] ) 
                            {
                                continue;
                            }

                            sort_id_store[ i ] = roopTable.GetInteger( "sort_id" );
                            item_names[ i ] = roopTable.GetString( "name" );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// アイテムリストを並び順でソートする
        /// </summary>
        public void Sort( UIScrollList.SortOrder sort_order )
        {
            GameData game_data = Common.Instance().game_data;
            switch( sort_order )
            {
                case UIScrollList.SortOrder.Ascending:
                        // Exchange sort over the first item_count slots, swapping all three arrays
                        // together. Ascending example with sort ids [3, 1, 2]: i = 0 swaps 3 and
                        // 1, giving [1, 3, 2]; i = 1 swaps 3 and 2, giving [1, 2, 3]. Equal sort
                        // ids are never swapped.
                        for ( int i = 0; i < game_data.item_count - 1; i++ )
                        {
                            for ( int j = i + 1; j < game_data.item_count; j++ )
                            {
                                if ( sort_id_store[ i ] > sort_id_store[ j ] )
                                {
                                    Swap<int>( ref sort_id_store[ i ], ref sort_id_store[ j ] );
                                    Swap<string>( ref game_data.items[ i ], ref game_data.items[ j ] );
                                    Swap<string>( ref item_names[ i ], ref item_names[ j ] );
                                }
                            }
                        }
                    break;
                case UIScrollList.SortOrder.Descending:
                        // Descending uses the same passes with the comparison reversed.
                        for ( int i = 0; i < game_data.item_count - 1; i++ )
                        {
                            for ( int j = i + 1; j < game_data.item_count; j++ )
                            {
                                if ( sort_id_store[ i ] < sort_id_store[ j ] )
                                {
                                    Swap<int>( ref sort_id_store[ i ], ref sort_id_store[ j ] );
                                    Swap<string>( ref game_data.items[ i ], ref game_data.items[ j ] );
                                    Swap<string>( ref item_names[ i ], ref item_names[ j ] );
                                }
                            }
                        }   
                    break;
            }
        }

        /// <summary>
        /// ジェネリック対応Swap
        /// </summary>
        public void Swap<T>( ref T value1, ref T value2 )
        {
            T temp = value1;
            value1 = value2;
            value2 = temp;
        }
        #endregion
    }

    #endregion  所持アイテム
}
