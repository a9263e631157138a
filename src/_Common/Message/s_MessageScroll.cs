/*
 * Crops and squashes the message paper to a vertical fraction between 0 and 1. It keeps the centre
 * band of the texture and matches the object's y scale to it, so a height of 0.5 shows the middle
 * half with offset 0.25.
 */
using UnityEngine;

public class s_MessageScroll : MonoBehaviour 
{
	Material mat;
	Transform tr;
	float height;
	public float Height
	{
		set
		{
			if (mat == null)
			{
				// The material and transform are fetched on first use, so Height can be set
				// straight after instantiation.
				mat = GetComponent<Renderer>().material;
			}
			
			if (tr == null)
			{
				tr = transform;
			}

			height = value;
			
			if (height > 1f)
			{
				height = 1f;
			}
			else if (height < 0f)
			{
				height = 0f;
			}
			
			mat.mainTextureScale = new Vector2(1f, height);
			mat.mainTextureOffset = new Vector2(0f, (1f - height) * 0.5f);
			tr.localScale = new Vector3(1f, height, 1f);
		}
		get { return height; }
	}
}
