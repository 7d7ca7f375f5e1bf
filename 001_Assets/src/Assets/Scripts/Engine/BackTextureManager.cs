/*
 * Builds the level background once. It reads the current level's JSON from streaming assets and
 * passes the grid and environment data to HexGrid and EnvironmentManager. It then renders a
 * dedicated camera a single time into the shared background render texture. The game time scale is
 * set to 0 first, so timers driven by gameDTime stand still.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.IO;
using Newtonsoft.Json;

namespace TimeManagerEngine
{   
    public class BackTextureManager : wqLocalSingletonBehaviour<BackTextureManager>
    {
        public Camera backTextureCamera;
        public tk2dCamera backTK2dCamera;

        LDLevel levelData = new LDLevel();

        public void StartCreatingTexture()
        {
            StartCoroutine(Loading());
        }

        IEnumerator Loading()
        {
            AppTimer.I.gameTimeScale = 0f;
						
            string filePath = string.Empty;
            string json = string.Empty;
			
            // Level 7 resolves to Levels/level_07.txt, because D2 pads the number to two digits.
            filePath = Path.Combine(Application.streamingAssetsPath, "Levels/level_" + Player.I.CurrentLevel.ToString("D2") + ".txt");

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!filePath.Contains("://"))
                    filePath = "file://" + filePath;
			
                WWW www = new WWW(filePath);
                yield return www;
                json = www.text;
                www.Dispose();
            }
            else
            {
                json = File.ReadAllText(filePath);
            }
            
            levelData.Clear();
            LoadLevel(json);
            
            yield return new WaitForSeconds(1f);
            
            backTextureCamera.targetTexture = BackgroundRenderTexture.I.backRTexture;
            backTextureCamera.gameObject.SetActive(true);
            // Render is issued after the end of the frame, and the camera is switched off and
            // detached right after it, so exactly one image is drawn into the texture.
            yield return new WaitForEndOfFrame();
            backTextureCamera.Render();
            backTextureCamera.gameObject.SetActive(false);
            backTextureCamera.targetTexture = null;

        }

        void LoadLevel(string json)
        {
            levelData = JsonConvert.DeserializeObject<LDLevel>(json);
            
            HexGrid.I.LoadData(levelData.grid_cells);
            EnvironmentManager.I.LoadData(levelData.env_objects);
        }
    }
}
