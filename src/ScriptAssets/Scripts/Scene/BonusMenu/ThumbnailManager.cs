/*
 * Builds and navigates a horizontal strip of thumbnail pages. Each page is a copy of a template
 * transform, and the template's children are image cells arranged in a row-by-column grid. Create
 * must run first: it clones the template once per page and attaches T components holding each
 * entry's data to the cells. It also records a page-to-grid lookup and a page-to-cell-to-data
 * lookup, which every other member reads. Paging methods shift all pages by one spacing step and
 * wrap the selected page index. Cursor methods move the selected row and column within the current
 * page, skip cells whose renderer is disabled, and place the cursor object over the chosen cell.
 */
namespace Scene.BonusMenu {

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// For manage data of thumbnail.
/// </summary>
public class ThumbnailManager<T> where T : Component, IThumbnail
{
    #region Fields

    /// <summary>
    /// Maps each page created by Create to its grid of cell transforms, indexed [row, column].
    /// </summary>
    private Dictionary<Transform, Transform[,]> _thumbnailCollection;
    /// <summary>
    /// Maps each page to a lookup from cell transform to the T components on that cell; a cell
    /// holds one component, or one per entry of its group when Create sorts by group.
    /// </summary>
    private Dictionary<Transform, Dictionary<Transform, T[]>> _data;
    /// <summary>
    /// Filled on the first read of GetAvailableImageData and never rebuilt, so it reflects the data
    /// present at that moment.
    /// </summary>
    private List<T> _getAvailableImageData;
    /// <summary>
    /// Page keys captured on the first read of GetAllThumbnails; if that read happens before
    /// Create, the cache stays an empty array.
    /// </summary>
    private Transform[] _getAllThumbnails;
    /// <summary>
    /// Built from the cached page array on first read and likewise never refreshed.
    /// </summary>
    private tk2dSprite[] _getAllImages;
    /// <summary>
    /// The selection is a page index into GetAllThumbnails plus a row and column within that page's
    /// grid.
    /// </summary>
    private int _selectedThumbnailIndex;
    private int _selectedRowIndex;
    private int _selectedColumnIndex;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Create manager of thumbnail.
    /// </summary>
    /// <param name="thumbnailParent">Parent of all thumbnails.</param>
    /// <param name="thumbnailItem">Thumbnail item to copy.</param>
    /// <param name="cursor">Cursor of selected image.</param>
    public ThumbnailManager(Transform thumbnailParent, Transform thumbnailItem, Transform cursor)
    {
        this.ThumbnailParent = thumbnailParent;
        this.ThumbnailItem = thumbnailItem;
        this.Cursor = cursor;
        // Each child of the template is one image cell, so the template's child count sets how
        // many entries one page holds.
        this.NumberOfImageInAThumbnail = this.ThumbnailItem.childCount;
    }

    #endregion Constructors

    #region Properties

    private Transform ThumbnailParent { get; set; }

    private Transform ThumbnailItem { get; set; }

    private Transform Cursor { get; set; }

    private int NumberOfImageInAThumbnail { get; set; }

    /// <summary>
    /// Horizontal step between neighbouring pages, used for the initial placement and for every
    /// slide.
    /// </summary>
    private float DistanceOfEachThumbnail { get; set; }

    public int NumberOfRow { get; set; }

    public int NumberOfColumn { get; set; }

    /// <summary>
    /// Local x of the last created page, truncated to int; paging right moves the page found
    /// exactly here to x = -DistanceOfEachThumbnail before sliding.
    /// </summary>
    private int LastRightPosition { get; set; }

    /// <summary>
    /// Negation of LastRightPosition; paging left moves the page found exactly here to x =
    /// DistanceOfEachThumbnail before sliding.
    /// </summary>
    private int LastLeftPosition { get; set; }

    private Dictionary<Transform, Transform[,]> ThumbnailCollection
    {
        get
        {
            if (this._thumbnailCollection == null)
            {
                this._thumbnailCollection = new Dictionary<Transform, Transform[,]>();
            }

            return this._thumbnailCollection;
        }
    }

