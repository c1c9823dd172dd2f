/*
 * Owns the title scene's pages and backgrounds. Awake creates one menu per prefab name and one
 * background per sprite name, shows only the starting pair, and parks the rest at
 * hidding_position. SwitchToPage runs a coroutine that slides and fades the outgoing page and
 * background out, waits next_page_delay, then slides and fades the incoming ones in. is_switching
 * stays true throughout, so page scripts ignore input. The static start indices let a script
 * choose which page appears on the next scene load; Initialize reads them and then resets them to
 * 0.
 */
using System.Collections;
using UnityEngine;

namespace Scene.Title
{
    public class PageSwitcher : MonoBehaviour
    {
        [SerializeField]
        private string[] menu_names;

        [SerializeField]
        private string[] backgrounds;

        [SerializeField]
        private Transform bg_container;

        [SerializeField]
        private Transform page_container;

        /// <summary>
        /// Duration in seconds of every slide and fade, and also the final wait before is_switching
        /// clears.
        /// </summary>
        [SerializeField]
        private float fading_time = 0.5f;

        [SerializeField]
        private float next_page_delay = 0.5f;

        /// <summary>
        /// Local position that hidden pages and backgrounds are parked at and slid out towards.
        /// </summary>
        [SerializeField]
        private Vector3 hidding_position;

        private GameObject[] menus;

        private tk2dSprite[] bgs;

        private int previous_page_index;

        private int current_page_index;

		private int previous_bg_index;
		
        private int current_bg_index;

        private bool is_switching;

        /// <summary>
        /// Read once in Initialize and then reset to 0, so StartFirstPage must be called again
        /// before the next scene load to start anywhere else.
        /// </summary>
        public static int start_page_index = 0;

        public static int start_bg_index = 0;


        public bool IsSwitching
        {
            get
            {
                return is_switching;
            }
        }

        private void Awake()
        {
            Initialize();
        }

        private void Start()
        {
        }

        /// <summary>
        /// A request for the page already shown is dropped, even if bg_index differs.
        /// </summary>
        public void SwitchToPage(int page_index, int bg_index)
		{
			if(page_index == current_page_index)
			{
				return;
			}

			StartCoroutine(WaitSwitchingToPage(page_index, bg_index));
		}

        /// <summary>
        /// Keeps the current background, so only the page changes.
        /// </summary>
        public void SwitchToPage(int page_index)
		{
			if(page_index == current_page_index)
			{
				return;
			}

			StartCoroutine(WaitSwitchingToPage(page_index, current_bg_index));
		}

