/*
 * Fills the clips of the shared s_Audio sound effects from .ogg files on disk, or skips that and
 * goes straight to the ChangeResolution scene. Awake reads the
 * s_Common.loadSoundDataFromExternalFiles flag to pick the branch, and the coroutine runs only
 * when that flag is set. The coroutine requests one file at a time through WWW and yields every
 * frame until that request is done. It then writes the resulting AudioClip into the matching
 * source on s_Audio.instance.sfx. Only after the last file does it load ChangeResolution, so that
 * scene starts with the clips already in place.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Has no fields of its own: it reads its flag from s_Common and writes into s_Audio.instance,
/// which must exist and hold every sfx source before the coroutine reaches it.
/// </summary>
public class s_LoadSoundData : MonoBehaviour
{
	//=======================================================
	private void Awake()
	{
		// Both branches end by loading ChangeResolution; with the flag false, that load is
		// requested during Awake and no sound file is touched.
		if(!s_Common.loadSoundDataFromExternalFiles)
			SceneManager.LoadScene("ChangeResolution");
		else
			StartCoroutine(LoadSoundDataFromFiles());
	}

	//=======================================================
	private IEnumerator LoadSoundDataFromFiles()
	{
		// The folder is resolved from the parent of Application.dataPath, so Sound And Music sits
		// beside the data folder rather than inside it, and each file below appends its own Sfx
		// subpath.
		string path = Application.dataPath+"/..//Sound And Music";
		// Waits one frame before s_Audio.instance is first read, giving objects loaded with the
		// scene a frame to initialise.
		yield return null;
		#region loading sfx
		WWW www = new WWW("file:///"+path+"/Sfx/sfx_button_click.ogg");
		while (!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_button_click.clip = www.GetAudioClip();
		
		// Every following block repeats these three steps with a new file name and target source;
		// www is reused, so each new request is created only after the previous clip has been
		// assigned.
		www = new WWW ("file:///"+path+"/Sfx/sfx_button_over.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_button_over.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_startLevel.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_startLevel.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_map_open.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_map_open.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_results_open.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_results_open.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_results_star.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_results_star.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_build_0.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_build_0.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_map_levelClick.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_map_levelClick.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_bonusComplete.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_bonusComplete.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_shopBuyCard.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_shopBuyCard.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_panel_open.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_panel_open.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_message_open.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_message_open.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_skipedMove.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_skipedMove.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_comboStart.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_comboStart.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_comboComplete.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_comboComplete.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_plank_destroy.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_plank_destroy.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_coin_collect.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_coin_collect.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_mana_collect.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_mana_collect.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_spider_show.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_spider_show.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_spider_kill.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_spider_kill.clip = www.GetAudioClip();

		// The number of bonus activation sounds comes from the length of the sfx_bonusActivate
		// array, not from the folder contents. With a length of 3, the files
		// sfx_bonusActivate_0.ogg, _1.ogg and _2.ogg go into elements 0, 1 and 2, and a
		// zero-length array skips the loop.
		int c = s_Audio.instance.sfx.sfx_bonusActivate.Length;
		for(int i=0; i<c; i++)
		{
			www = new WWW ("file:///"+path+"/Sfx/sfx_bonusActivate_"+i.ToString()+".ogg");
			if(www!=null)
			{
				// Same per-frame polling as for single files, so each array element is assigned
				// only once its own request is done.
				while (!www.isDone)
				{
					yield return null;
				}
				s_Audio.instance.sfx.sfx_bonusActivate[i].clip = www.GetAudioClip();
			}
		}

		// Single named files resume here; in each block the file name matches the field name, so
		// adding a sound means adding a file with the field's name plus one more block like these.
		www = new WWW ("file:///"+path+"/Sfx/sfx_asteroidExplosion.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_asteroidExplosion.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_lightningTarget_0.ogg");
		while(!www.isDone)
		   yield return null;
		s_Audio.instance.sfx.sfx_lightningTarget_0.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_rootsStart.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_rootsStart.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_rootsHit.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_rootsHit.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_mistStart.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_mistStart.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_mistHit.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_mistHit.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_match.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_match.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_matchWild.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_matchWild.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_undoMatch.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_undoMatch.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_fail.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_fail.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickDeck.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickDeck.clip = www.GetAudioClip();

		// The file on disk must carry exactly this name, sfx_card_undokDeck, because the path is a
		// literal string and no other name is tried.
		www = new WWW ("file:///"+path+"/Sfx/sfx_card_undokDeck.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_undokDeck.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickWild.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickWild.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_undoWild.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_undoWild.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_freezedCard_destroy.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_freezedCard_destroy.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_unlock.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_unlock.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_armor_suiteExp.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_armor_suiteExp.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_armor_explosion.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_armor_explosion.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickKey.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickKey.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickTorch.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickTorch.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickFire.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickFire.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_moveBurnedTorch.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_moveBurnedTorch.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_hummerAttack.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_hummerAttack.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_wall_hit.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_wall_hit.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_wall_explosion.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_wall_explosion.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickWater.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickWater.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_fire_blowOut.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_fire_blowOut.clip = www.GetAudioClip();
		
		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickScythe.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickScythe.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_unTied.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_unTied.clip = www.GetAudioClip();

		www = new WWW ("file:///"+path+"/Sfx/sfx_card_pickLamp.ogg");
		while(!www.isDone)
			yield return null;
		s_Audio.instance.sfx.sfx_card_pickLamp.clip = www.GetAudioClip();
		#endregion
		
		// Reached only after every request above has finished, so the scene switch never cuts a
		// load short; it is the same scene Awake loads when external loading is off.
		SceneManager.LoadScene("ChangeResolution");
	}
}
