using UnityEngine;

namespace Scene.OptionMenu
{
    public class MyScrollBar : MonoBehaviour
    {
        #region Variable
        public Transform nob_bar_;
        #endregion
        void Start()
        {
        }

        void Update()
        {
        }
    }
}
