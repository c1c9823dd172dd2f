/*
 * Slides menu pieces in and out in stages with iTween. Each TransitionGroup holds Transforms with
 * three local positions: in, stand-by and out. All groups tween at once, but later groups take
 * longer, so they arrive one after another. MoveToPageInPosition must run before StartPageIn,
 * because it snaps every target to its in-position and also sets each group's Time from
 * in_seconds_; StartPageOut overwrites those times from out_seconds_. Page-in waits for any
 * level-load fade to end and then tweens to stand-by, while page-out tweens to the out positions.
 * After the total time a completion delegate fires and IsTransiting becomes false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class MenuTransition : MonoBehaviour
{
    public delegate void DelegateOnPageInCompleted();
    public delegate void DelegateOnPageOutCompleted();

    /// <summary>
    /// Invoked when the page-in wait ends and before isTransiting is cleared, so handlers still see
    /// IsTransiting as true; it may be null.
    /// </summary>
    public DelegateOnPageInCompleted OnPageInCompleted;
    public DelegateOnPageOutCompleted OnPageOutCompleted;

    /// <summary>
    /// Groups are timed by list position: index i gets (i + 1) / count of the total time, so the
    /// last group takes the whole duration.
    /// </summary>
    public List<TransitionGroup> transitionGroup = new List<TransitionGroup>();

    [SerializeField]
    private float in_seconds_ = 1.0f;    // 表示にかかるトータルの時間
    [SerializeField]
    private iTween.EaseType in_ease_ = iTween.EaseType.easeOutCirc;  // 表示する際のイージング関数
    [SerializeField]
    private float out_seconds_ = 0.5f;   // 非表示にかかるトータルの時間
    [SerializeField]
    private iTween.EaseType out_ease_;   // 非表示する際のイージング関数


    /// <summary>
    /// Starts true, so IsTransiting reports a transition until the first page-in completes, and
    /// callers can block input on it from the first frame.
    /// </summary>
    private bool isTransiting = true;    //トランジション中 かどうかを判別


    // Use this for initialization
    void Start()
    {

    }

    #region Public

    public void MoveToPageInPosition()
    {
        // With no groups the loop never runs, so the division by groupNum is never reached.
        int groupNum = transitionGroup.Count;
        // Example: 4 groups with in_seconds_ 1.0 give times 0.25, 0.5, 0.75 and 1.0 for indices 0
        // to 3; the loop direction does not change the result.
        for ( int i = groupNum - 1; i >= 0; i-- )
        {
            TransitionGroup group = transitionGroup[ i ];
            TransitionParam[] param = group.TransitionParams;

            for ( int j = param.Length - 1; j >= 0; j-- )
            {
                param[ j ].Target.localPosition = param[ j ].InPosition;
            }

            // トランジションのトータル時間からアニメーションにかける時間を逆算
            group.Time = ( i + 1 ) * ( in_seconds_ / groupNum );
        }
    }

    /// <summary>
    /// 画面表示の開始
    /// </summary>
    public void StartPageIn()
    {
        isTransiting = true;

        StartCoroutine( this.FadeWait() );
    }

    /// <summary>
    /// フェード演出
    /// </summary>
    IEnumerator FadeWait()
    {
        // Polls once per frame until the shared level-load fade finishes, so the tweens start only
        // after the fade.
        while ( Common.Instance().is_level_load_fading == true )
        {
            yield return 0;
        }

        // Stops coroutines on this behaviour, including a running PageOutStart, so an earlier
        // transition cannot fire its completion callback after page-in begins.
        StopAllCoroutines();

        StartCoroutine( this.PageInStart() );
    }

    /// <summary>
    /// 画面表示を開始する
    /// </summary>
    IEnumerator PageInStart()
    {
        for ( int i = transitionGroup.Count - 1; i >= 0; i-- )
        {
            TransitionGroup group = transitionGroup[ i ];
            TransitionParam[] param = group.TransitionParams;
            int paramNum = param.Length;

            for ( int j = 0; j < paramNum; j++ )
            {
                // Every target starts at the same moment and only the per-group time differs;
                // islocal makes StandByPosition a local position, matching the localPosition snap.
                iTween.MoveTo
                (
                    param[ j ].Target.gameObject,
                    iTween.Hash
                    (
                        "easeType",         in_ease_,
                        "position",         param[ j ].StandByPosition,
                        "time",             group.Time,
                        "orienttopath",     false,
                        "looktarget",       false,
                        "islocal",          true
                    )
                );
            }
        }

        // Waits the full in_seconds_, which matches the last group's time as set by
        // MoveToPageInPosition, so the callback follows the longest tween.
        yield return new WaitForSeconds( in_seconds_ );

        PageInEnd();
    }

    /// <summary>
    /// 表示終了
    /// </summary>
    private void PageInEnd()
    {
        if ( OnPageInCompleted != null )
        {
            OnPageInCompleted();
        }

        isTransiting = false;
    }

    /// <summary>
    /// 画面表示を終了する
    /// </summary>
    IEnumerator PageOutStart()
    {
        for ( int i = transitionGroup.Count - 1; i >= 0; i-- )
        {
            TransitionGroup group = transitionGroup[ i ];
            TransitionParam[] param = group.TransitionParams;
            int paramNum = param.Length;

            for ( int j = 0; j < paramNum; j++ )
            {
                iTween.MoveTo
                (
                    param[ j ].Target.gameObject,
                    iTween.Hash
                    (
                        "easeType",         out_ease_,
                        "position",         param[ j ].OutPosition,
                        "time",             group.Time,
                        "orienttopath",     false,
                        "looktarget",       false,
                        "islocal",          true
                    )
                );
            }
        }

        // Same wait as page-in, using out_seconds_ and the times StartPageOut has just set.
        yield return new WaitForSeconds( out_seconds_ );

        PageOutEnd();
    }

    /// <summary>
    /// 表示終了
    /// </summary>
    private void PageOutEnd()
    {
        if ( OnPageOutCompleted != null )
        {
            OnPageOutCompleted();
        }

        isTransiting = false;
    }

    /// <summary>
    /// 画面表示の終了
    /// </summary>
    public void StartPageOut()
    {

        int groupNum = 0;

        isTransiting = true;
        // Cancels a page-in that is still waiting or running, so its PageInEnd cannot fire after
        // page-out starts.
        StopAllCoroutines();

        groupNum = transitionGroup.Count;
        // Example: 2 groups with out_seconds_ 0.5 give 0.25 and 0.5. These overwrite the page-in
        // times, so a later StartPageIn needs MoveToPageInPosition again first.
        for ( int i = 0; i < groupNum; i++ )
        {
            // トランジションのトータル時間からアニメーションにかける時間を逆算
            transitionGroup[ i ].Time = ( i + 1 ) * ( out_seconds_ / groupNum );
        }

        StartCoroutine( this.PageOutStart() );
    }


    #endregion  Public


    #region Public_Property

    /// <summary>
    /// 取得のみ
    /// </summary>
    public bool IsTransiting
    {
        get { return isTransiting; }
    }

    #endregion  Public_Property

    #region Public_Method

    /// <summary>
    /// 新規TransitionGroupを追加
    /// </summary>
    public MenuTransition AddNewGroup( TransitionGroup newGroup )
    {
        // A null argument is skipped, so this method never adds a null group.
        if ( newGroup != null )
        {
            this.transitionGroup.Add( newGroup );
        }

        return this;    //メソッドチェーン用のリターン
    }

    #endregion  Public_Method

    #region 構造体

    [Serializable]
    public class TransitionParam
    {
        public Transform target;             // iTweenをかける対象
        public Vector3 inPosition;           // Pageが開始するときの位置
        public Vector3 standByPosition;      // 表示終了時の位置
        public Vector3 outPosition;          // Pageが終了するときの位置

        public TransitionParam
        (
            Transform target, 
            Vector3 inPosition, 
            Vector3 standByPosition, 
            Vector3 outPosition
        )
        {
            this.target             = target;
            this.inPosition         = inPosition;
            this.standByPosition    = standByPosition;
            this.outPosition        = outPosition;
        }

        public Transform Target { get { return target;           } }
        public Vector3 InPosition { get { return inPosition;        } }
        public Vector3 OutPosition { get { return outPosition;       } }
        public Vector3 StandByPosition { get { return standByPosition;  } }
    }

    [Serializable]
    public class TransitionGroup
    {
        public int stepIndex;               //段ごとの Index
        [SerializeField]
        private float time;                 // Transitionにかける時間
        public List<TransitionParam> transitionParams = new List<TransitionParam>();

        public TransitionGroup( int stepIndex )
        {
            this.stepIndex = stepIndex;
        }

        /// <summary>
        /// 新規TransitionParamをグループに追加
        /// </summary>
        /// <param name="newParam"></param>
        /// <returns>メソッドチェーン用にグループ自身を返却</returns>
        public TransitionGroup AddNewParam( TransitionParam newParam )
        {
            if ( newParam != null )
            {
                this.transitionParams.Add( newParam );
            }

            return this;
        }

        public float Time
        {
            get { return time; }
            set { time = value; }
        }
        public int StepIndex
        {
            get { return stepIndex; }
        }

        /// <summary>
        /// ListをArray化して返却
        /// </summary>
        public TransitionParam[] TransitionParams
        {
            // List.ToArray builds a new array on each read, but its elements are the same
            // TransitionParam objects, so moving their targets still affects the scene.
            get { return transitionParams.ToArray(); }
        }

    }

    #endregion  構造体
}
