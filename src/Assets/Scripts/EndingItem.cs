/*
 * Fills one ending-list entry: the setters swap the chapter label sprite and caption, and
 * CreateStar instantiates StarNumber copies of the star prefab in a row under star_. The new
 * sprites are kept in StarList so that other code can recolor them. StarNumber must be set before
 * CreateStar, because CreateStar reads its loop count from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndingItem : MonoBehaviour
{
    #region Variable
    public tk2dSprite chapter_label_;
    public tk2dTextMesh chapter_label_text;
    public Transform star_;
    public float height_;
    public float width_;

    [SerializeField]
    private float start_size_x_;
    [SerializeField]
    private float start_pos_;
    [SerializeField]
    private float space_ = 0.40f;
    [SerializeField]
    private GameObject start_prefab_;
    [SerializeField]
    private int star_num_;
    private List<tk2dSprite> stars_list_ = new List<tk2dSprite>();
    #endregion

    #region Variable Accessor
    public string ChapterLabel
    {
        set
        {
            chapter_label_.spriteId = chapter_label_.GetSpriteIdByName(value);
         
        }
    }
    public string ChapterLabelText
    {
        set
        {
            chapter_label_text.text = value;
              
        }
    }
    public void CreateStar()
    {
        float x = 0;
        for (int i = 0; i < StarNumber; i++)
        {
            GameObject obj = Instantiate(start_prefab_,Vector3.zero,Quaternion.identity) as GameObject;
            obj.transform.parent = star_.transform;
            // Stars sit at a fixed pitch along local x. For example, start_pos_ 0, start_size_x_
            // 0.5 and space_ 0.4 put star 2 at x 1.8. Each call appends to stars_list_, so stars
            // from earlier calls stay in the list.
            x = start_pos_ + i*(start_size_x_ + space_);
            obj.transform.localPosition = new Vector3(x, 0.0f, star_.localPosition.z);
            stars_list_.Add(obj.GetComponent<tk2dSprite>());
        }
    }
    public int StarNumber
    {
        get { return star_num_; }
        set { star_num_ = value; }
    }
    public List<tk2dSprite> StarList
    {
        get { return stars_list_; }
    }
    #endregion

}
