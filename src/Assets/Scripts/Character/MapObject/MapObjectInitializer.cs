/*
 * Runs the attached map script once through the adventure system, then removes both the script and
 * this component. Suicide instead logs a warning and destroys the whole GameObject, but only when
 * Initialize has not run.
 */
using UnityEngine;

namespace Scene.Map
{
public class MapObjectInitializer : MonoBehaviour
{
    bool initialized_ = false;
    [SerializeField] MapObjectScriptBase script_ = null;

    public void Initialize()
    {
        if (!this.initialized_)
        {
            this.initialized_ = true;
			
			if (this.script_ != null) 
			{
				this.script_.CallScript(Adventure.AdventureSystem.Instance());
				GameObject.Destroy(this.script_);
			}
        	GameObject.Destroy(this);
        }
    }

    public void Suicide()
    {
		// Disable to EnterScript, Already register Scene.
        if (this.initialized_)
        {
			return;	
		}
		
		Debug.LogWarning("It is stored in a state that contains an event to the scene.");

        GameObject.Destroy(this.gameObject);
    }
}
}
