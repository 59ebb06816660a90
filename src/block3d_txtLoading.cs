using UnityEngine;

/// <summary>
/// Sits on the "_txtLoading" object that block3d_gui_btn keeps when it clears the scene, and loads
/// the level the button names.
/// </summary>
public class block3d_txtLoading : MonoBehaviour {

	void LoadScene(string _sceneName) {
		Application.backgroundLoadingPriority = ThreadPriority.High;
		Application.LoadLevelAsync(_sceneName);
	}
}
