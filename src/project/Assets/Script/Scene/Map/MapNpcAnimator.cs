/*
 * Animator component for NPC models. It adds an OnAnimatorMove callback, which in Unity stops root
 * motion from being applied automatically.
 */
using UnityEngine;

/// <summary>
/// NPCのアニメーションをコントロールするだけの奴のはず
/// </summary>
public class MapNpcAnimator : MapCharacterAnimator
{
    public MapNpcAnimator()
    {
    }

    protected override void Start()
    {
        base.Start();
    }
    
    /// <summary>
    /// Returns early when the component is disabled or has no animator, and after those checks it
    /// does nothing more.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (!enabled)
        {
            return;
        }
        if ( animator_ == null )
        {
            return;
        }

    }
}