        /// <summary>
        /// Takes next_page_delay plus fading_time in all, 1 second with the defaults. The previous
        /// and current indices live in fields, and the tween callbacks read those fields at the
        /// moment they run.
        /// </summary>
        private IEnumerator WaitSwitchingToPage(int page_index, int bg_index)
        {
            is_switching = true;

            previous_page_index = current_page_index;
            current_page_index = page_index; 

            previous_bg_index = current_bg_index;
            current_bg_index = bg_index;
			
			// Hides the old page's highlight before it fades; DontRequireReceiver lets pages
			// without a MeshSelection ignore the message.
			menus[previous_page_index].BroadcastMessage("DisplaySelection", false, SendMessageOptions.DontRequireReceiver);

            if (previous_bg_index != current_bg_index)
            {
                // The old background slides to the hidden position while its alpha tweens from 1
                // to 0, and it is deactivated once the fade completes.
                iTween.MoveTo(bgs[previous_bg_index].gameObject, iTween.Hash("position", hidding_position, "time", fading_time, "islocal", true));
                iTween.ValueTo(bgs[previous_bg_index].gameObject, iTween.Hash("from", 1.0, "to", 0.0, "time", fading_time,
                    "onupdate", (System.Action<float>)((float alpha) =>
                    {
                        var color = bgs[previous_bg_index].color; color.a = alpha; bgs[previous_bg_index].color = color;
                    }),
                    "oncomplete", (System.Action)(() =>
                    {
                        bgs[previous_bg_index].gameObject.SetActive(false);
                    })
                    ));
            }

			if(previous_page_index != current_page_index)
			{
                // The old page does the same, fading the alpha of all its child sprites.
                iTween.MoveTo(menus[previous_page_index], iTween.Hash("position", hidding_position, "time", fading_time, "islocal", true));
                iTween.ValueTo(menus[previous_page_index], iTween.Hash("from", 1.0, "to", 0.0, "time", fading_time,
                    "onupdate", (System.Action<float>)((float alpha) => { SpriteHelper.ChangeChildrenAlpha(menus[previous_page_index].transform, alpha); }),
                    "oncomplete", (System.Action)(() => { menus[previous_page_index].SetActive(false); })
                    ));
			}

            // Wait for next page.
            yield return new WaitForSeconds(next_page_delay);

            if (previous_bg_index != current_bg_index)
            {
                // Alpha is zeroed before activation so the background does not flash at full
                // opacity for a frame.
                SpriteHelper.ChangeChildrenAlpha(bgs[current_bg_index].transform, 0.0f);

                bgs[current_bg_index].gameObject.SetActive(true);

                iTween.MoveTo(bgs[current_bg_index].gameObject, iTween.Hash("position", Vector3.zero, "time", fading_time, "islocal", true));
                iTween.ValueTo(bgs[current_bg_index].gameObject, iTween.Hash("from", 0.0, "to", 1.0, "time", fading_time,
                    "onupdate", (System.Action<float>)((float alpha) =>
                    {
                        var color = bgs[current_bg_index].color; color.a = alpha; bgs[current_bg_index].color = color;
                    })));
            }

            if (previous_page_index != current_page_index)
            {
                var next_menu = menus[current_page_index];
                
                next_menu.SetActive(true);

                // The highlight stays off during the fade-in and is turned on only in oncomplete,
                // once the page is fully visible.
                next_menu.BroadcastMessage("DisplaySelection", false, SendMessageOptions.DontRequireReceiver);

                SpriteHelper.ChangeChildrenAlpha(next_menu.transform, 0.0f);

                iTween.MoveTo(menus[current_page_index], iTween.Hash("position", Vector3.zero, "time", fading_time, "islocal", true));
                iTween.ValueTo(menus[current_page_index], iTween.Hash("from", 0.0, "to", 1.0, "time", fading_time,
                    "onupdate", (System.Action<float>)((float alpha) => { SpriteHelper.ChangeChildrenAlpha(menus[current_page_index].transform, alpha); }),
                    "oncomplete", (System.Action)(() => { menus[current_page_index].BroadcastMessage("DisplaySelection", true, SendMessageOptions.DontRequireReceiver); })
                    ));
            }

            yield return new WaitForSeconds(fading_time);

            // Cleared only after the fade-in has had fading_time to finish.
            is_switching = false;
        }

        private void Initialize()
        {
            is_switching = false;

            // Initialize page index.
            current_page_index = start_page_index;

            current_bg_index = start_bg_index;

            // Reset page index to default value.
            StartFirstPage(0, 0);

            // Load prefabs from resource.
            {
                // Menu prefabs are loaded from Resources by name. Each instance gets a Page
                // pointing back here, which is how page scripts reach this switcher through
                // GetComponent<Page>().
                int max_count = menu_names.Length;
                menus = new GameObject[max_count];
                for (int index = 0; index < max_count; ++index)
                {
                    var menu_prefab = Resources.Load<GameObject>(menu_names[index]);

                    var menu_object = Instantiate(menu_prefab, Vector3.zero, Quaternion.identity) as GameObject;

                    menu_object.name = menu_prefab.name;

                    menu_object.transform.parent = page_container;

                    var page = menu_object.AddComponent<Page>(); page.page_switcher = this;

                    // Only the starting page stays active; the others are parked hidden and
                    // inactive until SwitchToPage brings them in.
                    if (index != current_page_index)
                    {
                        menu_object.transform.localPosition = hidding_position;
                        menu_object.SetActive(false);
                    }

                    menus[index] = menu_object;
                }

                // Load background prefab.
                var background_prefab = Resources.Load<tk2dSprite>("Title/Background");
                // Every background is an instance of the same prefab with its sprite set by name;
                // the starting one is placed at local zero and the rest are parked hidden.
                max_count = backgrounds.Length;
                bgs = new tk2dSprite[max_count];
                for (int index = 0; index < max_count; ++index)
                {
                    var bg_object = Instantiate(background_prefab, Vector3.zero, Quaternion.identity) as tk2dSprite;

                    bg_object.name = backgrounds[index];

                    bg_object.transform.parent = bg_container;
					
                    bg_object.SetSprite(backgrounds[index]);

                    if (index != current_bg_index)
                    {
                        bg_object.transform.localPosition = hidding_position;
                        bg_object.gameObject.SetActive(false);
                    }
                    else
                    {
                        bg_object.transform.localPosition = Vector3.zero;
                    }

                    bgs[index] = bg_object;
                }
            }
        }

        /// <summary>
        /// Sets which page and background the next Initialize starts with.
        /// </summary>
        public static void StartFirstPage(int page_index, int bg_index)
        {
            start_page_index = page_index;

            start_bg_index = bg_index;
        }
    }
}
