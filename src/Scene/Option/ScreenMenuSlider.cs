/*
 * Slides groups of menu objects between three local positions each, using iTween moves: a start-in
 * spot, an on-screen stand-by spot and an end-out spot. Groups are sorted by GroupIndex and all
 * start together, but group i of n runs for (i+1)/n of the total time, so later groups arrive
 * later and the last ends exactly as the total time does. Start snaps everything to its start-in
 * spot, waits out any level-load fade and then slides in; StartScreenPageOutGroup slides out the
 * same way. IsTransiting stays true from the start of either slide until its completed event has
 * been raised.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
namespace Scene.OptionMenu {
    public class ScreenMenuSlider : MonoBehaviour {
         /// <summary>
         /// One moved object with its three local positions, set in the inspector or through the
         /// constructor.
         /// </summary>
         [System.Serializable]
        public class TransitionObject {
            //オブジェクトの親のプロパティ
            public TransitionObject(Transform transform_obj_, Vector3 start_in_position_, Vector3 stand_by_position_,Vector3 end_out_position_) {
                this.transform_obj_        = transform_obj_;
                this.start_in_position_    = start_in_position_;
                this.stand_by_position_    = stand_by_position_;
                this.end_out_position_     = end_out_position_;
            }

            public Transform TransformObject {
                get {
                    return transform_obj_;
                }
                set {
                    transform_obj_ = value;
                }
            }

            public Vector3 StartInPosition {
                get {
                    return start_in_position_;
                }
                set {
                    start_in_position_ = value;
                }
            }

            public Vector3 StandByPosition {
                get {
                    return stand_by_position_;
                }
                set {
                    stand_by_position_ = value;
                }
            }

            public Vector3 EndOutPosition {
                get {
                    return end_out_position_;
                }
                set {
                    end_out_position_ = value;
                }
            }
            //オブジェクトを制御
            [SerializeField]
            private Transform transform_obj_ = null;

            [SerializeField]
            private Vector3 start_in_position_ = Vector3.zero;
            [SerializeField]
            private Vector3 stand_by_position_ = Vector3.zero;
            [SerializeField]
            private Vector3 end_out_position_ = Vector3.zero;       
        }

        /// <summary>
        /// A set of objects that move with one shared duration; GroupIndex fixes the group's place
        /// in the order, and MoveTime is recomputed on every slide.
        /// </summary>
        [System.Serializable]
        public class TransitionObjectsGroup {
            public TransitionObjectsGroup (int group_index_ ) {
                this.group_index_ = group_index_;
            }
            /// <summary>
            /// Vector3型のデータを格納し、 TransitionObject groupの中で管理
            /// </summary>
            public TransitionObjectsGroup AddTransitonObjectGroup (TransitionObject transiotn_object_) {
                // Returns the group itself so several additions can be chained.
                transition_group_list_.Add(transiotn_object_);
                return this;
            }

            public int GroupIndex {
                get {
                    return group_index_;
                }
            }

            public float MoveTime {
                get {
                    return move_time_;
                }
                set {
                    move_time_ =value;
                }
            }
            
            public TransitionObject[] TransiotnObjects {
                get {
                    // Builds a new array on each call, so changing the array does not change the
                    // group, though its elements are the same TransitionObject instances.
                    return transition_group_list_.ToArray();
                }
            }

            [SerializeField]
            private int group_index_ = 0;
            [SerializeField]
            private float move_time_ = 0.0f;
            [SerializeField]
            private List<TransitionObject> transition_group_list_ = new List<TransitionObject>();
        }

        public delegate void OnScreenPageSliding();
        /// <summary>
        /// A slide-in raises SlidingIn at its start and SlidingInCompleted after in_seconds_; a
        /// slide-out raises SlidingOut and then SlidingOutCompleted after out_seconds_.
        /// </summary>
        public event OnScreenPageSliding OnScreenPageSlidingInCompleted;
        public event OnScreenPageSliding OnScreenPageSlidingOutCompleted;
        public event OnScreenPageSliding OnScreenPageSlidingIn;
        public event OnScreenPageSliding OnScreenPageSlidingOut;
        /// <summary>
        /// Filled in the inspector and reordered by GroupIndex at the start of each slide.
        /// </summary>
        public List<TransitionObjectsGroup> menu_objects_transiton_group_;
        private bool is_transiting_ = false;
        /// <summary>
        /// スクリーンの移動時間
        /// </summary>
        [SerializeField]
        private float in_seconds_ = 1.0f;
        [SerializeField]
        private iTween.EaseType out_ease_;
        [SerializeField]
        private iTween.EaseType in_ease_ = iTween.EaseType.easeOutCirc;
        [SerializeField]
        private float out_seconds_ = 0.5f;     
        void Start () {
            StartScreenPageInGroup();
        }
        /// <summary>
        /// Starts the screen page in group.
        /// メニュー画面がスタートしたとき
        /// </summary>
        private void StartScreenPageInGroup () 
        {
            is_transiting_ = true;
            if (OnScreenPageSlidingIn != null) {
                OnScreenPageSlidingIn();
            }
            // Sorting here and again before slide-out makes the group order follow GroupIndex, not
            // the order in which groups were added.
            menu_objects_transiton_group_ = menu_objects_transiton_group_.OrderBy(g => g.GroupIndex).ToList();
            int groups_count_ = menu_objects_transiton_group_.Count;
            // Example: in_seconds_ 1.0 with 4 groups gives 0.25, so the groups run 0.25, 0.5, 0.75
            // and 1.0 seconds. With no groups the division gives infinity, but nothing uses it.
            float move_time_ = (in_seconds_/ groups_count_);
            for(int i= 0;i< groups_count_ ;++i) {
                TransitionObjectsGroup g = menu_objects_transiton_group_[i];
                TransitionObject[] t_objs_ = g.TransiotnObjects;
               
                g.MoveTime = ((move_time_*i)+move_time_);
                for(int j = 0;j< t_objs_.Length ;j++) {
                    // Snapping to the start-in spot first makes every slide-in start from the same
                    // place, whatever an earlier slide-out left.
                    t_objs_[j].TransformObject.localPosition = t_objs_[j].StartInPosition;
                }
            }
            StartCoroutine(FadeWait());
        }

        private IEnumerator FadeWait () {//フェードイン
            // Polls once per frame until Common reports that the level-load fade is over, so the
            // menu does not move under the fade.
            while(Common.Instance().is_level_load_fading)
            {
                yield return 0;
            }
            // Stops every coroutine on this component before the slide-in starts, so only one
            // slide coroutine runs.
            StopAllCoroutines();
            StartCoroutine(ScreenInStart());
        }
       
        private IEnumerator ScreenInStart () {

            int groups_count_ = menu_objects_transiton_group_.Count;

            for(int i= 0;i < groups_count_;++i) {
                TransitionObjectsGroup g = menu_objects_transiton_group_[i];
                TransitionObject[] t_objs_ = g.TransiotnObjects;
                
                // A new ScreenComponentFade is added to each object on every slide, so repeated
                // slides leave more than one on the same object.
                for(int j = t_objs_.Length -1 ;j>= 0 ;--j ) {
                    // 配列番号の大きさをループで回す
                    t_objs_[j].TransformObject.gameObject.AddComponent<ScreenComponentFade>();
                    // islocal makes the target a local position, matching the localPosition snap
                    // above.
                    iTween.MoveTo(
                        t_objs_[j].TransformObject.gameObject, 
                        iTween.Hash(
                            "easeType", this.in_ease_, 
                            "position", t_objs_[j].StandByPosition, 
                            "time", g.MoveTime, 
                            "orienttopath", false, 
                            "looktarget", false, 
                            "islocal", true
                            )
                        );
                }
            }
            // Waits the full in_seconds_, which equals the longest group's duration, instead of
            // tracking the tweens.
            yield return new WaitForSeconds(in_seconds_);
            ScreenInEnd();
        }
        private void ScreenInEnd () {
            if( OnScreenPageSlidingInCompleted != null )
            {
                OnScreenPageSlidingInCompleted();
            }
            // Cleared only after the event is raised, so handlers still see IsTransiting as true.
            this.is_transiting_ = false;
        }
        /// <summary>
        /// Starts the screen page out group.
        /// スクリーンのページを移動させたとき（スライドアウト)
        /// 順番に並べる
        /// </summary>
        public void StartScreenPageOutGroup () 
        {
            // Raised before any tween starts; the cursor menu hides its highlight and label in
            // response.
            is_transiting_ = true;
            if (OnScreenPageSlidingOut != null) {
                OnScreenPageSlidingOut();
            }
            menu_objects_transiton_group_ = menu_objects_transiton_group_.ToArray().OrderBy(g => g.GroupIndex).ToList();
            int groups_count = menu_objects_transiton_group_.Count;
            // Example: out_seconds_ 0.5 with 2 groups gives 0.25, so the groups take 0.25 and 0.5
            // seconds.
            float move_time_ = (out_seconds_ / groups_count);
            for(int i= 0;i< groups_count ;++i)
            {
                TransitionObjectsGroup g = menu_objects_transiton_group_[i];
                g.MoveTime = ((move_time_*i)+move_time_);
            }
            // Cancels a slide-in that is still waiting on the fade or on in_seconds_; that
            // slide-in then never raises its completed event.
            StopAllCoroutines();
            StartCoroutine(ScreenOutStart());
        }

        private IEnumerator ScreenOutStart ()
        {
            int groups_count_ = menu_objects_transiton_group_.Count;
            for(int i= 0;i < groups_count_;++i) {
                TransitionObjectsGroup g = menu_objects_transiton_group_[i];
                TransitionObject[] t_objs_ = g.TransiotnObjects;
                // Objects are not snapped first; each moves from wherever it is to its end-out
                // spot.
                for(int j = t_objs_.Length -1 ;j>= 0 ;--j ) 
                {
                    t_objs_[j].TransformObject.gameObject.AddComponent<ScreenComponentFade>();
                    iTween.MoveTo(
                        t_objs_[j].TransformObject.gameObject, 
                        iTween.Hash(
                            "easeType", this.out_ease_, 
                            "position", t_objs_[j].EndOutPosition, 
                            "time", g.MoveTime, 
                            "orienttopath", false, 
                            "looktarget", false, 
                            "islocal", true
                            )
                        );
                }
            }
            yield return new WaitForSeconds(out_seconds_);
            ScreenOutEnd();
        }

        private void ScreenOutEnd ()
        {
            if(OnScreenPageSlidingOutCompleted!=null)
            {
                OnScreenPageSlidingOutCompleted();
            }
            // As with slide-in, cleared only after the completed event.
            this.is_transiting_ =false;
        }

        /// <summary>
        /// MoveSelectionMenuItem ignores arrow input while this is true.
        /// </summary>
        public bool IsTransiting
        {
            get
            {
                return is_transiting_;
            }
        }
        public ScreenMenuSlider AddNewGroup(TransitionObjectsGroup newGroup)
        {
            // A null group is ignored. A group added after a slide has been set up is not sorted
            // or timed until the next slide begins.
            if(newGroup!=null)
            {
                menu_objects_transiton_group_.Add(newGroup);
            }
            return this;
        }
    }
}
