/*
 * Wraps an EndingListGrid so that items can be added or removed and the grid relaid at once. Each
 * change sets reposition_ first, because RePosition does nothing while both that flag and sort_
 * are false.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndingList : MonoBehaviour
{
    #region 
    public EndingListGrid grid_;
    #endregion
    #region Enum
    /// <summary>
    /// Chooses the axis along which EndingListGrid stacks items.
    /// </summary>
    public enum EndingListViewType
    {
        Vericle,
        Horizontal
    }
    #endregion
    void Start()
    {
    }

    void Update()
    {
    }
    public void AddListItem(EndingItem item)
    {
        grid_.ListItems.Add(item);
        Grid.reposition_ = true;
        Grid.RePosition();
    }

    public void AddListItems(EndingItem[] item)
    {
        grid_.ListItems.AddRange(item);
        Grid.reposition_ = true;
        Grid.RePosition();
    }
    public void RemoveListItem(EndingItem item)
    {
        grid_.ListItems.Remove(item);
        Grid.reposition_ = true;
        Grid.RePosition();
    }

    #region ListGrid Method
    public EndingListGrid Grid
    {
        get { return grid_; }
    }
    #endregion
}
