/*
 * Sets one alpha value on the sprites, text meshes and static sprite batches found among its
 * GameObject's children, keeping each colour's RGB; ScreenMenuSlider attaches it to every object
 * it moves.
 */
using UnityEngine;

namespace Scene.OptionMenu {
    public class ScreenComponentFade : MonoBehaviour {

        private Transform transform_obj_ = null;

        void Awake()
        {
            transform_obj_ = this.transform;
        }

        void Start()
        {
        }

        private void ChangeAlpha(float alpha)
        {
            ScriptHelper.EnumerateTransformChildren(transform_obj_, (Transform child)=>
                                                    {
                    tk2dBaseSprite sprite = child.GetComponent<tk2dBaseSprite>();
                if(sprite!=null)
                {
                    sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
                }
                tk2dTextMesh text = child.GetComponent<tk2dTextMesh>();
                if(text!=null)
                {    
                    text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
                }
                tk2dStaticSpriteBatcher spriteBatcher = child.GetComponent<tk2dStaticSpriteBatcher>();
                if(spriteBatcher!=null)
                {
                    // Batched sprites are data held by the batcher, so their alphas are changed in
                    // place and Build is called afterwards so the batch reflects them.
                    tk2dBatchedSprite[] sprites = spriteBatcher.batchedSprites;
                    for(int i = sprites.Length-1;i>=0;--i)
                    {
                        sprites[i].color.a = alpha;
                    }
                    spriteBatcher.Build();
                }
            });
        }


        private void DestroyComponent()
        {
            // Removes only this component; the GameObject and its children stay.
            Component.Destroy(this);
        }
    }

}
