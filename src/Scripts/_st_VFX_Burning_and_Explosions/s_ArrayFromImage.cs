/*
 * Turns a texture into the coordinates of its non-black pixels. map holds, for each row, the
 * column indexes found, and list holds every such pixel as a point. GetPixel needs the texture to
 * be readable.
 */
using System.Collections.Generic;
using UnityEngine;

public class s_ArrayFromImage : MonoBehaviour {
	
	public Texture2D texture;

	int width;
	int height;
	public int[][] map;

	int count;
	public int Count
	{
		get
		{
			return count;
		}
	}

	[HideInInspector]
	public List<TPoint> list = new List<TPoint>();

	public void Initialize () {

		count = 0;
		width = texture.width;
		height = texture.height;

		map = new int[height][];

		for (int i = 0; i < height; i++)
		{
			// The pixels are counted first so each row array gets its exact length. For example, a
			// row of black, white, white becomes {1, 2}, and count grows once per row.
			int n = 0;

			for (int j = 0; j < width; j++)
			{
				if (texture.GetPixel(j, i) != Color.black)
				{
					n++;
				}
			}

			map[i] = new int[n];

			int w = 0;

			for (int j = 0; j < width; j++)
			{
				if (texture.GetPixel(j, i) != Color.black)
				{
					map[i][w] = j;
					list.Add(F.Point(j, i));
					w++;
				}
			}

			count++;
		}
	}
		
}
