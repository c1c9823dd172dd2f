/*
 * Links a page object to the PageSwitcher that created it.
 */
using UnityEngine;

namespace Scene.Title
{
    public class Page : MonoBehaviour
    {
        public PageSwitcher page_switcher;
    }
}
