/*
 * LightUp sets the sprite's alpha to 1, then Update lowers it by speed per second until it reaches
 * 0. With speed 2, a flash fades in half a second.
 */
using UnityEngine;

// вспышка подсветки счётчика
public class s_LightUp : MonoBehaviour
{
	public SpriteRenderer lightRend;
	public float speed = 2f;

	float level = 0;

	public void LightUp()
	{
		level = 1;
		SetAlpha();
	}

	void Update()
	{
		if (level > 0)
		{
			level = Mathf.Max(level - Time.deltaTime * speed, 0);
			SetAlpha();
		}
	}

	void SetAlpha()
	{
		Color c = lightRend.color;
		lightRend.color = new Color(c.r, c.g, c.b, level);
	}
}
