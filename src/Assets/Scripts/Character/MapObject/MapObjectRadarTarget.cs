/*
 * Keeps itself in MapSystem's radar target list while alive and scores how close a radar position
 * is, measured against the distance_ thresholds.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapObjectRadarTarget : MonoBehaviour
	{
		[SerializeField]
		float[] distance_ = { 1.0f, 2.0f, 3.0f };
		MapSystem map_system_;
		
		public int ClacRaderPower(Vector3 rader_position)
		{
			Vector3 v = rader_position - this.transform.position;
		
			float dist = v.sqrMagnitude;
				
			int power_level = 0;
			// Counts each threshold that reaches the position, comparing squared lengths. With
			// {1,2,3} and a radar 1.5 away the result is 2, and the order of the array does not
			// matter.
			for (int i = 0; i < this.distance_.Length; ++i)
			{
				if (dist <= this.distance_[i] * this.distance_[i])
				{
					power_level++;
				}
			}
			return power_level;
		}
		void Start()
		{
			this.map_system_ = MapSystem.Instance();
	
			this.map_system_.object_rader_target_list.Add(this);
		}

		void OnDestroy()
		{
			if (this.map_system_ != null)
			{
				this.map_system_.object_rader_target_list.Remove(this);
			}
		}
	}
}
