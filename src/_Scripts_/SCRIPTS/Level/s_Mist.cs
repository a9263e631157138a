/*
 * Manages a patch of mist clouds that covers level cards. InitializeClouds collects the
 * s_MistCloud children under mistTr and caches their transforms, renderers, base scales and
 * colors; the other methods read those caches, so it must run first. Hit uncovers the misted cards
 * and hits each cloud, UpdateStartAnim drives the appearing animation from a curve, and two
 * methods count remaining clouds.
 */
using UnityEngine;

public class s_Mist : MonoBehaviour 
{
	public s_LevelCard[] mistedCards;
	
	public AnimationCurve showMistCurve;
    public s_MistCloud[] sClouds;

    [Header("Internal (not for edit)")]
    public Transform mistTr;
	public BoxCollider2D boxCollider2d;
	
	private SpriteRenderer[] cloudsRends;
	private Transform[] cloudsTrs;
	private Vector3[] cloudsScales;
	private Color[] cloudsColors;
	
	public bool isAnimating;

    public int GetMistsAvaliable()
    {
        int result = 0;
        // A null mistTr returns 0; otherwise entries that are still non-null are counted, which
        // leaves out destroyed clouds under Unity's null comparison.
        if(mistTr != null)
        {
            int cnt = cloudsTrs.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (cloudsTrs[i] != null)
                    result++;
            }
        }
        return result;
    }

    public void InitializeClouds()
    {
        // Rebuilds every cache from the current children; the cached scale and color are the
        // full-strength values that UpdateStartAnim scales from.
        sClouds = mistTr.GetComponentsInChildren<s_MistCloud>();
		int cnt = sClouds.Length;

			cloudsTrs = new Transform[cnt];
			cloudsRends = new SpriteRenderer[cnt];
			cloudsScales = new Vector3[cnt];
			cloudsColors = new Color[cnt];

		for(int i = 0; i < cnt; i++)
		{
			cloudsTrs[i] = sClouds[i].transform;
			cloudsScales[i] = cloudsTrs[i].localScale;
			cloudsRends[i] = sClouds[i].cloudRend;
			cloudsColors[i] = cloudsRends[i].color;

            sClouds[i].Initialize();
		}		
	}

	public void InitializeCloudsColors()
	{
		int cnt = cloudsColors.Length;
		for(int i = 0; i < cnt; i++)
		{
			// Keeps RGB and sets alpha to zero, so clouds start invisible.
			cloudsRends[i].color = new Color(cloudsColors[i].r, cloudsColors[i].g, cloudsColors[i].b, 0f);
		}
	}

	public Transform[] GetCloudsTrs()
	{
			// Re-scans the children on every call, so the returned array matches the current
			// hierarchy.
			InitializeClouds();
		return cloudsTrs;
	}

	public void Hit()
	{
		// With no misted-cards array nothing happens, not even the sound or the cloud hits.
		if(mistedCards != null)
		{
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_mistHit);
			int cnt = mistedCards.Length;
			for(int i = 0; i < cnt; i++)
			{
				if(mistedCards[i] != null)
				{
					mistedCards[i].UnmistCard();
				}
			}
			cnt = sClouds.Length;
			for(int i = 0; i < cnt; i++)
			{
				if(sClouds[i] != null)
				{
					sClouds[i].Hit();
				}
			}
		}
	}

    public int GetCloudsCount()
    {
        int result = 0;
        
        int cnt = cloudsTrs.Length;
        for (int i = 0; i < cnt; i++)
        {
            if (cloudsTrs[i] != null)
            {
                var cloudSc = cloudsTrs[i].GetComponent<s_MistCloud>();
                // Only clouds with health above zero count, unlike GetMistsAvaliable, which counts
                // any that still exist.
                if(cloudSc != null && cloudSc.health > 0)
                result++;
            }
        }
        return result;
    }

    public void Kill()
    {
        int cnt = cloudsTrs.Length;
        for (int i = 0; i < cnt; i++)
        {
            if (cloudsTrs[i] != null)
            {
                var cloudSc = cloudsTrs[i].GetComponent<s_MistCloud>();
                if (cloudSc != null)
                    cloudSc.KillAnim();
            }
        }
    }

    public void UpdateStartAnim(float value)
    {
        int cnt = cloudsTrs.Length;
        if (cnt > 0)
        {
            // The curve value scales both size and alpha from the cached originals; for example,
            // 0.5 gives half scale and half alpha.
            float s = showMistCurve.Evaluate(value);
            for (int i = 0; i < cnt; i++)
            {
                cloudsTrs[i].localScale = new Vector3(cloudsScales[i].x * s, cloudsScales[i].y * s, 1f);
                Color clColor = cloudsColors[i];
                cloudsRends[i].color = new Color(clColor.r, clColor.g, clColor.b, clColor.a * s);
            }
        }
    }

}
