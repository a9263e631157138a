/*
 * Shows only a fraction of a sprite on each axis. It shrinks both the material tiling and the
 * transform scale to filled, then shifts the texture offset and the local position so the chosen
 * edge, or the centre, stays where it was. Crop stores a new fraction and applies it again.
 */
using UnityEngine;

public class s_CropedTexture : MonoBehaviour {
	
	public TCropType horizontalCropType;
	public TCropType verticalCropType;
	public Vector2 filled = new Vector2(1, 1);

	Material mat;
	Transform tr;
	bool initialized;

	void Start () {

		Initialize();
		UpdateCrop();
	}

	public void Initialize () {
		tr = transform;
		mat = GetComponent<Renderer>().material;
		// A None axis starts at full size here, but Crop later applies whatever value it is given.
		if (horizontalCropType == TCropType.None) {filled.x = 1;}
		if (verticalCropType == TCropType.None) {filled.y = 1;}
		initialized = true;
	}

	public void Crop (Vector2 iCrop) {
		filled = iCrop;
		UpdateCrop();
	}

	void UpdateCrop () {
		if (!initialized) {Initialize();}
		mat.mainTextureScale = new Vector2 (filled.x, filled.y);

		Vector2  imgSize = GetComponent<SpriteRenderer>().sprite.rect.size;
		Vector2 texSize = imgSize / GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;

		tr.localScale = new Vector3 (filled.x, filled.y, 1);

		Vector2 position = new Vector2 (0, 0);
		Vector2 texOffset = new Vector2 (0, 0);

		if (horizontalCropType == TCropType.Normal)
		{
			texOffset.x = 0;
			// Example with a centred pivot: a 4-unit sprite at filled 0.75 becomes 3 units wide
			// and moves by -0.5, so its left edge stays at -2. Inverted moves it by +0.5 and shows
			// the right part instead.
			position.x = -(texSize.x * (1-filled.x))*0.5f;

		} else if (horizontalCropType == TCropType.Inverted) {
			texOffset.x = 1-filled.x;
			position.x = (texSize.x * (1-filled.x))*0.5f;

		} else if (horizontalCropType == TCropType.Center) {
			texOffset.x = (1-filled.x)*0.5f;
			position.x = 0;
		}

		if (verticalCropType == TCropType.Normal)
		{
			texOffset.y = 0;
			position.y = -(texSize.y * (1-filled.y))*0.5f;

		} else if (verticalCropType == TCropType.Inverted) {
			texOffset.y = 1-filled.y;
			position.y = (texSize.y * (1-filled.y))*0.5f;

		} else if (verticalCropType == TCropType.Center) {
			texOffset.y = (1-filled.y)*0.5f;
			position.y = 0;
		}

		mat.mainTextureOffset = texOffset;
		tr.localPosition = new Vector3 (position.x, position.y, 0);
	}

}