    private Dictionary<Transform, Dictionary<Transform, T[]>> Data
    {
        get
        {
            if (this._data == null)
            {
                this._data = new Dictionary<Transform, Dictionary<Transform, T[]>>();
            }

            return this._data;
        }
    }

    /// <summary>
    /// Get file name of selected image.
    /// </summary>
    public string GetSelectedFileName
    {
        // Reads only the first T on the selected cell, so in group mode the cell's other entries
        // do not affect this value.
        get { return this.Data[this.GetSelectedThumbnail][this.GetSelectedImage][0].FileName; }
    }

    /// <summary>
    /// Get sound file of selected image.
    /// </summary>
    public string GetSelectedSoundFile
    {
        get { return this.Data[this.GetSelectedThumbnail][this.GetSelectedImage][0].SoundFile; }
    }

    /// <summary>
    /// Get message file of selected image.
    /// </summary>
    public string GetSelectedMessageFile
    {
        get { return this.Data[this.GetSelectedThumbnail][this.GetSelectedImage][0].MessageFile; }
    }

    /// <summary>
    /// True if all data of selected image are unknown.
    /// </summary>
    public bool IsSelectedUnknown
    {
        get
        {
            // Starts true and ANDs every entry, so the result is true only when all T on the cell
            // are unknown, and also when the cell has no T.
            bool unknown = true;
            for (int index = 0; index < this.Data[this.GetSelectedThumbnail][this.GetSelectedImage].Length; index++)
            {
                unknown &= this.Data[this.GetSelectedThumbnail][this.GetSelectedImage][index].IsUnknown;
            }

            return unknown;
        }
    }

    /// <summary>
    /// True if selected image is movie.
    /// </summary>
    public bool IsSelectedMovie
    {
        // Like the file getters, the movie flag comes from the cell's first entry only.
        get { return this.Data[this.GetSelectedThumbnail][this.GetSelectedImage][0].IsMovie; }
    }

    /// <summary>
    /// Get all data that is neither unknown nor movie.
    /// </summary>
    public List<T> GetAvailableImageData
    {
        get
        {
            if (this._getAvailableImageData == null)
            {
                // Flattens every page, cell and entry in dictionary enumeration order, keeping
                // those that are neither unknown nor movie; GetNextDataInGroupByFileName takes its
                // next-in-group order from this list.
                this._getAvailableImageData = new List<T>();
                foreach (KeyValuePair<Transform, Dictionary<Transform, T[]>> thumbnail in this.Data)
                {
                    foreach (KeyValuePair<Transform, T[]> image in thumbnail.Value)
                    {
                        for (int index = 0; index < image.Value.Length; index++)
                        {
                            if (!image.Value[index].IsUnknown && !image.Value[index].IsMovie)
                            {
                                this._getAvailableImageData.Add(image.Value[index]);
                            }
                        }
                    }
                }
            }

            return this._getAvailableImageData;
        }
    }

    /// <summary>
    /// Get all thumbnails.
    /// </summary>
    public Transform[] GetAllThumbnails
    {
        get
        {
            if (this._getAllThumbnails == null)
            {
                this._getAllThumbnails = this.ThumbnailCollection.Keys.ToArray();
            }

            return this._getAllThumbnails;
        }
    }

    /// <summary>
    /// Get all images in all thumbnails.
    /// </summary>
    public tk2dSprite[] GetAllImages
    {
        get
        {
            if (this._getAllImages == null)
            {
                // For each page, takes the children returned by GetOnlyRenderChild, converts each
                // with TK2DSprite, and concatenates the results page by page.
                this._getAllImages = this.GetAllThumbnails.SelectMany(th => th.GetOnlyRenderChild().Select(child => child.TK2DSprite())).ToArray();
            }

            return this._getAllImages;
        }
    }

    /// <summary>
    /// Get number of all thumbnails.
    /// </summary>
    public int GetAllThumbnailCount
    {
        get { return this.GetAllThumbnails.Length; }
    }

    private Transform GetSelectedThumbnail
    {
        // Resolves the page through the cached key array, so the index follows the order of
        // GetAllThumbnails.
        get { return this.GetAllThumbnails[this.SelectedThumbnailIndex]; }
    }

