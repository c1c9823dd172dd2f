/*
 * Holds the MyListItem objects of a scrolling list, places them in a column or row starting at
 * grid_pos, and tells each item whether it has focus. Layout runs only when reposition_ or
 * reposition_now_ is set. Update checks reposition_now_ every frame, in the editor too because of
 * ExecuteInEditMode, and both flags are cleared after a pass. ItemsLenght and ItemFactor supply
 * the spacing figures that MyList uses to scroll its root.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Scene.OptionMenu
{
    [ExecuteInEditMode]
    public class MyGridItem : MonoBehaviour
    {
        #region Variable
        public bool reposition_now_;
        public bool reposition_;
        public Vector2 space_ = Vector2.zero;
        public Vector3 init_pos;
        public MyList.ListViewType list_type_;
        public List<MyListItem> name_list_item = new List<MyListItem>();
        public Transform grid_pos;
        #endregion
        void Start()
        {
        }

        void Update()
        {
            if (reposition_now_)
            {
                reposition_ = true;
                RePosition();
            }
        }

        public void RePosition()
        {
            if (reposition_now_)
            {
                reposition_ = true;
            }
            if (reposition_)
            {
                foreach (var item in name_list_item)
                {
                    if (item != null)
                    {
                        if (list_type_ == MyList.ListViewType.Horizontal)
                        {
                            item.transform.position = CalculatePos(name_list_item.IndexOf(item));
                        }
                        else if (list_type_ == MyList.ListViewType.Vericle)
                        {
                            item.transform.position = CalculatePos(name_list_item.IndexOf(item));
                        }
                    }
                }
                reposition_now_ = false;
                reposition_ = false;
            }

        }
        public float ItemsLenght
        {
            get
            {
                int index_ = name_list_item.Count - 1;
                // Gives the distance from the first item's slot to the last one's, using the last
                // item's height. For example, 6 items of height 100 with space_.y 10 give 5 times
                // 110, which is 550. The list needs at least one item.
                float length = index_ * (name_list_item[index_].GetComponent<MyListItem>().height_ + space_.y);
                return length;
            }
        }
        public float ItemFactor
        {
            get
            {
                int index_ = 0;
                // One row step, taken from the first item as height_ plus space_.y. The list must
                // not be empty.
                float length = (name_list_item[index_].GetComponent<MyListItem>().height_ + space_.y);
                return length;
            }
        }
        private Vector3 CalculatePos(int item_index_)
        {
            Vector3 pos = Vector3.zero;
            // Item n sits n steps from grid_pos, each step being its own height_ or width_ plus
            // space_. A vertical list steps down in y and keeps grid_pos's x, while a horizontal
            // one steps right in x and keeps grid_pos's y.
            float y = grid_pos.position.y - item_index_ * (name_list_item[item_index_].GetComponent<MyListItem>().height_ + space_.y);
            float x = grid_pos.position.x + item_index_ * (name_list_item[item_index_].GetComponent<MyListItem>().width_ + space_.x);

            if (list_type_ == MyList.ListViewType.Vericle)
            {
                pos = new Vector3(grid_pos.transform.position.x, y, name_list_item[item_index_].transform.position.z);
            }
            else if (list_type_ == MyList.ListViewType.Horizontal)
            {
                pos = new Vector3(x, grid_pos.position.y, name_list_item[item_index_].transform.position.z);
            }
            return pos;
        }

        public void ForcusOnItem(MyListItem item_)
        {
            // Focus goes on for item_ and off for every other non-null item.
            foreach (var item in name_list_item)
            {
                if (item != null)
                {
                    if (item != item_)
                    {
                        item.ForcusItem(false);
                    }
                    else
                    {
                        item.ForcusItem(true);
                    }
                }
            }
        }
    }
}
