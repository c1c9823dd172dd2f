/*
 * Drives a vertically scrolling list that shows at most max_line_view_ of the grid's items at
 * once. MoveNext and MovePreviouse move the focus index. When focus reaches an inactive item, they
 * hide the item at the far end of the window, show the new one, shift root_ by one row step
 * clamped to MaxYRootMove, and advance the scroll position. Past either end, focus wraps to the
 * other end of the list. Calc sizes the scroll bar thumb from total_max_ and page_max_, and SetTop
 * places it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Scene.OptionMenu
{
    public class MyList : MonoBehaviour
    {
        public enum ListViewType
        {
            Vericle,
            Horizontal
        }
        #region Variable

        public Transform start_scroll_pos;
        public Transform end_scroll_pos;
        public Transform scroll_bar;
        public float scroll_size_y_;
        public float default_scroll_y_pos_;
        public float inc_scroll_value;

        public MyGridItem grid_;
        public Transform root_;
        public Transform srollbar;
        public GameObject item_prefab_;
         
        private int extend_items_;
        private int current_forcus_index_;

        public int max_line_view_ = 5; //number of list view to display
        /// <summary>
        /// Full bar length in the units that Calc and SetTop work in. page_max_ is the number of
        /// rows per page, and min_size_y_ is the smallest thumb size allowed.
        /// </summary>
        private float height_ = 141.3f;
        private float min_size_y_ = 16;
        private float total_max_;
        private float page_max_ = 5.0f;
        private float top_pos_;
        private float adjust_pos_;
        private float move_pos_;
        private int scroll_pos_;
        /// <summary>
        /// Step and direction for AutoMove, flipped at either end.
        /// </summary>
        private float current_dir_ = 1.0f;
        private int temp;
        public List<MyListItem> DisplayingItems_ = new List<MyListItem>();
        private float root_y_;
        #endregion
        #region Method
        public void LoadDisplayingItemAndUpdateScrollBar()
        {
            move_pos_ = 0;
            scroll_pos_ = 0;
            ResetCurrentIndex();
            ResetRoot();
            DisplayingItems_ = new List<MyListItem>();
            // Rebuilds DisplayingItems_ from the items whose Displaying flag is already set, so
            // earlier reset or move calls decide its contents.
            List<MyListItem> display_items_temp = grid_.name_list_item.Where(a => a.Displaying == true).ToList();
            DisplayingItems_.AddRange(display_items_temp.ToArray());
            // Only lists longer than one view get a sized thumb; shorter ones show the bar at full
            // scale.
            if (NameList.Count > max_line_view_)
            {
                SetTotalMax(NameList.Count);
                SetTop(0);
            }
            else
            {
                scroll_bar.LocalScaleY(1.0f);
            }
        }
        public void MoveToLastItem()
        {
            DisplayingItems_.Clear();
            for (int i = NameList.Count - 1 ; i >= 0; i--)
            {
                // Keeps the last max_line_view_ items visible. With 8 items and a view of 5,
                // indices 3 to 7 stay active, 7 gets focus, and DisplayingItems_ is filled from
                // the end backwards.
                if (i > ((NameList.Count-1) - max_line_view_))
                {
                    if (i == NameList.Count - 1)
                    {
                        current_forcus_index_ = i;
                        NameList[i].Displaying = true;
                        NameList[i].gameObject.SetActive(true);
                        ForcusOnItem(current_forcus_index_);
                    }
                    else
                    {
                        NameList[i].ForcusItem(false);
                        NameList[i].Displaying = true;
                        NameList[i].gameObject.SetActive(true);
                    }
                    DisplayingItems_.Add(NameList[i]);
                }
                else
                {
                    NameList[i].ForcusItem(false);
                    NameList[i].Displaying = false;
                    NameList[i].gameObject.SetActive(false);
                }

            }
        }
        public void ResetDefaultList()
        {
            ResetRoot();
            ResetCurrentIndex();
            DisplayingItems_.Clear();
            // The first max_line_view_ items are shown and item 0 is focused, and the rest are
            // deactivated.
            for (int i = 0; i < NameList.Count; i++)
            {
                if (i < max_line_view_)
                {
                    if (i == 0)
                    {
                        NameList[0].ForcusItem(true);
                        NameList[0].Displaying = true;
                    }
                    else
                    {
                        NameList[i].Displaying = true;
                        NameList[i].ForcusItem(false);
                    }
                    NameList[i].gameObject.SetActive(true);
                    DisplayingItems_.Add(NameList[i]);
                }
                else
                {
                    NameList[i].ForcusItem(false);
                    NameList[i].Displaying = false;
                    NameList[i].gameObject.SetActive(false);
                }

            }
        }
        public void ResetRoot()
        {
            root_y_ = 0;
            // Both the list root and the scroll bar go back to their starting y, keeping x and z.
            root_.transform.localPosition = new Vector3(root_.transform.localPosition.x, root_y_, root_.transform.localPosition.z);
            scroll_bar.localPosition = new Vector3(scroll_bar.localPosition.x, default_scroll_y_pos_, scroll_bar.localPosition.z);
        }
        public void MoveNext()
        {
            if(current_forcus_index_ < NameList.Count - 1)
            {
                current_forcus_index_++;
                ForcusOnItem(current_forcus_index_);
                // Scrolling happens only when the new focus is past the first page and its object
                // is inactive, that is, just below the visible window. The item max_line_view_
                // rows above is hidden so that the window keeps its length.
                if (current_forcus_index_ > max_line_view_-1 && !NameList[current_forcus_index_].gameObject.activeInHierarchy)
                {
                    HideListItem(current_forcus_index_ - max_line_view_);
                    DisplayeItem(current_forcus_index_);
                    root_y_ = root_y_ + grid_.ItemFactor;
                    // root_ moves up one ItemFactor per scrolled row, bringing the new row into
                    // view, and the clamp keeps root_y_ between 0 and MaxYRootMove.
                    root_y_ = Mathf.Clamp(root_y_, 0.0f, MaxYRootMove);
                    root_.transform.localPosition = new Vector3(root_.transform.localPosition.x, root_y_, root_.transform.localPosition.z);
                    scroll_pos_++;
                    SetTop(scroll_pos_);
                }
            }
            else if (NameList.Count > 0)
            {
                // Past the last item, focus wraps to the top: the default window is restored, the
                // grid relaid, and the thumb returned to its first position.
                ResetDefaultList();
                grid_.RePosition();
                ForcusOnItem(current_forcus_index_);

                if (NameList.Count > max_line_view_)
                {
                    scroll_pos_ = 0;
                    SetTop(0);
                }
            }
        }
        public void MovePreviouse()
        {

            if(current_forcus_index_ > 0)
            {
                current_forcus_index_--;
                ForcusOnItem(current_forcus_index_);
                // Scrolls back only when the new focus is before the last page and inactive,
                // hiding the item max_line_view_ rows below it.
                if (current_forcus_index_ < NameList.Count - max_line_view_ && !NameList[current_forcus_index_].gameObject.activeInHierarchy)
                {
                    HideListItem(current_forcus_index_ + max_line_view_);
                    DisplayeItem(current_forcus_index_);
                    root_y_ = root_y_ - grid_.ItemFactor;
                    root_y_ = Mathf.Clamp(root_y_, 0.0f, MaxYRootMove);
                    root_.transform.localPosition = new Vector3(root_.transform.localPosition.x, root_y_, root_.transform.localPosition.z);
                    scroll_pos_--;
                    SetTop(scroll_pos_);
                }
                
            }
            else if (NameList.Count > 0)
            {
                // Before the first item, focus wraps to the end: the last window is shown, the
                // root moved to its furthest y, and the thumb set to the last page, which is total
                // minus page_max_.
                MoveToLastItem();
                root_y_ = MaxYRootMove;
                root_y_ = Mathf.Clamp(root_y_, 0.0f, MaxYRootMove);
                root_.transform.localPosition = new Vector3(root_.transform.localPosition.x, root_y_, root_.transform.localPosition.z);

                if (NameList.Count > max_line_view_)
                {
                    scroll_pos_ = GetTotalMax() - (int)page_max_;
                    SetTop(scroll_pos_);
                }
            }
        }
        private void HideListItem(int index_)
        {
            MyListItem item = NameList[index_].GetComponent<MyListItem>();
            if (item != null)
            {
                item.Displaying = false;
                DisplayingItems_.Remove(item);
            }
            NameList[index_].gameObject.SetActive(false);
        }
        private void DisplayeItem(int index_)
        {
            NameList[index_].gameObject.SetActive(true);
            MyListItem item = NameList[index_].GetComponent<MyListItem>();
            if (item)
            {
                item.Displaying = true;
                DisplayingItems_.Add(item);
            }
        }

        public void DeleteAllListItem()
        {
            // Destroy takes effect only after the current frame's update, but the name list is
            // replaced at once.
            foreach (Transform item in grid_.transform)
            {
                Destroy(item.gameObject);
            }
            grid_.name_list_item = new List<MyListItem>();
        }

        public GameObject CreateListItem(string item_text_)
        {
            GameObject _go = null;
            if (item_prefab_ != null)
            {
                // The new item is relaid immediately, and reposition_now_ is set so the grid lays
                // out again on its next Update.
                _go = (GameObject)Instantiate(item_prefab_, grid_.transform.position, Quaternion.identity);
                _go.transform.parent = grid_.transform;
                _go.transform.localPosition = Vector3.zero;
                MyListItem item = _go.GetComponent<MyListItem>();
                if (item != null)
                {
                    item.item_text_.text = item_text_;
                    grid_.name_list_item.Add(item);
                }
                grid_.RePosition();
                grid_.reposition_now_ = true;
            }
            return _go;
        }

        private void Calc()
        {
            if (total_max_ > page_max_)
            {
                // Thumb size is proportional to page over total, rounded, and never below
                // min_size_y_. With height_ 141.3, page_max_ 5 and total_max_ 10, rate is 70.65,
                // rounded to 71. That gives a scale of 71/141.3, an adjust_pos_ of 35.15 at the
                // top, and a move_pos_ of 14.06 for each of the remaining five rows.
                float rate = height_ * page_max_ / total_max_;
                rate = (int)(rate + 0.5f);
                if (rate < min_size_y_)
                {
                    rate = min_size_y_;
                }
                scroll_bar.LocalScaleY(rate / height_);
                adjust_pos_ = (height_ - rate) / 2.0f;
                move_pos_ = (height_ - rate) / (total_max_ - page_max_);
            }
            else
            {
                scroll_bar.LocalPositionY(0);
                scroll_bar.LocalScaleY(1.0f);
                move_pos_ = 0;
                scroll_pos_ = 0;
                top_pos_ = 0;
            }
        }
        private void AutoMove()
        {
            // Bounces top_pos_ between 0 and the last page, one unit per call, reversing at each
            // end.
            top_pos_ += current_dir_;
            if (top_pos_ < 0)
            {
                current_dir_ = +1.0f;
            }
            else if (top_pos_ >= (total_max_ - page_max_))
            {
                current_dir_ = -1.0f;
            }

            SetTop(top_pos_);
        }

        public int GetPageMax()
        {
            return (int)page_max_;
        }

        /////   <summary>
        /// 上位置を変える
        ///   </summary>
        ///   <param name="top"> 位置 </param>
        public void SetTop(float top)
        {
            float min_ = 0;
            float max_ = total_max_ - page_max_;

            // top is clamped to the range 0 to total_max_ minus page_max_. It is then converted to
            // a thumb offset that starts at adjust_pos_ and falls by move_pos_ per row; with the
            // figures from Calc, top 2 gives 35.15 minus 28.12, which is 7.03.
            top_pos_ = Mathf.Clamp(top, min_, max_);
            float add_pos = move_pos_ * (top_pos_);
            add_pos = adjust_pos_ - add_pos;

            //端数切捨て
            add_pos = (int)(add_pos + 0.5f);
            // Adding 0.5 before the int cast rounds non-negative offsets to the nearest unit, so
            // 7.03 becomes 7.
            scroll_bar.LocalPositionY(add_pos);
        }
        ///   <summary>
        /// 最大数を変える
        ///   </summary>
        ///   <param name="max"> 最大数 </param>
        public void SetTotalMax(int max)
        {
            // A total below one page is raised to page_max_, which makes Calc take its one-page
            // branch.
            total_max_ = max;
            if (total_max_ < page_max_)
            {
                total_max_ = page_max_;
            }
            Calc();
        }

        public int GetTotalMax()
        {
            return (int)total_max_;
        }

        #endregion
        #region Variable access
        public float ScrollBarStep
        {
            get
            {
                // Divides the distance between the two markers' world y values by ExtendItems;
                // only the end y is taken as an absolute value.
                float scroll_step = ((Mathf.Abs(end_scroll_pos.position.y) - start_scroll_pos.position.y) / (ExtendItems));
                return scroll_step;
            }
        }
        public int CurrentForcusListIndex
        {
            get { return current_forcus_index_; }
        }
        public void ResetCurrentIndex()
        {
            current_forcus_index_ = 0;
        }
        public void ForcusOnItem(int index_)
        {
            grid_.ForcusOnItem(grid_.name_list_item[index_]);
        }
        public float ItemExtend
        {
            get
            {
                return grid_.ItemsLenght;
            }
        }
        public float MaxYRootMove
        {
            get
            {
                // Gives how far root_ can travel up: the span of all items minus the rows of one
                // view. With 8 items and row step f, ItemsLenght is 7f and the result is 7f minus
                // 4f, which is three rows of scrolling.
                return ItemExtend - ( (max_line_view_ - 1) * grid_.ItemFactor);
            }
        }
        public int ExtendItems
        {
            get
            {
                // Counts the items beyond the first view; for example, 8 items with a view of 5
                // give 3. When all items fit, the item count itself is returned instead.
                if (grid_.name_list_item.Count > max_line_view_)
                {
                    extend_items_ = grid_.name_list_item.Count - (max_line_view_);
                    return extend_items_;
                }
                else
                {
                    return grid_.name_list_item.Count;
                }
            }
        }
        public float ScrollBarLength
        {
            get
            {
                float length = Vector3.Distance(start_scroll_pos.localPosition, end_scroll_pos.localPosition);
                return length;
            }
        }
        public float CurScrollBartLength
        {
            get
            {
                // Splits the bar length into one part per extra item plus one, so with 3 extra
                // items each part is a quarter of the bar.
                return ScrollBarLength / (ExtendItems + 1);
            }
        }
        public float CurScrollBarScale
        {
            get
            {
                return CurScrollBartLength / ScrollBarLength;
            }
        }
        public float ListItemFactor
        {
            get
            {
                return grid_.ItemFactor;
            }
        }
        public float ListItemsLenght
        {
            get
            {
                return grid_.ItemsLenght;
            }
        }
        public List<MyListItem> NameList
        {
            get
            {
                return grid_.name_list_item;
            }
        }
        #endregion
    }
}