    /// <summary>
    /// Get selected image.
    /// </summary>
    public Transform GetSelectedImage
    {
        get { return this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, this.SelectedColumnIndex]; }
    }

    public int SelectedThumbnailIndex
    {
        get
        {
            return this._selectedThumbnailIndex;
        }

        private set
        {
            // Wraps only the exact values count and -1 to 0 and count-1, so callers must step by
            // one; with 3 pages, 3 becomes 0 and -1 becomes 2, while 5 would be stored unchanged.
            this._selectedThumbnailIndex = value == this.GetAllThumbnailCount ? 0 : value == -1 ? this.GetAllThumbnailCount - 1 : value;
        }
    }

    public int SelectedRowIndex
    {
        get
        {
            return this._selectedRowIndex;
        }

        set
        {
            // Uses the same single-step wrap as the page index, over NumberOfRow.
            this._selectedRowIndex = value == this.NumberOfRow ? 0 : value == -1 ? this.NumberOfRow - 1 : value;
        }
    }

    public int SelectedColumnIndex
    {
        get
        {
            return this._selectedColumnIndex;
        }

        set
        {
            // Uses the same single-step wrap, over NumberOfColumn.
            this._selectedColumnIndex = value == this.NumberOfColumn ? 0 : value == -1 ? this.NumberOfColumn - 1 : value;
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Create thumbnail data that depend on parameters from input.
    /// </summary>
    /// <param name="t">Data of thumbnail.</param>
    /// <param name="distanceOfEachThumbnail">Distance of each thumbnail's position.</param>
    /// <param name="leftToRight">If true, create thumbnail's images order left to right. Else, create order top to bottom.</param>
    /// <param name="numberOfRow">Number of row of thumbnail.</param>
    /// <param name="numberOfColumn">Number of column of thumbnail.</param>
    /// <param name="sortByGroup">If true, input array will be sort before create.</param>
    public void Create(T[] t, float distanceOfEachThumbnail, bool leftToRight, int numberOfRow, int numberOfColumn, bool sortByGroup)
    {
        // Distinct group names in order of first appearance; in group mode each name fills one
        // cell instead of each entry.
        string[] groups = t.Select(te => te.Group).Distinct().ToArray();
        int numberOfTexture = sortByGroup ? groups.Length : t.Length;
        // Ceiling division: 10 entries with 4 cells per page gives 10/4 = 2, plus 1 for the
        // remainder, so 3 pages.
        int numberOfThumbnail = (numberOfTexture / this.NumberOfImageInAThumbnail) + (numberOfTexture % this.NumberOfImageInAThumbnail == 0 ? 0 : 1);
        float nextPosition = 0f;

        // Layout settings are stored before the loop because the row and column counts size each
        // page's grid.
        this.DistanceOfEachThumbnail = distanceOfEachThumbnail;
        this.NumberOfColumn = numberOfColumn;
        this.NumberOfRow = numberOfRow;

        // groupIndex and count are declared with the page loop, so they keep advancing across
        // pages and each cell receives the next entry or group.
        for (int numIndex = 0, groupIndex = 0, count = 0; numIndex < numberOfThumbnail; numIndex++)
        {
            // Each page is a fresh clone of the template, placed under the parent at x = 0, d, 2d
            // and so on, with local z -1.
            Transform copyItem = UnityEngine.Object.Instantiate(this.ThumbnailItem) as Transform;
            Transform[,] imgCollect = new Transform[this.NumberOfRow, this.NumberOfColumn];
            Dictionary<Transform, T[]> thumbnailCollect = new Dictionary<Transform, T[]>();

            copyItem.parent = this.ThumbnailParent;
            copyItem.LocalPosition(nextPosition, 0f, -1f);
            nextPosition += this.DistanceOfEachThumbnail;

            // Only the final page can have fewer entries than cells, and its trailing cells get
            // their renderer turned off; with 2 entries left and 4 cells, children 3 and 2 are
            // disabled.
            if (numberOfTexture < this.NumberOfImageInAThumbnail)
            {
                for (int otherIdx = this.NumberOfImageInAThumbnail - 1; otherIdx > numberOfTexture - 1; otherIdx--)
                {
                    copyItem.GetChild(otherIdx).SetRenderer(false);
                }
            }

            // Remaining entry count; it reaches zero or below after the last page.
            numberOfTexture -= this.NumberOfImageInAThumbnail;

            // Adds T components by child index for as many children as GetOnlyRenderChild yields
            // for this clone.
            for (int renderIdx = 0; renderIdx < copyItem.GetOnlyRenderChild().Count(); renderIdx++)
            {
                if (!sortByGroup)
                {
                    // Copies every IThumbnail field of entry t[count] onto a new component on this
                    // cell instead of reusing the input object.
                    IThumbnail setValue = copyItem.GetChild(renderIdx).AddComponent<T>() as IThumbnail;
                    setValue.FileName = t[count].FileName;
                    setValue.ID = t[count].ID;
                    setValue.ImageFile = t[count].ImageFile;
                    setValue.IsMovie = t[count].IsMovie;
                    setValue.IsUnknown = t[count].IsUnknown;
                    setValue.SoundFile = t[count].SoundFile;
                    setValue.MessageFile = t[count].MessageFile;
                    setValue.Thumbnail = t[count].Thumbnail;
                    setValue.Group = t[count].Group;
                }
                else
                {
                    // In group mode, every entry whose Group matches the current group name gets
                    // its own T on the same cell, in input order, so one cell can carry several
                    // entries.
                    t.Select(te => te).Where(te => te.Group == groups[groupIndex]).ToList().ForEach(te =>
                    {
                        IThumbnail setValue = copyItem.GetChild(renderIdx).AddComponent<T>() as IThumbnail;
                        setValue.FileName = te.FileName;
                        setValue.ID = te.ID;
                        setValue.ImageFile = te.ImageFile;
                        setValue.IsMovie = te.IsMovie;
                        setValue.IsUnknown = te.IsUnknown;
                        setValue.SoundFile = te.SoundFile;
                        setValue.MessageFile = te.MessageFile;
                        setValue.Thumbnail = te.Thumbnail;
                        setValue.Group = te.Group;
                    });
                }

                groupIndex++;
                count++;
            }

            // inset counts cells in column-major order, which gives the top-to-bottom mapping when
            // leftToRight is false.
            int inset = 0;

            for (int col = 0; col < this.NumberOfColumn; col++)
            {
                for (int row = 0; row < this.NumberOfRow; row++)
                {
                    int index = inset;

                    if (leftToRight)
                    {
                        // Row-major mapping: with 2 rows and 3 columns, cell [1,0] is child 3 here
                        // but child 1 in top-to-bottom order.
                        index = col + (row * this.NumberOfColumn);
                    }

                    imgCollect[row, col] = copyItem.GetChild(index);
                    // Stores the T components this cell received above as its data array.
                    T[] ts = imgCollect[row, col].GetComponents<T>();
                    thumbnailCollect.Add(imgCollect[row, col], ts);

                    inset++;
                }
            }

            // Registers the page in both lookups under the same key, which the selection and
            // cursor members depend on.
            this.ThumbnailCollection.Add(copyItem, imgCollect);
            this.Data.Add(copyItem, thumbnailCollect);
        }

        // The last page key's x becomes the right edge and its negation the left edge; with 3
        // pages and spacing 10 these are 20 and -20. This read also fills the GetAllThumbnails
        // cache.
        this.LastRightPosition = (int)this.GetAllThumbnails.Last().localPosition.x;
        this.LastLeftPosition = -this.LastRightPosition;
    }

    /// <summary>
    /// Move a thumbnail to left in parent thumbnail.
    /// </summary>
    /// <param name="completedAction">Action will call when complete all tween thumbnail.</param>
    public void MoveThumbnailToLeft(System.Action completedAction)
    {
        // GuideButton stays disabled until the last tween's oncomplete re-enables it.
        GuideButton.IsEnable = false;

        // A page sitting at the left edge is first moved to x = +spacing so it slides in again
        // from the right, which gives the strip its wraparound.
        Transform insetThumbnail = this.GetAllThumbnails.FirstOrDefault(th => (int)th.localPosition.x == this.LastLeftPosition);
        if (insetThumbnail != null)
        {
            insetThumbnail.LocalPosition(this.DistanceOfEachThumbnail, 0f, -1f);
        }

        // Sorted right to left, each page tweens over one second to its left neighbour's x, and
        // the leftmost page moves one spacing further left.
        Transform[] allThumbnails = this.GetAllThumbnails.OrderByDescending(th => th.localPosition.x).ToArray();
        for (int index = 0; index < allThumbnails.Length - 1; index++)
        {
            iTween.MoveTo(allThumbnails[index].gameObject, iTween.Hash("x", allThumbnails[index + 1].localPosition.x, "islocal", true, "time", 1));
        }

        // Only the last tween has oncomplete, which runs completedAction, then re-validates the
        // cursor on the new page, then re-enables GuideButton.
        iTween.MoveTo(allThumbnails[allThumbnails.Length - 1].gameObject, iTween.Hash("x", allThumbnails[allThumbnails.Length - 1].localPosition.x - this.DistanceOfEachThumbnail, "islocal", true, "time", 1, "oncomplete", new System.Action(() =>
        {
            completedAction();
            this.CheckAvailableItemForCursor();
            GuideButton.IsEnable = true;
        })));

        // The index updates at once, before the slide ends. Trace with pages 0, 1, 2 at 0, 10, 20
        // and selection 0: after one call they sit at -10, 0, 10 and index 1 is at 0. After two
        // more calls (the third moves page 0 from -20 to 10 first), page 0 is back at 0 and the
        // index has wrapped to 0.
        this.SelectedThumbnailIndex += 1;
    }

    /// <summary>
    /// Move a thumbnail to left in parent thumbnail without sliding effect.
    /// </summary>
    public void MoveThumbnailToLeftWithoutSliding()
    {
        Transform insetThumbnail = this.GetAllThumbnails.FirstOrDefault(th => (int)th.localPosition.x == this.LastLeftPosition);
        if (insetThumbnail != null)
        {
            insetThumbnail.LocalPosition(this.DistanceOfEachThumbnail, 0f, -1f);
        }

        Transform[] allThumbnails = this.GetAllThumbnails.OrderByDescending(th => th.localPosition.x).ToArray();
        for (int index = 0; index < allThumbnails.Length - 1; index++)
        {
            // Same reshuffle without tweens: in descending order, each page takes the world
            // position of the next page, which has not been moved yet when it is read.
            allThumbnails[index].transform.position = allThumbnails[index + 1].transform.position;
        }

        Vector3 org = allThumbnails[allThumbnails.Length - 1].transform.position;
        // The last page steps one spacing left; no callback or cursor check runs in this variant.
        allThumbnails[allThumbnails.Length - 1].transform.position = new Vector3(org.x - this.DistanceOfEachThumbnail, org.y, org.z);

        this.SelectedThumbnailIndex += 1;
    }

    /// <summary>
    /// Move a thumbnail to right in parent thumbnail.
    /// </summary>
    /// <param name="completedAction">Action will call when complete all tween thumbnail.</param>
    public void MoveThumbnailToRight(System.Action completedAction)
    {
        GuideButton.IsEnable = false;

        // Mirrors MoveThumbnailToLeft: a page at the right edge jumps to x = -spacing, pages slide
        // one step right in ascending order, and the index decreases with wrap.
        Transform insetThumbnail = this.GetAllThumbnails.FirstOrDefault(th => (int)th.localPosition.x == this.LastRightPosition);
        if (insetThumbnail != null)
        {
            insetThumbnail.LocalPosition(-this.DistanceOfEachThumbnail, 0f, -1f);
        }

        Transform[] allThumbnails = this.GetAllThumbnails.OrderBy(th => th.localPosition.x).ToArray();
        for (int index = 0; index < allThumbnails.Length - 1; index++)
        {
            iTween.MoveTo(allThumbnails[index].gameObject, iTween.Hash("x", allThumbnails[index + 1].localPosition.x, "islocal", true, "time", 1));
        }

        iTween.MoveTo(allThumbnails[allThumbnails.Length - 1].gameObject, iTween.Hash("x", allThumbnails[allThumbnails.Length - 1].localPosition.x + this.DistanceOfEachThumbnail, "islocal", true, "time", 1, "oncomplete", new System.Action(() =>
        {
            completedAction();
            this.CheckAvailableItemForCursor();
            GuideButton.IsEnable = true;
        })));

        this.SelectedThumbnailIndex -= 1;
    }

    /// <summary>
    /// Move a thumbnail to right in parent thumbnail without sliding effect.
    /// </summary>
    public void MoveThumbnailToRightWithoutSliding()
    {
        // Mirrors MoveThumbnailToLeftWithoutSliding, shifting right and decreasing the index.
        Transform insetThumbnail = this.GetAllThumbnails.FirstOrDefault(th => (int)th.localPosition.x == this.LastRightPosition);
        if (insetThumbnail != null)
        {
            insetThumbnail.LocalPosition(-this.DistanceOfEachThumbnail, 0f, -1f);
        }

        Transform[] allThumbnails = this.GetAllThumbnails.OrderBy(th => th.localPosition.x).ToArray();
        for (int index = 0; index < allThumbnails.Length - 1; index++)
        {
            allThumbnails[index].transform.position = allThumbnails[index + 1].transform.position;
        }

        Vector3 org = allThumbnails[allThumbnails.Length - 1].transform.position;
        allThumbnails[allThumbnails.Length - 1].transform.position = new Vector3(org.x + this.DistanceOfEachThumbnail, org.y, org.z);

        this.SelectedThumbnailIndex -= 1;
    }

    /// <summary>
    /// Move cursor to a column left of current cursor's position.
    /// </summary>
    public void MoveCursorToLeft()
    {
        // The setter wraps column -1 to the last column; if that cell is hidden, the row is
        // scanned from the rightmost column for an enabled cell, and CheckAvailableItemForCursor
        // handles the case where none is found.
        this.SelectedColumnIndex -= 1;
        if (!this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, this.SelectedColumnIndex].renderer.enabled)
        {
            for (int index = this.NumberOfColumn - 1; index >= 0; index--)
            {
                if (this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, index].renderer.enabled)
                {
                    this.SelectedColumnIndex = index;
                    break;
                }
            }
        }

        this.CheckAvailableItemForCursor();
    }

