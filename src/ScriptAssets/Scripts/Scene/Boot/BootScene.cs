/*
 * 起動シーンクラス
*/

namespace Scene.Boot {

using UnityEngine;
using System.Collections;
using Haunted;

public class BootScene : MonoBehaviour {

	/*
	 * inspector
	*/
	[SerializeField] tk2dTextMesh text_;
	/// <summary>
	/// Status texts shown one after another during the startup phases, set in the inspector.
	/// </summary>
	[SerializeField] string np_initialize_message_ = string.Empty;
	[SerializeField] string system_initialize_message_ = string.Empty;
	[SerializeField] string system_data_loading_message_ = string.Empty;

	/*
	 * impliment mono
	*/
	private IEnumerator Start() {
		// Each status message is committed and followed by a one-frame yield, so it can be drawn
		// before the next step begins.
		text_.text = np_initialize_message_;
		text_.Commit();
		yield return null;		// wait for 1 frame. 

		SonyNp np = SonyNp.Instance();
		// Startup is strictly ordered: SonyNp initialization must finish before Common is created
		// and system data is loaded.
		yield return StartCoroutine( np.WaitInitialize() );

		text_.text = system_initialize_message_;
		text_.Commit();
		yield return null;
		Common common = Common.Instance();

		// load system data
		{
			text_.text = system_data_loading_message_;
			text_.Commit();
			yield return null;

			SaveLoadController controller = SaveLoadController.Instance();
			controller.CallLoadForSystemData();

			// Polls once per frame until the controller is no longer busy; DataReflection then
			// runs after the wait whatever the load outcome.
			while( controller.IsBusy() ) {
				yield return 0;
			}

			if( controller.IsSuccessLastDataLoad() )
			{

			}
			
			common.system_data.DataReflection();
		}

		// Clears the status text before loading the logo scene.
		text_.text = string.Empty;
		text_.Commit();

		// application logo
		common.LoadLevel( "logo" );
	}	// Start.
}

}   // Scene.Boot.
