using UnityEngine;

namespace Scene.OptionMenu
{
    public class MyListItem : MonoBehaviour
    {
        public float width_;
        public float height_;
        public tk2dTextMesh item_text_;
        public string cursor_focus_sprite_name_ = "common_select";
        public string cursor_unfocus_sprite_name_ = "common_window_03";
        public tk2dStaticSpriteBatcher forcus_sprite_batch_;

        public NameTagListMenu.NameTagListClass.Student student_;

        [SerializeField]
        private bool forcus_;

        [SerializeField]
        private bool displaying;

        #region Variable Access
        public string ItemText
        {
            get { return item_text_.text; }
            set
            {
                item_text_.text = value;
                item_text_.Commit();
            }
        }
        private bool IsForcusing
        {
            get { return forcus_; }
            set
            {
                forcus_ = value;
            }
        }
        public void ForcusItem(bool is_forcusing_)
        {
            if (forcus_sprite_batch_ != null)
            {
                IsForcusing = is_forcusing_;
                if (is_forcusing_)
                {
                    forcus_sprite_batch_.GetComponent<MeshRenderer>().enabled = true;
                }
                else
                {
                    forcus_sprite_batch_.GetComponent<MeshRenderer>().enabled = false;
                }
            }
        }
        public void HideFocus()
        {
            forcus_sprite_batch_.GetComponent<MeshRenderer>().enabled = false;
        }
        public bool Displaying
        {
            get { return displaying; }
            set { displaying = value; }
        }
        public NameTagListMenu.NameTagListClass.Student Student
        {
            get { return student_; }
            set { student_ = value; }
        }
        #endregion
    }
}
