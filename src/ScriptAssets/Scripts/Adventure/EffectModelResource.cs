/*
 * Holds a serialized list of GameObject references in a ScriptableObject asset and exposes that
 * same list through a getter-only property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Adventure{
	
public class EffectModelResource : ScriptableObject {
    [SerializeField]
    private List<GameObject> list_ = new List<GameObject>();

    public List<GameObject> list
    {
        get { return this.list_; }
    }
}

}
