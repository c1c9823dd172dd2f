/*
 * Moves a highlight cursor up and down a list of sprite menu items on the options and volume
 * screens, and shows the focused item's message in a text label. Arrow presses and repeats arrive
 * as static events from VitaDeviceInputController. They are ignored while the ScreenMenuSlider is
 * moving pages or a level is loading, and otherwise step the focus index with wraparound. The
 * slider's slide-out event hides the highlight and the label. Its slide-in-completed event
 * restores focus to item 0, or to an index kept in static fields per screen.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
namespace Scene.OptionMenu
{
    /// <summary>
    /// メニュー選択カーソルクラス.
    /// </summary>
    public class MoveSelectionMenuItem : MonoBehaviour
    {
            
        /// <summary>
        /// Pairs a menu sprite with the message shown while it is focused; focus is shown only by
        /// renaming the current sprite between its "_on" and "_off" variants.
        /// </summary>
        [Serializable]//[Serializable] : インスペクターに変数を表示するために使う。
        public class MenuInput {
            public tk2dSprite menu_item_ = null;//メニューアイテム
            public string message_ = string.Empty;//メッセージ内容
            /// <summary>
            /// Only the IsFocus setter writes this; HideFocus swaps the sprite but leaves this flag
            /// as it was.
            /// </summary>
            private bool is_focus = false;// 選択中状態かどうか
            public bool IsFocus {// フォーカス状態を設定
                get {
                    return this.is_focus;
                }
                set {               
                    this.is_focus = value;
                    // Every "_off" in the current sprite name becomes "_on" when focusing, and the
                    // reverse when unfocusing, e.g. "opt_sound_off" becomes "opt_sound_on"; a name
                    // with neither part comes back unchanged, so the same sprite is set again.
                    string sprName = this.is_focus ?  this.menu_item_.GetCurrentSpriteDef().name.Replace("_off","_on") : this.menu_item_.GetCurrentSpriteDef().name.Replace("_on","_off");
                    this.menu_item_.SetSprite(sprName);
                }// set
            }
            /// <summary>
            /// スプライトの状態を初期化
            /// </summary>
            public void HideFocus() {
                string sprName = this.menu_item_.GetCurrentSpriteDef().name.Replace("_on","_off");
                this.menu_item_.SetSprite(sprName);
            }
        }
        /// <summary>
        /// List order is cursor order: Down moves to the next index and Up to the previous one.
        /// </summary>
        public List<MenuInput> menu_item_ = new List<MenuInput>();//MenuInputクラスのリスト
        
        /// <summary>
        /// Static, so the remembered positions for the options and volume screens outlive this
        /// component and are shared by every instance; they are read and written only through
        /// SelectedIndex.
        /// </summary>
        private static int selected_index = 0;
        private static int volume_selected_index = 0;
        /// <summary>
        /// -1 for Up, +1 for Down; set by VitaArrowUpDownButton just before CursorSelection reads
        /// it.
        /// </summary>
        private int move_direction_ = 0;
        /// <summary>
        /// Set by the first instance to run Awake and read by the static SelectedIndex, which needs
        /// it to find the current screen.
        /// </summary>
        private static MoveSelectionMenuItem instance_ = null;
        public tk2dTextMesh message_label_ = null;
        private int focus_index = 0;

        private void Awake()
        {
            // A later instance leaves the existing reference in place.
            if (instance_ == null)
            {
                instance_ = this;
            }
        }
        /// <summary>
        /// このクラスのメモリの参照を取る
        ///
        /// </summary>
        void Start () 
        {
            audio_system_ = AudioSystem.Instance(); 
        }
        /// <summary>
        /// 選択したアイテムをフォーカスする
        /// </summary>
        private void FocusOnMenuItem (int index_)
        {
            // With an empty list nothing happens; otherwise index_ must be in range, because the
            // message lookup below indexes the list directly.
            if (menu_item_.Count > 0) 
            {

                focus_index =index_;
                // Only the target item is switched on here; other items keep their sprites, and
                // the slide-out handler turns off the last highlighted one before a page is left.
                FocusItemByIndex(focus_index,true);
                message_label_.text = menu_item_[focus_index].message_;
            }
        }
        
        /// <summary>
        /// Raises the enable event.
        /// コンポンネントを有効に
        /// </summary>
        void OnEnable () 
        {
            // Press and auto-repeat of both Up and Down all go to one handler, which works out the
            // direction by asking VitaButtonInput whether Up is held.
            VitaDeviceInputController.OnkUpButtonEDown += VitaArrowUpDownButton;
            VitaDeviceInputController.OnkUpButtonERepeat += VitaArrowUpDownButton;
            VitaDeviceInputController.OnkDownButtonEDown += VitaArrowUpDownButton;
            VitaDeviceInputController.OnkDownButtonERepeat += VitaArrowUpDownButton;

            
            // screen_menu_slider_ must be assigned in the inspector before the component is
            // enabled, since it is dereferenced here without a check.
            screen_menu_slider_.OnScreenPageSlidingInCompleted += HandleOnScreenPageSlidingInCompleted;
            screen_menu_slider_.OnScreenPageSlidingOut += HandleOnScreenPageSlidingOut;
        }
        [SerializeField]//[SerializeField] : インスペクターで調整する目的で公開する場合に使用する。
        private bool remember_selected_ = false;// remember_selected_が偽だったらインデックス番号０から
        [SerializeField]
        private ScreenMenuSlider screen_menu_slider_ = null;//ScreenMenuSliderクラス宣言
        /// <summary>
        /// Raises the screen page sliding out event.
        /// スクリーンページがスライドアウトイベントを発生したら
        /// focus_indexと一致しているので、HideFocus（）を呼び出し
        /// </summary>
        private void HandleOnScreenPageSlidingOut ()
        {
            // focus_index still holds the last position, so only that item needs its sprite turned
            // off; the label is hidden rather than cleared.
            menu_item_[focus_index].HideFocus();
            message_label_.renderer.enabled = false;
        }
         /// <summary>
        /// Raises the screen page sliding in completed event.
        /// スクリーンが終了したらイベントが起こる
        /// </summary>
        private void HandleOnScreenPageSlidingInCompleted ()
        {
            if(!remember_selected_)
            {
                FocusOnMenuItem (0);
            }
            else 
            {
                FocusOnMenuItem (SelectedIndex);
            }
        }

         /// <summary>
         /// Raises the disable event.
         /// コンポンネントが無効だったら
         /// </summary>
        void OnDisable () 
        {
            // The input events are static, so without these removals the controller would keep
            // calling this component after it is disabled or destroyed.
            VitaDeviceInputController.OnkUpButtonEDown -= VitaArrowUpDownButton;
            VitaDeviceInputController.OnkUpButtonERepeat -= VitaArrowUpDownButton;
            VitaDeviceInputController.OnkDownButtonEDown -= VitaArrowUpDownButton;
            VitaDeviceInputController.OnkDownButtonERepeat -= VitaArrowUpDownButton;

            screen_menu_slider_.OnScreenPageSlidingInCompleted -= HandleOnScreenPageSlidingInCompleted;
            screen_menu_slider_.OnScreenPageSlidingOut -= HandleOnScreenPageSlidingOut;
        }

         /// <summary>
         /// Vitaの↑↓両方ボタンを押したら
        ///  IsTransiting : true-ページインアウト中
         /// </summary>
        void VitaArrowUpDownButton () 
        {
            // CurrenScreenEn is set through CurrentScreenEn or the inspector.
            if ( (CurrenScreenEn == Option.OptionsMenu ) || (CurrenScreenEn == Option.VolumeSettingMenu))  
            {
                // Input is dropped while pages are sliding or a level is loading.
                if(screen_menu_slider_!=null && 
                    !screen_menu_slider_.IsTransiting&& 
                    !Common.Instance().is_level_loading)
               {

                // Down is chosen whenever Up is neither pressed nor repeating this frame. Because
                // the Up and Down events share this handler, a frame where both fire runs it
                // twice, and both runs move up.
                move_direction_ =(VitaButtonInput.Instance().IsButtonDown(VitaButtonInput.ButtonFlag.kUp) | VitaButtonInput.Instance().IsButtonRepeat(VitaButtonInput.ButtonFlag.kUp)) ? -1 : 1;
                CursorSelection();
              

                }
            }
        }
        void CursorSelection()
        {
            // Steps one place with wraparound: with 4 items, Down from 3 fails 3+1 < 4 and goes to
            // 0, and Up from 0 fails 0-1 >= 0 and goes to 3.
            focus_index = (move_direction_ == 1)? ((focus_index+1 < menu_item_.Count && focus_index < menu_item_.Count-1) ? focus_index+= move_direction_ : 0 ) : ((focus_index-1 >= 0) ? focus_index+= move_direction_ : menu_item_.Count-1);
            this.audio_system_.PlaySystem(AudioSystem.SystemClip.kCursor);
            // Turns the new item on and every other item off, which clears the old highlight.
            this.UpdateFocuseItem(focus_index,true);
            message_label_.text = menu_item_[focus_index].message_;
            // SelectedIndex writes the static slot of the current screen; with remember_selected_
            // off it is reset to 0 so nothing carries over.
            SelectedIndex = (remember_selected_)? focus_index : 0;
        }
        public void FocusItemByIndex(int item_index_ , bool focus_ )
        {

             
            if(item_index_>=0 && 
                item_index_ < menu_item_.Count)
            {
                menu_item_[item_index_].IsFocus = focus_;
            }

        }

        public void UpdateFocuseItem(int item_index_ , bool focus_ )
        {
            for(int i =0;i< menu_item_.Count;i++)
            {
                // MenuInput is a class, so == compares references: every slot holding the same
                // MenuInput object as item_index_ gets focus_, and item_index_ itself must be a
                // valid index.
                if(menu_item_[i]== menu_item_[item_index_])
                {
                    this.FocusItemByIndex(i,focus_);
                }
                else 
                {
                    menu_item_[i].IsFocus = false;
                }
            }
        }

        /// <summary>
        /// Write-only; the value decides whether arrow input is handled and which static slot
        /// SelectedIndex uses.
        /// </summary>
        public Option CurrentScreenEn 
        {
            set
            {
                CurrenScreenEn = value;
            }
        }

        [SerializeField]
        private Option CurrenScreenEn ;
        public int FocusIndex
        {
            get
            {
                return focus_index;
            }
        }

        private AudioSystem audio_system_ = null;

        /// <summary>
        /// Static but routed through instance_, so it works only after an instance has run Awake;
        /// screens other than the options and volume menus read 0, and their writes are dropped.
        /// </summary>
        public static int SelectedIndex 
        {
            get
            {
                int index =0;
                if(instance_.CurrenScreenEn == Option.OptionsMenu)
                {
                    index = selected_index;
                }
                else if(instance_.CurrenScreenEn == Option.VolumeSettingMenu)
                {
                    index = volume_selected_index;
                }
                return index;
            }
            set
            {
                if(instance_.CurrenScreenEn == Option.OptionsMenu)
                {
                    selected_index = value;
                }
                else if(instance_.CurrenScreenEn == Option.VolumeSettingMenu)
                {
                    volume_selected_index = value;
                }
            }
        }
    }
}