    /// <summary>
    /// Move cursor to a column right of current cursor's position.
    /// </summary>
    public void MoveCursorToRight()
    {
        // Stepping right onto a hidden cell, such as past the last filled cell of a partial page,
        // wraps to column 0 instead of searching.
        this.SelectedColumnIndex += 1;
        if (!this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, this.SelectedColumnIndex].renderer.enabled)
        {
            this.SelectedColumnIndex = 0;
        }

        this.CheckAvailableItemForCursor();
    }

    /// <summary>
    /// Move cursor to a row over of current cursor's position.
    /// </summary>
    public void MoveCursorUp()
    {
        // Up mirrors left over rows: a hidden target makes the column be scanned from the bottom
        // row upward.
        this.SelectedRowIndex -= 1;
        if (!this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, this.SelectedColumnIndex].renderer.enabled)
        {
            for (int index = this.NumberOfRow - 1; index >= 0; index--)
            {
                if (this.ThumbnailCollection[this.GetSelectedThumbnail][index, this.SelectedColumnIndex].renderer.enabled)
                {
                    this.SelectedRowIndex = index;
                    break;
                }
            }
        }

        this.CheckAvailableItemForCursor();
    }

    /// <summary>
    /// Move cursor to a row below of current cursor's position.
    /// </summary>
    public void MoveCursorDown()
    {
        // Down mirrors right: a hidden target sends the cursor to row 0.
        this.SelectedRowIndex += 1;
        if (!this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, this.SelectedColumnIndex].renderer.enabled)
        {
            this.SelectedRowIndex = 0;
        }

        this.CheckAvailableItemForCursor();
    }

    /// <summary>
    /// Check all available item for cursor movement
    /// </summary>
    private void CheckAvailableItemForCursor()
    {
        // When the selected cell is hidden, for example after paging onto a partial last page,
        // this picks the last enabled cell instead.
        if (!this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, this.SelectedColumnIndex].renderer.enabled)
        {
            int column = this.NumberOfColumn - 1;
            int row = this.NumberOfRow - 1;
            bool found = false;

            // Compares the world y of the first two cells to infer the order. If cell 0 is above
            // cell 1, columns are scanned from the last and rows within each from the bottom.
            // Otherwise rows are scanned from the last and columns within each from the right. The
            // page needs at least two children.
            if ((int)this.GetSelectedThumbnail.GetChild(0).position.y > (int)this.GetSelectedThumbnail.GetChild(1).position.y)
            {
                for (; column >= 0; column--)
                {
                    row = this.NumberOfRow - 1;
                    for (; row >= 0; row--)
                    {
                        if (this.ThumbnailCollection[this.GetSelectedThumbnail][row, column].renderer.enabled)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (; row >= 0; row--)
                {
                    column = this.NumberOfColumn - 1;
                    for (; column >= 0; column--)
                    {
                        if (this.ThumbnailCollection[this.GetSelectedThumbnail][row, column].renderer.enabled)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }

            // If no cell is enabled, both indices end at -1, which the setters wrap to the last
            // row and column.
            this.SelectedColumnIndex = column;
            this.SelectedRowIndex = row;
        }

        Vector3 cursorPos = this.ThumbnailCollection[this.GetSelectedThumbnail][this.SelectedRowIndex, this.SelectedColumnIndex].transform.position;
        // The cursor takes the cell's world x and y, with z fixed at -2.
        this.Cursor.position = new Vector3(cursorPos.x, cursorPos.y, -2f);
    }

    /// <summary>
    /// Set active state of all thumbnails except the selected one.
    /// </summary>
    /// <param name="value">Active state.</param>
    public void SetActiveUnselectedThumbnail(bool value)
    {
        // Compares by reference against the selected page, so every other page is toggled.
        Transform[] allThumbnailButSelected = this.GetAllThumbnails.Where(t => t != this.GetSelectedThumbnail).ToArray();
        for (int index = 0; index < allThumbnailButSelected.Length; index++)
        {
            allThumbnailButSelected[index].SetActive(value);
        }
    }

    /// <summary>
    /// Get first available data from input image, first data that is not unknown. If none, this will get first underlying data.
    /// </summary>
    public TResult GetFirstAvailableDataFrom<TResult>(Transform img, Func<T, TResult> selector)
    {
        // Searches pages in key order for the one owning img. Returns the selector on its first
        // entry that is not unknown, otherwise on its first entry, and default(TResult) when no
        // page contains img.
        for (int thumbnailIndex = 0; thumbnailIndex < this.GetAllThumbnailCount; thumbnailIndex++)
        {
            if (this.Data[this.GetAllThumbnails[thumbnailIndex]].ContainsKey(img))
            {
                T[] ts = this.Data[this.GetAllThumbnails[thumbnailIndex]][img];
                for (int dataIndex = 0; dataIndex < ts.Length; dataIndex++)
                {
                    if (!ts[dataIndex].IsUnknown)
                    {
                        return selector(ts[dataIndex]);
                    }
                }

                return selector(ts[0]);
            }
        }

        return default(TResult);
    }

    /// <summary>
    /// Get next data in underlying by comparing file name.
    /// </summary>
    public T GetNextDataInGroupByFileName(string fileName)
    {
        // Takes the group of the first available entry with this file name (LINQ First throws if
        // there is none), then lists that group's available entries in GetAvailableImageData
        // order.
        T[] group = this.GetAvailableImageData.Where(d => d.Group == this.GetAvailableImageData.First(da => da.FileName == fileName).Group).ToArray();

        if (group.Length > 1)
        {
            // Steps to the entry after the match and wraps; in a group of 3, a match at index 2
            // returns index 0.
            int next = group.FindIndex(d => d.FileName == fileName) + 1;
            if (next == group.Length)
            {
                next = 0;
            }

            return group[next];
        }

        // A group with a single available entry has no next entry, so null is returned.
        return null;
    }

    #endregion Methods
}

}   // Scene.BonusMenu.
