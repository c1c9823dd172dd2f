/*
 * An inspector-edited list of name and prefab pairs; InfoList returns the stored list itself, so
 * changes made through it alter this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabWithNameDataBase : MonoBehaviour
{
    [System.Serializable]
    public class Info
    {
    	[SerializeField]
    	public string name_;
    	[SerializeField]
		public GameObject prefab_;
	};
	
    [SerializeField]
    private List<Info> info_list_ = new List<Info>();
    public List<Info> InfoList
	{
		get
		{
			return this.info_list_;
		}
	}
}
