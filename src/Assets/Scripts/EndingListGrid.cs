/*
 * Lays out EndingItem objects in a column or a row starting at grid_pos, stepping by each item's
 * own height_ or width_ plus space_. Layout runs only when reposition_ or sort_ is set, and both
 * flags are cleared after a pass. Because of ExecuteInEditMode, ticking sort_ in the inspector
 * relays the list in the editor as well as in play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[ExecuteInEditMode]
public class EndingListGrid : MonoBehaviour
{
    #region Variable
    public bool sort_;
    public bool reposition_;
    public Vector3 space_;
    public EndingList.EndingListViewType list_type_;
    public List<EndingItem> ListItems = new List<EndingItem>();
    public Transform grid_pos;
    #endregion

    #region Mono
    void Start()
    {
    }

    /// <summary>
    /// A sort request is handled here once per frame, and RePosition clears sort_ so it does not
    /// repeat.
    /// </summary>
    void Update()
    {
        if (sort_)
        {
            Debug.Log("Sort");
            reposition_ = true;
            RePosition();
        }
    }
    #endregion

    #region Method
    public void RePosition()
    {
        if (sort_)
        {
            reposition_ = true;
        }
        if (reposition_)
        {
            foreach (var item in ListItems)
            {
                if (item != null)
                {
                    if (list_type_ == EndingList.EndingListViewType.Horizontal)
                    {
                        item.transform.position = CalculatePos(ListItems.IndexOf(item));
                    }
                    else if (list_type_ == EndingList.EndingListViewType.Vericle)
                    {
                        item.transform.position = CalculatePos(ListItems.IndexOf(item));
                    }
                }
            }
            sort_ = false;
            reposition_ = false;
        }
        
    }
    private Vector3 CalculatePos(int item_index_)
    {
        Vector3 pos = Vector3.zero;
        // Offsets grow with the index: with grid_pos y 0, height_ 100 and space_.y 10, item 2
        // lands at y -220. Vertical lists go down and horizontal ones go right, and z keeps the
        // item's own value.
        float y = grid_pos.position.y - item_index_ * (ListItems[item_index_].GetComponent<EndingItem>().height_ + space_.y);
        float x = grid_pos.position.x + item_index_ * (ListItems[item_index_].GetComponent<EndingItem>().width_+space_.x);

        if (list_type_ == EndingList.EndingListViewType.Vericle)
        {
            pos = new Vector3(grid_pos.transform.position.x, y, ListItems[item_index_].transform.position.z);
        }
        else if (list_type_ == EndingList.EndingListViewType.Horizontal)
        {
            pos = new Vector3(x,grid_pos.position.y,ListItems[item_index_].transform.position.z);
        }
        return pos;
    }
    #endregion
}
