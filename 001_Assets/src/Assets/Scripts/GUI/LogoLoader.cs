/*
 * Loads a localized logo PNG from streaming assets and sets it as the renderer's main texture. It
 * reads from the Russian folder when the system language is Russian and from the English folder
 * otherwise. Android and iOS read the file through WWW; other platforms read its bytes directly.
 */
using System.Collections;
using UnityEngine;

namespace TimeManagerEngine
{
	public class LogoLoader : MonoBehaviour
	{
		public MeshRenderer logoRender;
        public string       nameLogo;

		IEnumerator Start()
		{
			string filename = System.IO.Path.Combine(Application.streamingAssetsPath, "Localization/" + nameLogo + ".png");                          
            filename = System.IO.Path.Combine(Application.streamingAssetsPath, "Localization_en/" + nameLogo + ".png");

            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                filename = System.IO.Path.Combine(Application.streamingAssetsPath, "Localization_ru/" + nameLogo + ".png");

            }

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{        
				// WWW needs a URL, so a plain path gets a file scheme unless it already carries
				// one.
				if (!filename.Contains("://"))
				{
					filename = "file://" + filename;
				}

				WWW www     = new WWW(filename);

				yield return www;


				logoRender.material.mainTexture = www.texture;  
				www.Dispose();
			}
			else
			{ 
				// The 4x4 size is only a starting size; LoadImage resizes the texture to match the
				// PNG.
				Texture2D tex = new Texture2D(4,4);

				using (System.IO.FileStream fileStream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					byte[] bytes    = new byte[fileStream.Length];	

					fileStream.Read(bytes, 0, (int)fileStream.Length);

					tex.LoadImage(bytes);
				}

				logoRender.material.mainTexture = tex;
			}



		}
	}
}
