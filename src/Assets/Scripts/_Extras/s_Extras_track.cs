/*
 * Plays one soundtrack entry after calling StopAll on the shared s_Extras soundtrack player, and
 * copies its file from StreamingAssets into an OST folder under the user's Documents.
 */
using System.IO;
using UnityEngine;

/// <summary>Трек</summary>
public class s_Extras_track : MonoBehaviour {
	/// <summary>Источник звука</summary>
	public AudioSource track;
	/// <summary>Название для сохранения в файл</summary>
	public string saveName = string.Empty;
	
	/// <summary>Проиграть</summary>
	public void Play() {
		s_Extras.instance.extrasOST.StopAll();
		track.Play();
	}
	/// <summary>Остановить</summary>
	public void Stop() {
		track.Stop();
	}
	
	/// <summary>Сохранить в файл</summary>
	public void SaveToFile() {
		// The source and destination use the same saveName, so it must match a file in
		// StreamingAssets/CE/ost.
		string filePath = Application.streamingAssetsPath + "/CE/ost/" + saveName;
		
		string trackFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + s_Const.extrasDir + "/OST";
		
		if (Directory.Exists(trackFolder) == false) {
			Directory.CreateDirectory(trackFolder);
		}

		// A missing source is skipped silently, and an existing copy is overwritten.
		if (File.Exists(filePath) == true) {
			byte[] bytes = File.ReadAllBytes(filePath);
			File.WriteAllBytes (trackFolder + "/" + saveName, bytes);
		}
	}
}
