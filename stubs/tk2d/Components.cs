// Stand-in for 2D Toolkit's other components: tk2dTextMesh and tk2dFontData, tk2dSpriteAnimator, tk2dUIProgressBar,
// tk2dCamera. They hold the state the scripts set; nothing is drawn.
using UnityEngine;

public class tk2dFontData : MonoBehaviour { }

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public tk2dFontData font;
	public int maxChars = 16;

	public void Commit() { }	// rebuilds the text mesh: the stand-in builds none
}

// Play() plays the clip named defaultClipName.
public class tk2dSpriteAnimator : MonoBehaviour
{
	public string defaultClipName = "";
	string playing_;

	public void Play() { playing_ = defaultClipName; }
	public void Stop() { playing_ = null; }
	public bool IsPlaying(string name) { return playing_ == name; }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float value_;

	public float Value { get { return value_; } set { value_ = Mathf.Clamp01(value); } }
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }
}
