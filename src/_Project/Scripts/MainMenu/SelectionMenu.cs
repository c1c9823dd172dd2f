/*
 * Keeps one vertical menu cursor. SelectUp and SelectDown move an index that wraps or clamps at
 * the ends, depending on loop. The SelectedIndex setter then pushes the result to every MenuParam,
 * which swaps its tk2d sprite between the on and off names.
 */
using UnityEngine;

namespace Scene.MainMenu
{
    [System.Serializable]
    public class MenuParam : IMenuParam
    {
        [SerializeField] private tk2dSprite icon;
        [SerializeField] private string icon_on;
        [SerializeField] private string icon_off;

        /// <summary>
        /// Looks up the sprite id by name on every set; there is no getter.
        /// </summary>
        public bool Selected { set { icon.spriteId = icon.GetSpriteIdByName( value ? icon_on : icon_off ); } }
    }

    /// <summary> メインメニューの縦の選択処理 </summary>
    public class SelectionMenu : MonoBehaviour
    {
        [SerializeField] private MenuParam[] menu_params = null;    // メニューの実体
        [SerializeField] private bool loop = false;                 // ループモードか
        private int index = 0;  // 選択中の場所



        #region 公開プロパティ
        /// <summary> 選択中の場所の取得と設定 </summary>
        public int SelectedIndex
        {
            get { return this.index; }
            set
            {
                this.index = value;
                // Every entry is rewritten, so one entry is on when the index is in range and none
                // is on otherwise.
                for ( int i = this.menu_params.Length - 1; i >= 0; --i )
                {
                    this.menu_params[ i ].Selected = this.index == i ? true : false;
                }
            }
        }        
        #endregion

        #region Unity
        void Start()
        {
        }
        #endregion Unity

        #region 公開メソッド
        /// <summary> フォーカスが下のメニューに変わる</summary>
        public void SelectDown()
        {
            index++;
            if ( index >= this.menu_params.Length )
            {
                // Example with 3 entries at index 2: index becomes 3, then 0 when looping or 2
                // otherwise. With no entries it becomes 0 or -1 and nothing lights.
                index = loop ? 0 : menu_params.Length - 1;  //  末尾になったら先頭に移動
            }

            this.SelectedIndex = index;
        }

        /// <summary> フォーカスが上のメニューに変わる </summary>
        public void SelectUp()
        {
            index--;
            if ( index < 0 )
            {
                // 先頭になったら末尾に移動
                index = loop ? menu_params.Length - 1 : 0;
            }

            this.SelectedIndex = index;
        }
        #endregion
    }
}
