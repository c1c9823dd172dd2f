/*
 * Keeps one effect instance as a child of this object. ChangeEffect destroys the current instance
 * and instantiates a prefab loaded from Resources under Prefabs/Effect. PlayOrPause toggles all
 * particle systems inside the instance together, and OnDestroy calls ChangeEffect with null to
 * destroy the current instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scene.EffectTest{

public class EffectTestScene : MonoBehaviour {
	
    private GameObject effect_;

    [SerializeField]
    private List<string> effect_list_ = new List<string>();

    public List<string> effect_list
    {
        get { return this.effect_list_; }
    }

	void Start () {
	}

    // エフェクトが破棄されたら削除する
    void OnDestroy(){
        ChangeEffect(null);
    }

    private void ChangeEffect(string effect_name){
        if (this.effect_ != null)
        {
            Destroy(this.effect_);
        }

        // The name is appended to the Prefabs/Effect/ path; if loading returns null, nothing is
        // instantiated and the previous instance is still destroyed.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Effect/" + effect_name);
        if (prefab != null)
        {
            this.effect_ = Instantiate(prefab) as GameObject;
            if (this.effect_ != null)
            {
                // Parenting makes the instance follow this object's transform.
                this.effect_.transform.parent = this.transform;
            }
        }
    }

    private void PlayOrPause()
    {
        if (this.effect_ != null)
        {
            ParticleSystem[] particle_systems = this.effect_.GetComponentsInChildren<ParticleSystem>();
            if (particle_systems.Length > 0)
            {
                // The first particle system's state decides the action for all of them: all are
                // paused if it was playing, otherwise all are played, so mixed states end up
                // uniform.
                bool is_playing = particle_systems[0].isPlaying;
                foreach (ParticleSystem particle_system in particle_systems)
                {
                    if (is_playing)
                    {
                        particle_system.Pause();
                    }
                    else
                    {
                        particle_system.Play();
                    }
                }
            }
        }
    }
}

}
