/*
 * Loading-screen component. It starts loading Player.I.NextScene asynchronously with activation
 * held back and steps the progress bar up to 0.9. It then waits until Unity reports 0.9 progress,
 * the point where a load held back from activation pauses, before filling the bar and letting the
 * scene activate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

namespace TimeManagerEngine
{
    public class Loader : MonoBehaviour
    {

	public Renderer progresRender;
	public tk2dUIProgressBar progress;

	IEnumerator Start()
	{
		GC.Collect();
		
		progresRender.enabled = false;
		AsyncOperation async = SceneManager.LoadSceneAsync(Player.I.NextScene);
		async.allowSceneActivation = false;

		// The bar advances in steps of 0.01, one per multiplier × 0.01 seconds, so about 90 steps
		// reach 0.9. At 0.1 that is roughly 0.09 s in total. For "Game_temp" it is 4.5, giving
		// about 90 × 0.045 ≈ 4 s while BackTextureManager builds its texture.
		float multiplier = 0.1f;
		if(Player.I.NextScene.Equals("Game_temp"))
		{
		BackTextureManager.I.StartCreatingTexture();
		multiplier = 4.5f;
		}

		while(progress.Value < 0.9f) 
		{ 
			yield return new UnityEngine.WaitForSeconds(multiplier*0.01f);
			progresRender.enabled = true;
			progress.Value += 0.01f; 
		}
		while(!async.isDone)
		{
			if (async.progress >= 0.9f)
			{
				progress.Value = 1;
				yield return new UnityEngine.WaitForSeconds(0.2f);
				async.allowSceneActivation = true;
			}
			yield return null;
		}
	}
    }
}
