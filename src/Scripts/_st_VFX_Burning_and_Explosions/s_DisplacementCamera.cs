/*
 * Awake records the shader level in s_Common and disables the component below level 50.
 * OnRenderImage applies the displacement material only while displacementsCount is positive and
 * the effect is not forced off; otherwise the frame is copied unchanged.
 */
using UnityEngine;

public class s_DisplacementCamera : MonoBehaviour {

	public static s_DisplacementCamera instance;
	public Material mat;
	public int displacementsCount;

	void Awake () {
		instance = this;
		s_Common.shaderModel = SystemInfo.graphicsShaderLevel;
		if (s_Common.shaderModel < 50) {
			enabled = false;
		}
	}

	void OnRenderImage (RenderTexture src, RenderTexture dest) {
		if (displacementsCount > 0 && !s_Common.forceDisplaceShaderOff)
		{
			Graphics.Blit (src, dest, mat);
		} else {
			Graphics.Blit(src, dest);
		}
	}
}
