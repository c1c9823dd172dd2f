// Stand-in for the camera image effects (Unity's Standard Assets TwirlEffect and NoiseEffect, GD_IE_RadialBlurFilter,
// MirrorReflection): components holding the settings the scripts set, drawing nothing.
using UnityEngine;

public class TwirlEffect : MonoBehaviour
{
	public Shader shader;
	public Vector2 radius = new Vector2(0.3f, 0.3f);
	public float angle = 50f;
}

public class NoiseEffect : MonoBehaviour
{
	public Texture grainTexture, scratchTexture;
	public Shader shaderRGB, shaderYUV;
	public float grainIntensityMin = 0.1f, grainIntensityMax = 0.2f, grainSize = 2f;
	public float scratchIntensityMin = 0.05f, scratchIntensityMax = 0.25f;
}

public class GD_IE_RadialBlurFilter : MonoBehaviour
{
	public Shader shader;
	public float SampleDist, SampleStrength;
}

public class MirrorReflection : MonoBehaviour
{
	public LayerMask m_ReflectLayers = new LayerMask { value = -1 };
}
