/*
 * Shows the items of an IStore as a scrolling grid, drawing only a fixed window of pooled viewer
 * objects and moving that window as the selection moves. RefreshCalculation turns the item count
 * and capacityPerLine into maxRows and maxColumns. The two Convert methods map between a flat
 * store index and a (row, column) cell according to Direction, and DisplayItemInView copies the
 * items under the window into the viewers. Selection, window origin and grid size are shared
 * fields that the navigation, add and remove methods edit before redrawing and moving the scroll
 * bars. SetDataSource must come before any member that reads ItemCount, and the grid stays empty
 * until Refresh, AddNewItem or RemoveRange recomputes it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UI.List
{
    /// <summary>
    /// Selection and window positions are whole-grid coordinates, while viewer positions are
    /// relative to the window's top-left cell; DisplayItemInView is the one place that pairs the
    /// two.
    /// </summary>
    public class UIScrollList : MonoBehaviour
    {
        /// <summary>
        /// Each callback is invoked only when set; the matching Raise method skips a null field.
        /// </summary>
        public DelegateOnLoaded OnLoaded;
        public DelegateOnSelectedItemChanged OnSelectedItemChanged;
        /// <summary>
        /// Called by RemoveRange once for each argument the store finds, before it is removed;
        /// setting cancel to true keeps that item.
        /// </summary>
        public DelegateOnItemRemoved OnItemRemoved;
        /// <summary>
        /// Called by MarkItem and MarkAllItems before an item's mark changes; setting cancel to
        /// true leaves the mark as it was.
        /// </summary>
        public DelegateOnItemMarked OnItemMarked;
        public DelegateOnSelectionHidden OnSelectionHidden;
        public DelegateOnSelectionDisplayed OnSelectionDisplayed;

        /// <summary>
        /// Parent transform for the viewers; CreateItemViewer lays them out in its local space.
        /// </summary>
        public Transform container;
        /// <summary>
        /// Either bar may be left unassigned; each refresh method returns at once when its bar is
        /// missing.
        /// </summary>
        public UIScrollBar verticalScrollBar;
        public UIScrollBar horizontalScrollBar;
        /// <summary>
        /// Distance between neighbouring viewers in container local units: widthSpacing per column
        /// to the right, heightSpacing per row downward.
        /// </summary>
        public float widthSpacing;
        public float heightSpacing;
        /// <summary>
        /// DisplayIfNeeded hides a bar when the whole grid fits in the view along its axis;
        /// AlwaysDisplay keeps it shown.
        /// </summary>
        public ScrollBarDisplay verticalScrollBarDisplay;
        public ScrollBarDisplay horizontalScrollBarDisplay;
        /// <summary>
        /// When false, SetDataSource builds a fresh set of viewers; when true, the itemViewers
        /// array already present is kept.
        /// </summary>
        [HideInInspector]
        public bool m_CreatedViewer;

        /// <summary>
        /// Template cloned once per visible cell by CreateItemViewer.
        /// </summary>
        [SerializeField]
        private UIListItemBase prefabeItem;
        /// <summary>
        /// Passed straight to IStore.Sort each time the list sorts.
        /// </summary>
        [SerializeField]
        private SortOrder sortOrder;
        /// <summary>
        /// Normal stops at the grid edges; Loop wraps the selection or the page to the opposite
        /// edge.
        /// </summary>
        [SerializeField]
        private ScrollMode scrollMode;
        /// <summary>
        /// Vertical fills rows of capacityPerLine items and grows downward; Horizontal fills
        /// columns of capacityPerLine items and grows to the right.
        /// </summary>
        [SerializeField]
        private Direction direction;
        /// <summary>
        /// Cells per line along Direction; Awake forces it to at least 1.
        /// </summary>
        [SerializeField]
        private int capacityPerLine;
        /// <summary>
        /// Size of the visible window in cells: x is columns and y is rows.
        /// </summary>
        [SerializeField]
        private Vector2_ maxRowColumnInView;

        /// <summary>
        /// Items the user has marked; RemoveRange drops entries for removed items and
        /// RemoveAllItems clears it.
        /// </summary>
        private readonly List<System.Object> markedItems = new List<System.Object>();
        /// <summary>
        /// Set by SetDataSource; every member that reads ItemCount or indexes the store needs it.
        /// </summary>
        private IStore store;

        /// <summary>
        /// Pooled viewers for the window, stored row by row so viewer (r, c) sits at c + r *
        /// maxRowColumnInView.x, the order GetItemViewer reads.
        /// </summary>
        [HideInInspector]
        public UIListItemBase[] itemViewers;
        /// <summary>
        /// Selected cell in whole-grid coordinates, not relative to the window.
        /// </summary>
        private int selectedRowIndex;
        private int selectedColumnIndex;
        /// <summary>
        /// Top-left cell of the visible window; the clamp helpers keep it between 0 and the grid
        /// size minus the window size.
        /// </summary>
        private int startRowIndex;
        private int startColumnIndex;
        /// <summary>
        /// Grid size from RefreshCalculation; both are 0 while the grid is empty, which makes every
        /// cell lookup return null.
        /// </summary>
        private int maxRows;
        private int maxColumns;
        /// <summary>
        /// True while an operation is changing state, so callers can poll IsProcessing; Awake sets
        /// it and Start clears it after the first load.
        /// </summary>
        private bool isProcessing;

        private void Awake()
        {
            isProcessing = true;
            // Negative or zero inspector values become at least 1, so a line always holds at least
            // one cell.
            capacityPerLine = Mathf.Clamp(Mathf.Abs(capacityPerLine), 1, int.MaxValue);
            maxRowColumnInView.x = Mathf.Abs(maxRowColumnInView.x);
            maxRowColumnInView.y = Mathf.Abs(maxRowColumnInView.y);
            // The window may not hold more cells along a line than a line can: a Vertical grid has
            // at most capacityPerLine columns, a Horizontal grid at most capacityPerLine rows.
            switch (direction)
            {
                case Direction.Vertical:
                    maxRowColumnInView.x = Mathf.Clamp(maxRowColumnInView.x, 0, capacityPerLine);
                    break;
                case Direction.Horizontal:
                    maxRowColumnInView.y = Mathf.Clamp(maxRowColumnInView.y, 0, capacityPerLine);
                    break;
            }
            // Zeroes grid size, selection and window before anything is drawn.
            Reset();
        }

        /// <summary>
        /// Runs after Awake, so the bars are first sized for the still empty grid; OnLoaded
        /// listeners see IsProcessing as true.
        /// </summary>
        private void Start()
        {
            RefreshVerticalScrollBar(true);
            RefreshHorizontalScrollBar(true);
            RaiseDelegateOnLoaded();
            isProcessing = false;
        }

        #region Properties

        /// <summary>
        /// Last visible row, inclusive. Example: start 6 with 4 rows in view gives 9. It may pass
        /// maxRows - 1; cells there read as null and their viewers are hidden.
        /// </summary>
        private int endRowIndex
        {
            get { return startRowIndex + maxRowColumnInView.y - 1; }
        }

        private int endColumnIndex
        {
            get { return startColumnIndex + maxRowColumnInView.x - 1; }
        }

        /// <summary>
        /// Largest start row that still fills the window, floored at 0 when the whole grid fits.
        /// Example: 10 rows with 4 in view gives 6; 3 rows with 4 in view gives 0.
        /// </summary>
        private int MaxStartRowIndex
        {
            get { return Mathf.Clamp(maxRows - maxRowColumnInView.y, 0, int.MaxValue); }
        }

        private int MaxStartColumnIndex
        {
            get { return Mathf.Clamp(maxColumns - maxRowColumnInView.x, 0, int.MaxValue); }
        }

        public int ItemCount
        {
            get { return store.Count; }
        }

        public int MarkCount
        {
            get { return markedItems.Count; }
        }

        /// <summary>
        /// Item at a grid cell, or null when the cell maps outside the store, such as the empty
        /// tail of a partly filled last line or any cell while the grid is empty.
        /// </summary>
        public object this[int rowIndex, int columnIndex]
        {
            get
            {
                var index = ConvertVectorIndexToArrayIndex(rowIndex, columnIndex);
                return this[index];
            }
        }

        /// <summary>
        /// Bounds-checked flat read; out-of-range indexes give null instead of reaching the store.
        /// </summary>
        public object this[int index]
        {
            get { return index >= 0 && index < ItemCount ? store[index] : null; }
        }

        /// <summary>
        /// Flat store index of the selected cell, or -1 while the grid is empty. Assigning reads
        /// store[value] and selects that item through SelectedItem.
        /// </summary>
        public int SelectedIndex
        {
            get { return ConvertVectorIndexToArrayIndex(selectedRowIndex, selectedColumnIndex); }
            set { SelectedItem = store[value]; }
        }

        public object SelectedItem
        {
            get { return this[selectedRowIndex, selectedColumnIndex]; }
            // Scans the grid row by row for the first cell whose item is the same reference as
            // value, then moves the window only on the axes where that cell is out of view,
            // redraws and raises OnSelectedItemChanged. When no cell matches, nothing changes and
            // no event is raised.
            set
            {
                for (var row = 0; row < maxRows; row++)
                {
                    for (var col = 0; col < maxColumns; col++)
                    {
                        if (this[row, col] == value)
                        {
                            selectedRowIndex = row;
                            selectedColumnIndex = col;
                            if (row < startRowIndex || row > endRowIndex)
                            {
                                // The found row becomes the window's top unless that would run
                                // past the end. Example: 10 rows, 4 in view, row 8 gives start 6.
                                startRowIndex = Mathf.Clamp(row, 0, maxRows - maxRowColumnInView.y);
                                RefreshVerticalScrollBar();
                            }
                            if (col < startColumnIndex || col > endColumnIndex)
                            {
                                startColumnIndex = Mathf.Clamp(col, 0, maxColumns - maxRowColumnInView.x);
                                RefreshHorizontalScrollBar();
                            }
                            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                            RaiseDelegateOnSelectedItemChanged();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets callers poll whether a navigation, add or remove is still running.
        /// </summary>
        public bool IsProcessing
        {
            get { return isProcessing; }
        }

        /// <summary>
        /// Shows or hides the whole list object; activeSelf reports the object's own flag, not
        /// whether a parent hides it.
        /// </summary>
        public bool Active
        {
            set { gameObject.SetActive(value); }
            get { return gameObject.activeSelf; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the viewers when m_CreatedViewer is false, then attaches the store. The grid is
        /// not laid out here; Refresh afterwards makes maxRows and maxColumns match the store.
        /// </summary>
        public void SetDataSource(IStore store)
        {
            if (!m_CreatedViewer)
            {
                itemViewers = CreateItemViewer();
            }
            this.store = store;
        }

        /// <summary>
        /// Pages the window up a full screen and moves the selection by the same distance, so it
        /// keeps its place in the view. Unlike SelectUp it raises no OnSelectedItemChanged and does
        /// not touch isProcessing.
        /// </summary>
        public void SelectUpOverAScreen()
        {
            // Nothing to page when every row already fits.
            if (maxRows <= maxRowColumnInView.y)
            {
                return;
            }
            var originalStartRowIndex = startRowIndex;
            if (startRowIndex > 0)
            {
                // The selection moves by the distance the window really moved after clamping.
                // Example: 4 rows in view, start 3, selected 5: start goes to -1 and clamps to 0,
                // so the selection moves 3 rows to row 2.
                startRowIndex -= maxRowColumnInView.y;
                ClampStartRowIndex();
                selectedRowIndex -= originalStartRowIndex - startRowIndex;
            }
            else
            {
                // At the top in Loop mode, jump to the last page keeping the selection's offset
                // from the window top. Example: 10 rows, 4 in view, selected row 1 goes to 6 + 1 =
                // 7.
                if (scrollMode == ScrollMode.Loop)
                {
                    selectedRowIndex = selectedRowIndex - startRowIndex;
                    startRowIndex = MaxStartRowIndex;
                    selectedRowIndex += startRowIndex;
                    // If the landing cell is empty, such as the missing tail of a partly filled
                    // last line, the selection steps one column left.
                    if (SelectedItem == null)
                    {
                        if (selectedColumnIndex > 0)
                        {
                            selectedColumnIndex--;
                        }
                    }
                }
            }
            RefreshVerticalScrollBar();
            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
        }

        /// <summary>
        /// Moves the selection one row up and returns whether the selected cell changed. Normal
        /// mode stops at row 0; Loop mode wraps to the bottom. IsProcessing is true while it runs.
        /// </summary>
        public bool SelectUp()
        {
            isProcessing = true;
            if (ItemCount == 0)
            {
                isProcessing = false;
                return false;
            }
            var originalSelectedRowIndex = selectedRowIndex;
            var originalSelectedColumnIndex = selectedColumnIndex;
            switch (scrollMode)
            {
                case ScrollMode.Normal:
                    if (selectedRowIndex > 0)
                    {
                        selectedRowIndex--;
                        // The selection left the window at the top, so the window follows it by
                        // one row.
                        if (selectedRowIndex < startRowIndex)
                        {
                            startRowIndex--;
                        }
                        DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                        RefreshVerticalScrollBar();
                        RaiseDelegateOnSelectedItemChanged();
                    }
                    break;
                case ScrollMode.Loop:
                    selectedRowIndex--;
                    if (selectedRowIndex < 0)
                    {
                        selectedRowIndex = maxRows - 1;
                        // The bottom row can be empty under the selected column when the last line
                        // is partly filled.
                        if (SelectedItem == null)
                        {
                            switch (direction)
                            {
                                case Direction.Vertical:
                                    // In a Vertical grid only the last row can be short, so the
                                    // row above it is full. Example: 7 items, 3 per row: wrapping
                                    // from (0, 2) lands on (2, 2), flat index 8, past the 7 items,
                                    // so the selection goes to (1, 2).
                                    selectedRowIndex--;
                                    break;
                                case Direction.Horizontal:
                                    // In a Horizontal grid the short line is the last column, so
                                    // the selection takes the row of the last item.
                                    selectedRowIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1).y;
                                    break;
                            }
                            // The wrapped row becomes the window top, then the clamp pulls the
                            // window back so it ends on the last row.
                            startRowIndex = selectedRowIndex;
                            ClampStartRowIndex();
                            RefreshVerticalScrollBar();
                        }
                        else
                        {
                            // Filled bottom cell: show the last page.
                            if (selectedRowIndex > endRowIndex)
                            {
                                startRowIndex = maxRows - maxRowColumnInView.y;
                                RefreshVerticalScrollBar();
                            }
                        }
                    }
                    else
                    {
                        if (selectedRowIndex < startRowIndex)
                        {
                            startRowIndex--;
                            RefreshVerticalScrollBar();
                        }
                    }
                    DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                    RaiseDelegateOnSelectedItemChanged();
                    break;
            }

            isProcessing = false;
            // True when either coordinate moved, so false in Normal mode at the top edge.
            return originalSelectedColumnIndex != selectedColumnIndex || originalSelectedRowIndex != selectedRowIndex;
        }

        /// <summary>
        /// Pages the window down a screen and shifts the selection by the same distance; in Loop
        /// mode the last page wraps to the first. No OnSelectedItemChanged is raised.
        /// </summary>
        public void SelectDownOverAScreen()
        {
            isProcessing = true;
            if (maxRows <= maxRowColumnInView.y)
            {
                isProcessing = false;
                return;
            }
            var originalStartRowIndex = startRowIndex;
            if (startRowIndex < MaxStartRowIndex)
            {
                startRowIndex += maxRowColumnInView.y;
                ClampStartRowIndex();
                // Example: 10 rows, 4 in view, start 4, selected 5: start becomes 8 and clamps to
                // 6, so the selection moves 2 rows to row 7.
                selectedRowIndex += startRowIndex - originalStartRowIndex;
                // The shifted row may be the short last line.
                if (SelectedItem == null)
                {
                    switch (direction)
                    {
                        case Direction.Vertical:
                            // Vertical: the last row is the short one, so take the column of the
                            // last item and keep the row.
                            selectedColumnIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1).x;
                            break;
                        case Direction.Horizontal:
                            if (selectedColumnIndex > 0)
                            {
                                // Horizontal: step one column left out of the short last column.
                                selectedColumnIndex--;
                            }
                            break;
                    }
                }
            }
            else
            {
                if (scrollMode == ScrollMode.Loop)
                {
                    // On the last page in Loop mode, return to the top keeping the offset.
                    // Example: start 6, selected 8 becomes row 2.
                    selectedRowIndex = selectedRowIndex - startRowIndex;
                    startRowIndex = 0;
                }
            }
            RefreshVerticalScrollBar();
            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
            isProcessing = false;
        }

        /// <summary>
        /// Moves the selection one row down and returns whether the selected cell changed; Normal
        /// stops at the last row, Loop wraps to row 0.
        /// </summary>
        public bool SelectDown()
        {
            isProcessing = true;
            if (ItemCount == 0)
            {
                isProcessing = false;
                return false;
            }
            var originalSelectedRowIndex = selectedRowIndex;
            var originalSelectedColumnIndex = selectedColumnIndex;
            switch (scrollMode)
            {
                case ScrollMode.Normal:
                    if (selectedRowIndex < maxRows - 1)
                    {
                        selectedRowIndex++;
                        // Moved onto an empty cell below the filled part of the grid.
                        if (SelectedItem == null)
                        {
                            switch (direction)
                            {
                                case Direction.Vertical:
                                    // Vertical: only the last row is short, so select the last
                                    // item itself. Example: 7 items, 3 per row: from (1, 2) the
                                    // empty (2, 2) becomes (2, 0).
                                    var lastItemIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1);
                                    selectedRowIndex = lastItemIndex.y;
                                    selectedColumnIndex = lastItemIndex.x;
                                    break;
                                case Direction.Horizontal:
                                    // Horizontal: the empty cell is in the short last column, so
                                    // go to the bottom of the previous column, which is full.
                                    selectedRowIndex = maxRows - 1;
                                    selectedColumnIndex = Mathf.Clamp(selectedColumnIndex - 1, 0, maxColumns - 1);
                                    break;
                            }
                            // The new selection becomes the window's top-left, then both axes are
                            // clamped so the window stays inside the grid; both bars move because
                            // the column may have changed too.
                            startRowIndex = selectedRowIndex;
                            startColumnIndex = selectedColumnIndex;
                            ClampStartColumnIndex();
                            ClampStartRowIndex();
                            RefreshVerticalScrollBar();
                            RefreshHorizontalScrollBar();
                        }
                        else
                        {
                            if (selectedRowIndex > endRowIndex)
                            {
                                startRowIndex++;
                                RefreshVerticalScrollBar();
                            }
                        }
                        DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                        RaiseDelegateOnSelectedItemChanged();
                    }
                    break;
                case ScrollMode.Loop:
                    selectedRowIndex++;
                    // Loop wraps to the top both past the last row and on reaching an empty cell,
                    // keeping the column.
                    if (selectedRowIndex >= maxRows || SelectedItem == null)
                    {
                        selectedRowIndex = 0;
                        startRowIndex = 0;
                        RefreshVerticalScrollBar();
                    }
                    else
                    {
                        if (selectedRowIndex > endRowIndex)
                        {
                            startRowIndex++;
                            RefreshVerticalScrollBar();
                        }
                    }
                    DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                    RaiseDelegateOnSelectedItemChanged();
                    break;
            }
            isProcessing = false;
            return originalSelectedColumnIndex != selectedColumnIndex || originalSelectedRowIndex != selectedRowIndex;
        }

        /// <summary>
        /// Pages the window one screen left and shifts the selection by the same number of columns;
        /// in Loop mode the first page wraps to the last. No OnSelectedItemChanged is raised.
        /// </summary>
        public void SelectLeftOverAScreen()
        {
            isProcessing = true;
            if (maxColumns <= maxRowColumnInView.x)
            {
                isProcessing = false;
                return;
            }
            var originalStartColumnIndex = startColumnIndex;
            if (startColumnIndex > 0)
            {
                startColumnIndex -= maxRowColumnInView.x;
                ClampStartColumnIndex();
                // The selection moves by the distance the window really moved after clamping, as
                // in SelectUpOverAScreen.
                selectedColumnIndex -= originalStartColumnIndex - startColumnIndex;
            }
            else
            {
                if (scrollMode == ScrollMode.Loop)
                {
                    // Keeps the offset from the window's left edge. Example: 10 columns, 4 in
                    // view, selected column 1 becomes 6 + 1 = 7.
                    selectedColumnIndex = selectedColumnIndex - startColumnIndex;
                    startColumnIndex = MaxStartColumnIndex;
                    selectedColumnIndex += startColumnIndex;
                    if (SelectedItem == null)
                    {
                        switch (direction)
                        {
                            case Direction.Vertical:
                                // Vertical: the short line is the last row, so move up one row out
                                // of it.
                                if (selectedRowIndex > 0)
                                {
                                    selectedRowIndex--;
                                }
                                break;
                            case Direction.Horizontal:
                                // Horizontal: the short line is the last column, so take the row
                                // of the last item.
                                selectedRowIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1).y;
                                break;
                        }
                    }
                }
            }
            RefreshHorizontalScrollBar();
            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
            isProcessing = false;
        }

        /// <summary>
        /// Moves the selection one column left and returns whether the cell changed; Normal stops
        /// at column 0, Loop wraps to the last column.
        /// </summary>
        public bool SelectLeft()
        {
            isProcessing = true;
            if (ItemCount == 0)
            {
                isProcessing = false;
                return false;
            }
            var originalSelectedRowIndex = selectedRowIndex;
            var originalSelectedColumnIndex = selectedColumnIndex;
            switch (scrollMode)
            {
                case ScrollMode.Normal:
                    if (selectedColumnIndex > 0)
                    {
                        selectedColumnIndex--;
                        if (selectedColumnIndex < startColumnIndex)
                        {
                            startColumnIndex--;
                            RefreshHorizontalScrollBar();
                        }
                        DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                        RaiseDelegateOnSelectedItemChanged();
                    }
                    break;
                case ScrollMode.Loop:
                    selectedColumnIndex--;
                    if (selectedColumnIndex < 0)
                    {
                        selectedColumnIndex = maxColumns - 1;
                        // The last column may be empty in the selected row.
                        if (SelectedItem == null)
                        {
                            switch (direction)
                            {
                                case Direction.Vertical:
                                    // Vertical: the empty cell lies in the short last row, so take
                                    // the last item's column. Example: 7 items, 3 per row:
                                    // wrapping from (2, 0) to (2, 2) picks column 0 again, so the
                                    // cell is unchanged and the method returns false.
                                    selectedColumnIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1).x;
                                    break;
                                case Direction.Horizontal:
                                    // Horizontal: the last column is short, and the one before it
                                    // is full.
                                    selectedColumnIndex--;
                                    break;
                            }
                            // The wrapped column starts the window, clamped so the window ends on
                            // the last column.
                            startColumnIndex = selectedColumnIndex;
                            ClampStartColumnIndex();
                            RefreshHorizontalScrollBar();
                        }
                        else
                        {
                            if (selectedColumnIndex > endColumnIndex)
                            {
                                startColumnIndex = maxColumns - maxRowColumnInView.x;
                                RefreshHorizontalScrollBar();
                            }
                        }
                    }
                    else
                    {
                        if (selectedColumnIndex < startColumnIndex)
                        {
                            startColumnIndex--;
                            RefreshHorizontalScrollBar();
                        }
                    }
                    DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                    RaiseDelegateOnSelectedItemChanged();
                    break;
            }
            isProcessing = false;
            return originalSelectedColumnIndex != selectedColumnIndex || originalSelectedRowIndex != selectedRowIndex;
        }

        /// <summary>
        /// Pages the window one screen right and shifts the selection by the same number of
        /// columns; in Loop mode the last page wraps to the first. No OnSelectedItemChanged is
        /// raised.
        /// </summary>
        public void SelectRightOverAScreen()
        {
            isProcessing = true;
            if (maxColumns <= maxRowColumnInView.x)
            {
                isProcessing = false;
                return;
            }
            var originalStartColumnIndex = startColumnIndex;
            if (startColumnIndex < MaxStartColumnIndex)
            {
                startColumnIndex += maxRowColumnInView.x;
                ClampStartColumnIndex();
                // Example: 10 columns, 4 in view, start 4, selected 5: start 8 clamps to 6, so the
                // selection moves 2 columns to column 7.
                selectedColumnIndex += startColumnIndex - originalStartColumnIndex;
                if (SelectedItem == null)
                {
                    switch (direction)
                    {
                        case Direction.Vertical:
                            // Vertical: the empty cell sits in the short last row, so move up a
                            // row, which is full.
                            if (selectedRowIndex > 0)
                            {
                                selectedRowIndex--;
                            }
                            break;
                        case Direction.Horizontal:
                            // Horizontal: take the row of the last item inside the short last
                            // column.
                            selectedRowIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1).y;
                            break;
                    }
                }
            }
            else
            {
                if (scrollMode == ScrollMode.Loop)
                {
                    // Wrap to the first page keeping the offset from the left edge.
                    selectedColumnIndex = selectedColumnIndex - startColumnIndex;
                    startColumnIndex = 0;
                }
            }
            RefreshHorizontalScrollBar();
            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
            isProcessing = false;
        }

        /// <summary>
        /// Moves the selection one column right and returns whether the cell changed; Normal stops
        /// at the last column, Loop wraps to column 0.
        /// </summary>
        public bool SelectRight()
        {
            isProcessing = true;
            if (ItemCount == 0)
            {
                isProcessing = false;
                return false;
            }
            var originalSelectedRowIndex = selectedRowIndex;
            var originalSelectedColumnIndex = selectedColumnIndex;
            switch (scrollMode)
            {
                case ScrollMode.Normal:
                    if (selectedColumnIndex < maxColumns - 1)
                    {
                        selectedColumnIndex++;
                        if (SelectedItem == null)
                        {
                            switch (direction)
                            {
                                case Direction.Vertical:
                                    // Vertical: stepping past the last item of the short last row
                                    // goes to the end of the row above. Example: 7 items, 3 per
                                    // row: from (2, 0) the empty (2, 1) becomes (1, 2).
                                    selectedRowIndex = Mathf.Clamp(selectedRowIndex - 1, 0, maxRows - 1);
                                    selectedColumnIndex = maxColumns - 1;
                                    break;
                                case Direction.Horizontal:
                                    // Horizontal: select the last item, which sits in the short
                                    // last column.
                                    var lastItemIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1);
                                    selectedRowIndex = lastItemIndex.y;
                                    selectedColumnIndex = lastItemIndex.x;
                                    break;
                            }
                            startRowIndex = selectedRowIndex;
                            startColumnIndex = selectedColumnIndex;
                            ClampStartRowIndex();
                            ClampStartColumnIndex();
                            RefreshVerticalScrollBar();
                            RefreshHorizontalScrollBar();
                        }
                        else
                        {
                            if (selectedColumnIndex > endColumnIndex)
                            {
                                startColumnIndex++;
                                RefreshHorizontalScrollBar();
                            }
                        }
                        DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                        RaiseDelegateOnSelectedItemChanged();
                    }
                    break;
                case ScrollMode.Loop:
                    selectedColumnIndex++;
                    // Loop wraps to column 0 both past the last column and on reaching an empty
                    // cell, keeping the row.
                    if (selectedColumnIndex >= maxColumns || SelectedItem == null)
                    {
                        selectedColumnIndex = 0;
                        startColumnIndex = 0;
                        RefreshHorizontalScrollBar();
                    }
                    else
                    {
                        if (selectedColumnIndex > endColumnIndex)
                        {
                            startColumnIndex++;
                            RefreshHorizontalScrollBar();
                        }
                    }
                    DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                    RaiseDelegateOnSelectedItemChanged();
                    break;
            }
            isProcessing = false;
            return originalSelectedColumnIndex != selectedColumnIndex || originalSelectedRowIndex != selectedRowIndex;
        }

        /// <summary>
        /// Adds through the store and, when the store accepts the item, re-lays the grid, sorts,
        /// resizes both bars and redraws. The selection is kept as coordinates, so after sorting
        /// its cell may show a different item; OnSelectedItemChanged is raised only when the list
        /// goes from empty to one item.
        /// </summary>
        public void AddNewItem(object newItem)
        {
            isProcessing = true;
            var success = store.Add(newItem);
            if (success)
            {
                // Grid size depends on the count alone, so computing it before sorting gives the
                // same result.
                RefreshCalculation();
                DoSorting();
                RefreshVerticalScrollBar(true);
                RefreshHorizontalScrollBar(true);
                if (ItemCount == 1)
                {
                    // The first item is selected at the origin.
                    selectedRowIndex = selectedColumnIndex = 0;
                }
                DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                if (ItemCount == 1)
                {
                    RaiseDelegateOnSelectedItemChanged();
                }
            }
            isProcessing = false;
        }

        /// <summary>
        /// Selects a cell given in whole-grid coordinates and scrolls so it sits at the window's
        /// top-left where the grid allows. Out-of-range coordinates or an empty list are ignored.
        /// Example: 10 rows, 4 in view, row 9 gives start 9, clamped to 6, so the window shows rows
        /// 6 to 9.
        /// </summary>
        public void SetSelectedItem(int rowIndex, int columnIndex)
        {
            if (ItemCount > 0 && rowIndex >= 0 && rowIndex < maxRows && columnIndex >= 0 && columnIndex < maxColumns)
            {
                selectedRowIndex = startRowIndex = rowIndex;
                selectedColumnIndex = startColumnIndex = columnIndex;
                ClampStartRowIndex();
                ClampStartColumnIndex();
                RefreshVerticalScrollBar();
                RefreshHorizontalScrollBar();
                DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
                RaiseDelegateOnSelectedItemChanged();
            }
        }

        public void SetSelectedItem(object item)
        {
            SelectedItem = item;
        }

        /// <summary>
        /// Passes the first store element the predicate accepts, in store order, or null when none
        /// matches, to SelectedItem.
        /// </summary>
        public void SetSelectedItem(Func<object, bool> findingMethod)
        {
            var target = store.Elements.FirstOrDefault(findingMethod);
            SelectedItem = target;
        }

        /// <summary>
        /// Removes each listed item the store finds, giving OnItemRemoved a veto over each one,
        /// then re-sorts, re-lays the grid and repairs the selection. Arguments are visited from
        /// last to first.
        /// </summary>
        public void RemoveRange(params object[] items)
        {
            isProcessing = true;
            if (ItemCount == 0 || items.Length == 0)
            {
                isProcessing = false;
                return;
            }
            for (var i = items.Length - 1; i >= 0; i--)
            {
                // Items the store does not contain are skipped without calling OnItemRemoved.
                if (store.Search(items[i]) != -1)
                {
                    var cancelled = false;
                    if (OnItemRemoved != null)
                        OnItemRemoved(items[i], ref cancelled);
                    if (cancelled)
                        continue;
                    // The mark list is cleaned using the instance the store holds at the found
                    // index, before the store drops it.
                    markedItems.Remove(store[store.Search(items[i])]);
                    store.Remove(items[i]);
                }
            }
            DoSorting();
            RefreshCalculation();
            // The selected cell became empty or fell outside the smaller grid, so select the last
            // item and scroll so it is the window's bottom-right where possible. Example: 4 rows
            // in view, last item on row 9 gives start row 6. When the list is now empty, the
            // selection becomes (-1, -1) and the window start 0.
            if (SelectedItem == null)
            {
                var lastItemIndex = ConvertArrayIndexToVectorIndex(ItemCount - 1);
                selectedRowIndex = lastItemIndex.y;
                selectedColumnIndex = lastItemIndex.x;
                startRowIndex = selectedRowIndex >= maxRowColumnInView.y
                                    ? selectedRowIndex - (maxRowColumnInView.y - 1)
                                    : 0;
                startColumnIndex = selectedColumnIndex >= maxRowColumnInView.x
                                       ? selectedColumnIndex - (maxRowColumnInView.x - 1)
                                       : 0;
            }
            RefreshVerticalScrollBar(true);
            RefreshHorizontalScrollBar(true);
            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
            // No selection event when nothing is left to select.
            if (ItemCount > 0)
            {
                RaiseDelegateOnSelectedItemChanged();
            }
            isProcessing = false;
        }

        public void RemoveItem(object item)
        {
            RemoveRange(item);
        }

        public void RemoveSelectedItem()
        {
            RemoveRange(SelectedItem);
        }

        /// <summary>
        /// Empties the store and the marks, zeroes grid, selection and window through Reset, then
        /// redraws; with a zero grid every cell reads null, so all viewers are hidden. No removal
        /// or selection events are raised.
        /// </summary>
        public void RemoveAllItems()
        {
            isProcessing = true;
            store.Clear();
            markedItems.Clear();
            Reset();
            RefreshVerticalScrollBar();
            RefreshHorizontalScrollBar();
            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
            isProcessing = false;
        }

        public bool Contains(object item)
        {
            return store.Search(item) != -1;
        }

        /// <summary>
        /// Tests stored items from last to first and stops at the first match.
        /// </summary>
        public bool Contains(Predicate<object> condition)
        {
            for (var i = ItemCount - 1; i >= 0; i--)
            {
                if (condition(store[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the selected item's mark only when it differs from its current state, lets
        /// OnItemMarked cancel first, then refreshes the marks of visible viewers.
        /// </summary>
        public void MarkItem(bool marked)
        {
            var state = markedItems.Contains(SelectedItem);
            // XOR is true only when the requested state differs from the current one, so repeating
            // a call does not raise the event again.
            if (state ^ marked)
            {
                var cancel = false;
                RaiseDelegateOnItemMarked(this, SelectedItem, ref cancel);
                if (!cancel)
                {
                    if (marked)
                    {
                        markedItems.Add(SelectedItem);
                    }
                    else
                    {
                        markedItems.Remove(SelectedItem);
                    }
                    RenderMarkedItem();
                }
            }
        }

        /// <summary>
        /// Applies marked to every item whose state differs, asking OnItemMarked for each, and
        /// redraws marks once at the end.
        /// </summary>
        public void MarkAllItems(bool marked)
        {
            for (var i = ItemCount - 1; i >= 0; i--)
            {
                var selectedItem = store[i];
                if (markedItems.Contains(selectedItem) ^ marked)
                {
                    bool cancel = false;
                    RaiseDelegateOnItemMarked(this, selectedItem, ref cancel);
                    if (!cancel)
                    {
                        if (marked)
                        {
                            markedItems.Add(store[i]);
                        }
                        else
                        {
                            markedItems.Remove(store[i]);
                        }
                    }
                }
            }
            RenderMarkedItem();
        }

        public object[] GetMarkedItems()
        {
            // A new array, so callers cannot change the mark list through it.
            return markedItems.ToArray();
        }

        /// <summary>
        /// Clears the selected flag on the viewer showing the selected cell, if that cell is in the
        /// window, and stops scanning once it is found. OnSelectionHidden is raised whether or not
        /// the cell was visible. The stored selection is unchanged, so the next DisplayItemInView
        /// shows it again.
        /// </summary>
        public void HideSelection()
        {
            var rowIndex = startRowIndex;
            var itemRowIndex = 0;
            while (rowIndex <= endRowIndex)
            {
                bool found = false;
                var columnIndex = startColumnIndex;
                var itemColumnIndex = 0;
                while (columnIndex <= endColumnIndex)
                {
                    if (rowIndex == selectedRowIndex && columnIndex == selectedColumnIndex)
                    {
                        // Window-relative counters pick the viewer; they start at 0 while the grid
                        // counters start at the window origin.
                        var itemViewer = GetItemViewer(itemRowIndex, itemColumnIndex);
                        itemViewer.SetSelected(false);
                        found = true;
                    }
                    columnIndex++;
                    itemColumnIndex++;
                }
                if (found)
                    break;
                rowIndex++;
                itemRowIndex++;
            }
            RaiseDelegateOnSelectionHidden();
        }

        /// <summary>
        /// Sets the selected flag back on the viewer of the selected cell, when visible, and raises
        /// OnSelectionDisplayed in every case.
        /// </summary>
        public void DisplaySelection()
        {
            var rowIndex = startRowIndex;
            var itemRowIndex = 0;
            while (rowIndex <= endRowIndex)
            {
                bool found = false;
                var columnIndex = startColumnIndex;
                var itemColumnIndex = 0;
                while (columnIndex <= endColumnIndex)
                {
                    if (rowIndex == selectedRowIndex && columnIndex == selectedColumnIndex)
                    {
                        var itemViewer = GetItemViewer(itemRowIndex, itemColumnIndex);
                        itemViewer.SetSelected(true);
                        found = true;
                    }
                    columnIndex++;
                    itemColumnIndex++;
                }
                if (found)
                    break;
                rowIndex++;
                itemRowIndex++;
            }
            RaiseDelegateOnSelectionDisplayed();
        }

        /// <summary>
        /// Reports whether SelectUp could move by row count alone, without checking for empty
        /// cells. Normal: there is a row above. Loop: at row 0 wrapping is possible unless the grid
        /// has a single row.
        /// </summary>
        public bool AvailableSelectUp()
        {
            if (scrollMode == ScrollMode.Normal) return selectedRowIndex - 1 >= 0 ? true : false;
            if (selectedRowIndex - 1 < 0)
            {
                // maxRows - 1 equals 0 only for a one-row grid, where wrapping would return to the
                // same row.
                if (maxRows - 1 == selectedRowIndex) return false;
                return true;
            }
            return selectedRowIndex - 1 >= 0 ? true : false;
        }

        /// <summary>
        /// Normal: there is a row below. Loop: at the last row wrapping works unless that row is
        /// also row 0, meaning a one-row grid.
        /// </summary>
        public bool AvailableSelectDown()
        {
            if (scrollMode == ScrollMode.Normal) return selectedRowIndex + 1 < maxRows ? true : false;
            if (selectedRowIndex + 1 >= maxRows)
            {
                if (selectedRowIndex == 0) return false;
                return true;
            }
            return selectedRowIndex + 1 < maxRows ? true : false;
        }

        /// <summary>
        /// Column version of AvailableSelectUp: Loop refuses to wrap only in a one-column grid.
        /// </summary>
        public bool AvailableSelectLeft()
        {
            if (scrollMode == ScrollMode.Normal) return selectedColumnIndex - 1 >= 0 ? true : false;
            if (selectedColumnIndex - 1 < 0)
            {
                if (maxColumns - 1 == selectedColumnIndex) return false;
                return true;
            }
            return selectedColumnIndex - 1 >= 0 ? true : false;
        }

        /// <summary>
        /// Column version of AvailableSelectDown: Loop refuses to wrap only in a one-column grid.
        /// </summary>
        public bool AvailableSelectRight()
        {
            if (scrollMode == ScrollMode.Normal) return selectedColumnIndex + 1 < maxColumns ? true : false;
            if (selectedColumnIndex + 1 >= maxColumns)
            {
                if (selectedColumnIndex == 0) return false;
                return true;
            }
            return selectedColumnIndex + 1 < maxColumns ? true : false;
        }

        #endregion

        /// <summary>
        /// Rebuilds the layout from the store: selection and window return to the origin, the grid
        /// is recalculated, the store sorted, both bars resized and the view redrawn. No selection
        /// event is raised even though the selected item may differ.
        /// </summary>
        public void Refresh()
        {
            Reset();
            RefreshCalculation();
            DoSorting();
            RefreshHorizontalScrollBar(true);
            RefreshVerticalScrollBar(true);
            DisplayItemInView(startRowIndex, endRowIndex, startColumnIndex, endColumnIndex);
        }

        /// <summary>
        /// Clones the prefab once per window cell, row by row, so the array order matches
        /// GetItemViewer. Each viewer starts deselected and inactive until DisplayItemInView fills
        /// it. A window with zero rows or columns yields an empty array.
        /// </summary>
        public UIListItemBase[] CreateItemViewer()
        {
            var row = maxRowColumnInView.y;
            var column = maxRowColumnInView.x;
            var itemViewers = new UIListItemBase[row * column];
            var itemViewerIndex = 0;
            for (var rowIndex = 0; rowIndex < row; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < column; columnIndex++)
                {
                    // Offsets are in container local space, and rows go down, hence the negative
                    // y. Example: widthSpacing 100, heightSpacing 50: row 2, column 1 sits at
                    // (100, -100).
                    var position = new Vector3(columnIndex * widthSpacing, -rowIndex * heightSpacing, 0);
                    // TransformPoint turns the local offset into the world position given to
                    // Instantiate; setting the parent afterwards keeps that world position.
                    var newItemViewer = Instantiate(prefabeItem, container.TransformPoint(position), Quaternion.identity) as UIListItemBase;
                    newItemViewer.gameObject.name = string.Format("viewer_{0}_{1}", rowIndex, columnIndex);
                    newItemViewer.transform.parent = container;
                    newItemViewer.SetSelected(false);
                    newItemViewer.gameObject.SetActive(false);
                    itemViewers[itemViewerIndex++] = newItemViewer;
                }
            }
            return itemViewers;
        }

        /// <summary>
        /// Serialisable integer pair. In maxRowColumnInView x is columns and y is rows, and
        /// ConvertArrayIndexToVectorIndex follows the same order, giving x as column and y as row.
        /// </summary>
        [Serializable]
        class Vector2_
        {
            public int x;
            public int y;

            public Vector2_()
            {
                x = y = 0;
            }

            public Vector2_(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            public static Vector2_ Zero
            {
                get { return new Vector2_(0, 0); }
            }

            public static Vector2_ one
            {
                get { return new Vector2_(1, 1); }
            }
        }

        #region Private Method

        /// <summary>
        /// Zeroes grid size, selection and window origin; the store and marks are left alone, so
        /// callers that keep items must run RefreshCalculation afterwards.
        /// </summary>
        void Reset()
        {
            maxRows = 0;
            maxColumns = 0;
            selectedRowIndex = 0;
            selectedColumnIndex = 0;
            startRowIndex = 0;
            startColumnIndex = 0;
        }

        /// <summary>
        /// Moves the horizontal bar to the window's first column; with forceResize it first sets
        /// the bar's visibility and resizes it to maxColumns against the columns in view. Callers
        /// pass true when the grid size may have changed.
        /// </summary>
        private void RefreshHorizontalScrollBar(bool forceResize)
        {
            if (!horizontalScrollBar)
            {
                return;
            }
            if (forceResize)
            {
                if (maxColumns <= maxRowColumnInView.x)
                {
                    // Everything fits: the bar stays shown only under AlwaysDisplay.
                    horizontalScrollBar.SetActive(horizontalScrollBarDisplay != ScrollBarDisplay.DisplayIfNeeded);
                }
                else
                {
                    horizontalScrollBar.SetActive(true);
                }
                horizontalScrollBar.ResizeScrollBar(maxColumns, maxRowColumnInView.x);
            }
            horizontalScrollBar.ScrollToPosition(startColumnIndex);
        }

        private void RefreshHorizontalScrollBar()
        {
            RefreshHorizontalScrollBar(false);
        }

        /// <summary>
        /// Row version of RefreshHorizontalScrollBar, using maxRows, the rows in view and
        /// startRowIndex.
        /// </summary>
        private void RefreshVerticalScrollBar(bool forceResize)
        {
            if (!verticalScrollBar)
            {
                return;
            }
            if (forceResize)
            {
                if (maxRows <= maxRowColumnInView.y)
                {
                    verticalScrollBar.SetActive(verticalScrollBarDisplay != ScrollBarDisplay.DisplayIfNeeded);
                }
                else
                {
                    verticalScrollBar.SetActive(true);
                }
                verticalScrollBar.ResizeScrollBar(maxRows, maxRowColumnInView.y);
            }
            verticalScrollBar.ScrollToPosition(startRowIndex);
        }

        private void RefreshVerticalScrollBar()
        {
            RefreshVerticalScrollBar(false);
        }

        /// <summary>
        /// Updates only the marked flag of visible viewers, lighter than a full DisplayItemInView.
        /// Viewers over empty cells are left as they are.
        /// </summary>
        private void RenderMarkedItem()
        {
            var row = startRowIndex;
            var rowIndex = 0;
            while (row <= endRowIndex)
            {
                var column = startColumnIndex;
                var columnIndex = 0;
                while (column <= endColumnIndex)
                {
                    var item = this[row, column];
                    var itemViewer = GetItemViewer(rowIndex, columnIndex);
                    if (item != null)
                    {
                        var marked = markedItems.Contains(item);
                        itemViewer.SetMarked(marked);
                    }
                    column++;
                    columnIndex++;
                }
                row++;
                rowIndex++;
            }
        }

        #region Indexing Converting

        /// <summary>
        /// Maps a grid cell to a flat store index: row-major for Vertical, column-major for
        /// Horizontal. Example: Vertical with 3 columns, (row 2, col 1) gives 7; Horizontal with 4
        /// rows, (row 1, col 2) gives 9. Returns -1 while the grid is empty. The flat indexer, not
        /// this method, turns indexes past the store into null.
        /// </summary>
        private int ConvertVectorIndexToArrayIndex(int rowIndex, int columnIndex)
        {
            if (maxColumns == 0 || maxRows == 0)
            {
                return -1;
            }
            switch (direction)
            {
                case Direction.Vertical:
                    return (columnIndex + rowIndex * maxColumns);
                default:
                    return (rowIndex + columnIndex * maxRows);
            }
        }

        /// <summary>
        /// Inverse of ConvertVectorIndexToArrayIndex. Example: Vertical with 3 columns, index 7
        /// gives row 2, column 1. While the store is empty it returns (-1, -1) without dividing by
        /// the zero grid size.
        /// </summary>
        private Vector2_ ConvertArrayIndexToVectorIndex(int index)
        {
            var columnIndex = -1;
            var rowIndex = -1;
            if (ItemCount > 0)
            {
                switch (direction)
                {
                    case Direction.Vertical:
                        rowIndex = (index / maxColumns);
                        columnIndex = (index - rowIndex * maxColumns);
                        break;
                    case Direction.Horizontal:
                        columnIndex = (index / maxRows);
                        rowIndex = (index - columnIndex * maxRows);
                        break;
                }
            }
            // Order matters: x is the column, y is the row.
            return new Vector2_(columnIndex, rowIndex);
        }

        #endregion

        #region Clamping

        /// <summary>
        /// Keeps the window inside the grid: start stays between 0 and maxRows minus the rows in
        /// view, with that bound floored at 0 so a grid shorter than the window clamps to 0.
        /// </summary>
        private void ClampStartRowIndex()
        {
            startRowIndex = Mathf.Clamp(startRowIndex, 0, Mathf.Clamp(maxRows - maxRowColumnInView.y, 0, int.MaxValue));
        }

        /// <summary>
        /// Column version of ClampStartRowIndex.
        /// </summary>
        private void ClampStartColumnIndex()
        {
            startColumnIndex = Mathf.Clamp(startColumnIndex, 0,
                                           Mathf.Clamp(maxColumns - maxRowColumnInView.x, 0, int.MaxValue));
        }

        #endregion

        /// <summary>
        /// Reorders the store only; callers recalculate and redraw around it.
        /// </summary>
        private void DoSorting()
        {
            store.Sort(sortOrder);
        }

        /// <summary>
        /// Derives grid size from the item count. Along Direction each line holds min(ItemCount,
        /// capacityPerLine) cells, and the other axis is the count divided by that, rounded up.
        /// Example: Vertical, 7 items, 3 per line gives 3 rows by 3 columns with one item in the
        /// last row; 2 items give 1 row by 2 columns.
        /// </summary>
        private void RefreshCalculation()
        {
            if (ItemCount == 0)
            {
                maxRows = maxColumns = 0;
            }
            else
            {
                switch (direction)
                {
                    case Direction.Vertical:
                        // Using the count when it is smaller keeps a single short line from having
                        // empty columns; it is also at least 1 here, so the division is safe.
                        var capacityInALine = ItemCount >= capacityPerLine ? capacityPerLine : ItemCount;
                        maxRows = ItemCount / capacityInALine;
                        if (ItemCount % capacityInALine != 0)
                        {
                            maxRows++;
                        }
                        maxColumns = capacityInALine;
                        break;
                    case Direction.Horizontal:
                        capacityInALine = ItemCount >= capacityPerLine ? capacityPerLine : ItemCount;
                        maxColumns = ItemCount / capacityInALine;
                        if (ItemCount % capacityInALine != 0)
                        {
                            maxColumns++;
                        }
                        maxRows = capacityInALine;
                        break;
                }
            }
        }

        /// <summary>
        /// Walks the given inclusive window range, pairing each grid cell with the viewer at the
        /// same window-relative position. A filled cell has its viewer shown, its selected flag
        /// set, the item passed to Notify and its mark set; an empty cell, or one past the grid,
        /// has its viewer deselected and hidden. The parameters shadow the fields of the same
        /// names.
        /// </summary>
        private void DisplayItemInView(int startRowIndex, int endRowIndex, int startColumnIndex, int endColumnIndex)
        {
            var currentRowIndex = startRowIndex;
            var itemRowIndex = 0;
            while (currentRowIndex <= endRowIndex)
            {
                var currentColumnIndex = startColumnIndex;
                var itemColumnIndex = 0;
                while (currentColumnIndex <= endColumnIndex)
                {
                    var item = this[currentRowIndex, currentColumnIndex];
                    var itemViewer = GetItemViewer(itemRowIndex, itemColumnIndex);
                    if (item != null)
                    {
                        itemViewer.SetActive(true);
                        if (currentRowIndex == selectedRowIndex && currentColumnIndex == selectedColumnIndex)
                        {
                            itemViewer.SetSelected(true);
                        }
                        else
                        {
                            itemViewer.SetSelected(false);
                        }
                        itemViewer.Notify(item);
                        itemViewer.SetMarked(markedItems.Contains(item));
                    }
                    else
                    {
                        itemViewer.SetSelected(false);
                        itemViewer.SetActive(false);
                    }
                    currentColumnIndex++;
                    itemColumnIndex++;
                }
                currentRowIndex++;
                itemRowIndex++;
            }
        }

        /// <summary>
        /// Viewers are stored row-major by window width. Example: 3 columns in view, window cell
        /// (1, 2) uses viewer 5.
        /// </summary>
        private UIListItemBase GetItemViewer(int rowIndex, int columnIndex)
        {
            var index = columnIndex + rowIndex * maxRowColumnInView.x;
            return itemViewers[index];
        }

        #region Raising Delegate
        void RaiseDelegateOnLoaded()
        {
            if (OnLoaded != null)
                OnLoaded(this);
        }
        /// <summary>
        /// Handlers receive the item now under the selected cell, which is null when that cell is
        /// empty.
        /// </summary>
        void RaiseDelegateOnSelectedItemChanged()
        {
            if (OnSelectedItemChanged != null)
                OnSelectedItemChanged(SelectedItem);
        }

        void RaiseDelegateOnSelectionHidden()
        {
            if (OnSelectionHidden != null)
                OnSelectionHidden();
        }

        void RaiseDelegateOnSelectionDisplayed()
        {
            if (OnSelectionDisplayed != null)
                OnSelectionDisplayed();
        }

        /// <summary>
        /// The caller reads cancel after this returns and skips the mark change when a handler set
        /// it to true.
        /// </summary>
        void RaiseDelegateOnItemMarked(UIScrollList list, object selectedItem, ref bool cancel)
        {
            if (OnItemMarked != null)
                OnItemMarked(this, selectedItem, ref cancel);
        }
        #endregion

        #endregion

        public delegate void DelegateOnLoaded(UIScrollList list);
        public delegate void DelegateOnSelectedItemChanged(System.Object selectedItem);
        /// <summary>
        /// cancel starts false; a handler sets it to true to keep the mark unchanged.
        /// </summary>
        public delegate void DelegateOnItemMarked(UIScrollList list, System.Object selectedItem, ref bool cancel);
        /// <summary>
        /// cancel starts false; a handler sets it to true to keep the item in the store.
        /// </summary>
        public delegate void DelegateOnItemRemoved(System.Object removedItem, ref bool cancel);
        public delegate void DelegateOnSelectionHidden();
        public delegate void DelegateOnSelectionDisplayed();

        /// <summary>
        /// Handed to IStore.Sort; how each value orders items is up to the store.
        /// </summary>
        public enum SortOrder
        {
            None,
            Ascending,
            Descending
        }
        public enum ScrollMode
        {
            Normal,
            Loop
        }
        public enum Direction
        {
            Vertical,
            Horizontal
        }
        public enum ScrollBarDisplay
        {
            DisplayIfNeeded,
            AlwaysDisplay
        }

        /// <summary>
        /// Storage the list reads and edits. The list treats Search returning -1 as not found and
        /// acts on Add only when it returns true; the order left by Sort is the order the grid lays
        /// out.
        /// </summary>
        public interface IStore
        {
            System.Object this[int index] { set; get; }
            System.Object[] Elements { get; }
            int Count { get; }
            bool Add(System.Object value);
            bool Remove(System.Object value);
            void Clear();
            int Search(System.Object value);
            void Sort(SortOrder sortOrder);
        }
    }
}
