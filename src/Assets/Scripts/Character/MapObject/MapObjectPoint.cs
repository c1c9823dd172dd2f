using UnityEngine;

/// <summary>
/// 位置情報.
/// </summary>
public class MapObjectPoint : MonoBehaviour
{
	/// <summary>
	/// 位置情報.
	/// </summary>
	[SerializeField]
	private Vector3 point_ = new Vector3( 1.0f, 0, 0);

	/// <summary>
	/// プロパティ　位置情報.
	/// </summary>
	public Vector3 Point
	{
		// Local-space offset. Callers pass it through localToWorldMatrix, so it moves, turns and
		// scales with this object.
		get
		{
			return this.point_;
		}
	}
}
