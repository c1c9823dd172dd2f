/*
 * Creates the Common and MapSystem singletons on Awake, then removes itself.
 */
using UnityEngine;

/// <summary>
/// 共通クラスとマップシステムを呼び出す
/// </summary>
public class CommonCaller : MonoBehaviour
{
	private void Awake()
	{
		Common.Instance();
		Scene.Map.MapSystem.Instance();
		enabled = false;
		Destroy(this);
	}
}
