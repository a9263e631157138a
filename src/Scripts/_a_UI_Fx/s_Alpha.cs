/*
 * Scales the opacity of a set of sprite and TextMeshPro children from one 0–1 Alpha value. The
 * first Alpha set, or the first one after initialized is cleared, gathers the targets according to
 * targetsKind and records each target's colour. Every later set rebuilds the colours from those
 * recorded ones, so repeated fades do not compound.
 */
using System.Collections.Generic;
using UnityEngine;

public class s_Alpha : MonoBehaviour {
	
	
//--------------------------------------------
	public bool spritesAbsoluteAlpha;
	public bool txtsAbsoluteAlpha;
	public bool automate = true;
	public TTargetsKind targetsKind;
	public SpriteRenderer[] sprites;
	Color[] spritesCols;
	public TMPro.TextMeshPro[] txts;
	Color[] txtsCols;
//--------------------------------------------
	float alpha;
	public bool initialized;
//--------------------------------------------
	void Initialize () {
		if (!initialized)
		{
			// When targetsKind is All but automate is off, the sprites and txts arrays assigned in
			// the inspector are used as they are.
			if (targetsKind == TTargetsKind.All & automate) {
				sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
				txts = transform.GetComponentsInChildren<TMPro.TextMeshPro>(true);

			} else if (targetsKind == TTargetsKind.OnlyTargeted) {
				// OnlyTargeted keeps only renderers on objects that carry a targetObject
				// component, and ExcludeTargeted below keeps the opposite set. Both include
				// inactive children.
				targetObject[] tgs = transform.GetComponentsInChildren<targetObject>(true);
				List<SpriteRenderer> spsL = new List<SpriteRenderer>();
				List<TMPro.TextMeshPro> txtsL = new List<TMPro.TextMeshPro>();
				for (int i = 0, im = tgs.Length; i < im; i++)
				{
					SpriteRenderer a = tgs[i].GetComponent<SpriteRenderer>();
					if (a != null) {spsL.Add(a);}
					sprites = spsL.ToArray();

					TMPro.TextMeshPro b = tgs[i].GetComponent<TMPro.TextMeshPro>();
					if (b != null) {txtsL.Add(b);}
					txts = txtsL.ToArray();
				}

			} else if (targetsKind == TTargetsKind.ExcludeTargeted) {
				sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
				List<SpriteRenderer> sps = new List<SpriteRenderer>();
				int spsm = sprites.Length;
				for (int i = 0; i < spsm; i++)
				{
					targetObject tg = sprites[i].GetComponent<targetObject>();
					if (tg == null) {sps.Add(sprites[i]);}
				}
				sprites = sps.ToArray();

				txts = transform.GetComponentsInChildren<TMPro.TextMeshPro>(true);
				List<TMPro.TextMeshPro> txtst = new List<TMPro.TextMeshPro>();
				spsm = txts.Length;
				for (int i = 0; i < spsm; i++)
				{
					targetObject tg = txts[i].GetComponent<targetObject>();
					if (tg == null) {txtst.Add(txts[i]);}
				}
				txts = txtst.ToArray();
			}


			// Alpha multiplies the recorded alpha, so whatever opacity a target has at this moment
			// becomes its opacity at Alpha 1.
			int spsLength = sprites.Length;
			spritesCols = new Color[spsLength];
			for (int i = 0; i < spsLength; i++)
			{
				spritesCols[i] = sprites[i].color;
			}

			int txtsLength = txts.Length;
			txtsCols = new Color[txtsLength];
			for (int i = 0; i < txtsLength; i++)
			{
				txtsCols[i] = txts[i].color;
			}

		initialized = true;}
	}
//--------------------------------------------
	public float Alpha {
		get {
			return alpha;
		}
		set {
			Initialize();
			alpha = value;
			// The value is clamped to [0,1]. The getter returns this clamped value, or 0 before
			// any set.
			if (alpha < 0) {alpha = 0;}
			if (alpha > 1) {alpha = 1;}

			int spLength = sprites.Length;
			for (int i = 0; i < spLength; i++)
			{
				// Example: a recorded alpha of 0.8 and Alpha 0.5 give 0.4. With
				// spritesAbsoluteAlpha set, the result is 0.5 whatever the recorded value.
				float a = spritesCols[i].a * alpha;
				if (spritesAbsoluteAlpha) {a = alpha;}
				sprites[i].color = new Color(spritesCols[i].r, spritesCols[i].g, spritesCols[i].b, a);
			}

			int txtsLength = txts.Length;
			for (int i = 0; i < txtsLength; i++)
			{
				float a = txtsCols[i].a * alpha;
				if (txtsAbsoluteAlpha) {a = alpha;}
				txts[i].color = new Color(txtsCols[i].r, txtsCols[i].g, txtsCols[i].b, a);
			}
		}
	}
//--------------------------------------------
}
