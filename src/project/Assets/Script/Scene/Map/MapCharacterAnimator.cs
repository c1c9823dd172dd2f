using UnityEngine;

/// <summary>
/// キャラクターモデルのアニメーション制御の基底 (モデルの Animator と同じオブジェクトに付ける)
/// </summary>
public class MapCharacterAnimator : MonoBehaviour
{
    protected Animator animator_;

    protected virtual void Start()
    {
        animator_ = GetComponent<Animator>();
    }
}
