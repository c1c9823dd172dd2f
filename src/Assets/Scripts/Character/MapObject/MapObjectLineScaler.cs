/*
 * In the editor, while this object is selected, stretches line_object_ from this object's origin
 * to the MapObjectPoint point: the line is placed at the midpoint, turned so its local -X faces
 * the point, and given the distance as its X scale.
 */
using UnityEngine;

/// <summary>
/// Line制御.
/// </summary>
public class MapObjectLineScaler : MonoBehaviour
{
	/// <summary>
	/// 制御するライン用オブジェクト.
	/// </summary>
	[SerializeField] GameObject line_object_;

	/// <summary>
	///　デバッグ表示用.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (null == this.line_object_)
		{
			return;
		}
		
		MapObjectPoint map_object_point = this.GetComponent<MapObjectPoint>();
		if (null == map_object_point)
		{
			return;
		}

		UpdateLineTransfome(this.line_object_.transform, map_object_point.Point);
	}
	
	/// <summary>
	/// トランスフォームの更新.
	/// </summary>
	/// <param name="o_trans">変更先トランスフォーム.</param>
	/// <param name="i_target">向き　大きさ</param>
	private void UpdateLineTransfome(Transform o_trans, Vector3 i_target)
	{
		if (null == o_trans)
		{
			return;
		}
	
		Matrix4x4 mat = this.transform.localToWorldMatrix;
		
		// The point is local, so it is mapped to world space first. For example, Point (1,0,0) on
		// an unrotated, unscaled object at (5,0,0) gives length (1,0,0), a centre at (5.5,0,0) and
		// a scale of 1.
		Vector3 length = mat.MultiplyPoint(i_target)-this.transform.position;
		Vector3 center = length / 2.0f;

		Vector3 direction = length;		
		direction.Normalize();
		Quaternion rotation = Quaternion.FromToRotation(Vector3.left, direction);

		o_trans.rotation = rotation;
		o_trans.position = center + this.transform.position;
		
		o_trans.LocalScaleX(length.magnitude);
	}
}
