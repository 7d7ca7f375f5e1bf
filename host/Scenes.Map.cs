/*
 * Registers the map-side scenes by name with Runtime, and each one is built on demand: the loading
 * screen, the main and extra level maps, and eleven comics. Each builder creates its objects from
 * scratch, wires buttons to manager methods by name through Button, sets serialized fields with
 * Set, and ends with FinishScene. Both maps share one builder that differs only by level range and
 * the extra flag, and all comics share one builder that differs by number.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// Loader, MetaMap, MetaMapExtra and Comics01..Comics11.
        static void RegisterMapScenes()
        {
            Runtime.RegisterScene("Loader", Loader);
            // The main map covers levels 1 to 49; the extra map covers 50 to 59 with extra set.
            Runtime.RegisterScene("MetaMap", () => Map(1, 49, false));
            Runtime.RegisterScene("MetaMapExtra", () => Map(50, 59, true));
            for (int i = 1; i <= 11; i++)
            {
                // The copy is needed because a C# for loop shares a single i across iterations;
                // capturing i directly would make every comic scene build Comics(12) once the loop
                // has ended.
                int number = i;
                // D2 pads to two digits: 1 gives Comics01 and 11 gives Comics11.
                Runtime.RegisterScene("Comics" + number.ToString("D2"), () => Comics(number));
            }
        }

        /// The progress bar, and what pre-renders a level's background before Game_temp.
        static void Loader()
        {
            var loader = Make<Loader>("Loader");
            Sprite("Background", loader.transform, "loading_back");
            Text("Label", loader.transform).gameObject.AddComponent<LocalizationItem>().stringId = "loading_txt_loading";
            loader.progress = Make<tk2dUIProgressBar>("ProgressBar", loader.transform);
            loader.progresRender = loader.progress.gameObject.AddComponent<MeshRenderer>();

            Make<Camera>("MainCamera").gameObject.AddComponent<tk2dCamera>();
            Set(Make<BackgroundRenderTexture>("BackgroundRenderTexture"), "backMaterial", new Material());
            var back = Make<BackTextureManager>("BackTextureManager");
            // The back-texture camera starts inactive, with its tk2dCamera on the same object.
            back.backTextureCamera = Make<Camera>("BackTextureCamera", back.transform, false);
            back.backTK2dCamera = back.backTextureCamera.gameObject.AddComponent<tk2dCamera>();
            // An inactive root for templates: the hex cell and both decoration kinds are created
            // under it, so they start inactive like stored prefabs and are referenced rather than
            // used directly.
            Transform prefabs = Obj("Prefabs", null, false).transform;
            var cell = Make<HexCell>("Cell", prefabs);
            Set(cell, "spriteTile", cell.gameObject.AddComponent<tk2dSprite>());
            Set(Make<HexGrid>("HexGrid"), "cellPrefab", cell);
            var environment = Make<EnvironmentManager>("EnvironmentManager");
            // Gives a decoration template a sprite on its own object and returns that object; it
            // serves both the plain and the animated kind.
            GameObject Decoration(BaseEnvObject obj) { obj.spriteEnvObject = obj.gameObject.AddComponent<tk2dSprite>(); return obj.gameObject; }
            environment.baseEnvObjectPrefab = Decoration(Make<BaseEnvObject>("EnvObject", prefabs));
            environment.animatedEnvObjectPrefab = Decoration(Make<G.Environment.AnimatedEnvObject>("AnimatedEnvObject", prefabs));
            FinishScene();
        }

        /// The level map: one button per level from `first` to `last`, decorations, the bottom panel and the rate-us panel.
        static void Map(int first, int last, bool extra)
        {
            Transform ui = Obj("UI").transform;
            // The window manager receives the achievements, settings, credits and confirm panels,
            // each built under the UI root.
            var manager = WindowManager(ui, AchievementsPanel(ui), SettingsPanel(ui), CreditsPanel(ui), ConfirmPanel(ui));

            var map = Make<MetaMapManager>("MetaMapManager");
            map.windowManager = manager;
            Transform panel = BottomPanel(map);
            Set(map, "shadowScene", Make<UnityEngine.UI.Image>("Shadow", map.transform, false));
            Set(map, "trophyButton", Button("Trophies", panel, map, "OpenAchievementsPanel").gameObject);
            Button("Settings", panel, map, "OpenSettingsPanel");
            Button("Menu", panel, map, "MoveToMainMenu");
            Button("Play", panel, map, "MoveToGame");
            // Only one of the two navigation buttons exists per map: the extra map gets MainMap
            // sending MoveToMetaMap, the main map gets ExtraLevels sending MoveToExtraLevels. Its
            // sprite is btn_ plus the lowercased name.
            Set(map, "extraLevelsButton", (extra ? Button("MainMap", panel, map, "MoveToMetaMap") : Button("ExtraLevels", panel, map, "MoveToExtraLevels")).gameObject);
            // Buy and Restore get a tk2dSpriteButton on the same object as the click item, and the
            // map keeps those.
            map.m_BuyButton = Button("Buy", panel, map, "OnButtonBuy_Clicked").gameObject.AddComponent<tk2dSpriteButton>();
            map.m_RestoreButton = Button("Restore", panel, map, "OnButtonRestore_Clicked").gameObject.AddComponent<tk2dSpriteButton>();

            // The rate-us panel starts inactive; its two buttons send RateUsLater and
            // OpenURLRateGame to the map.
            GameObject rateUs = Obj("RateUsPanel", map.transform, false);
            Text("Title", rateUs.transform).gameObject.AddComponent<LocalizationItem>().stringId = "map_txt_rate_us_header";
            Text("Body", rateUs.transform).gameObject.AddComponent<LocalizationItem>().stringId = "map_dlg_rate_us";
            Button("Later", rateUs.transform, map, "RateUsLater");
            Button("Rate", rateUs.transform, map, "OpenURLRateGame");
            Set(map, "rateUsPanel", rateUs);
            Make<LinkManager>("Links", map.transform);

            map.selectEffect = Sprite("SelectEffect", map.transform, "select_effect").gameObject;
            // One atlas is shared by every level button, flag, star and decoration picture below.
            var atlas = Make<tk2dSpriteCollectionData>("MapButtonsAtlas", map.transform);
            Transform levels = Obj("Levels", map.transform).transform;
            for (int n = first; n <= last; n++)
            {
                var button = Make<MapLevelButton>("Level" + n.ToString("D2"), levels);
                // Buttons step 120 right per level and rise by 80 times n mod 3, using the
                // absolute level number: on the main map level 5 sits at (480, 160), and on the
                // extra map level 50 sits at (0, 160) because 50 mod 3 is 2.
                button.transform.localPosition = new Vector3(120f * (n - first), 80f * (n % 3), 0f);
                button.gameObject.AddComponent<tk2dUIItem>();
                button.levelNum = n;
                button.mapButtonAtlas = atlas;
                button.buttonSprite = button.gameObject.AddComponent<tk2dSprite>();
                button.flag = Make<tk2dSprite>("Flag", button.transform).gameObject;
                button.flag.GetComponent<tk2dSprite>().SetSprite(atlas, "flag");
                button.starsGroup = Obj("Stars", button.transform);
                var stars = new List<GameObject>();
                for (int s = 1; s <= 3; s++)
                {
                    stars.Add(Make<tk2dSprite>("Star" + s, button.starsGroup.transform).gameObject);
                    stars[s - 1].GetComponent<tk2dSprite>().SetSprite(atlas, "star");
                }
                // stars keeps Star1 to Star3 in order at indices 0 to 2.
                button.stars = stars.ToArray();
            }

            string[] decorations = extra ? new[] { "Lighthouse", "Altar" } : new[] { "Mill", "Fountain", "Portal", "Waterfall" };
            for (int i = 0; i < decorations.Length; i++)
            {
                var decoration = Make<MapEnvironmentObject>(decorations[i], map.transform);
                // Integer division spreads the decorations over the range: on the main map the
                // step is (49 - 1) / 4 = 12, giving levels 3, 15, 27 and 39; on the extra map it
                // is (59 - 50) / 2 = 4, giving 52 and 56.
                decoration.levelNum = first + 2 + (last - first) / decorations.Length * i;
                // Each decoration's picture starts inactive and uses the lowercased decoration
                // name from the shared atlas; its idle clip name is built from the same name.
                decoration.envObject = Make<tk2dSprite>("Picture", decoration.transform, false).gameObject;
                decoration.envObject.GetComponent<tk2dSprite>().SetSprite(atlas, decorations[i].ToLowerInvariant());
                decoration.anim = decoration.gameObject.AddComponent<Animation>();
                decoration.anim.AddClip(AnimationClip.Create(decorations[i].ToLowerInvariant() + "_idle", 60f)); // a looping idle clip
            }
            FinishScene();
        }

        /// A comic: three panels side by side under a holder that Next scrolls; a profile can be made here too.
        static void Comics(int number)
        {
            Transform ui = Obj("UI").transform;
            var comics = Make<ComicsManager>("ComicsManager");
            // This window manager holds the new-player and message panels, which is what lets a
            // profile be made from a comic.
            Set(comics, "windowManager", WindowManager(ui, NewPlayerPanel(ui), MessagePanel(ui)));
            Transform panel = BottomPanel(comics);
            Set(comics, "shadowScene", Make<tk2dSprite>("Shadow", comics.transform, false));
            Button("Next", panel, comics, "OnButton_Next");

            GameObject holder = Obj("Panels", comics.transform);
            Set(comics, "panelsHolder", holder);
            var panels = new List<GameObject>();
            for (int i = 1; i <= 3; i++)
            {
                var picture = Make<tk2dSprite>("Panel" + i, holder.transform);
                // Picture names join the padded comic number and the panel index: comic 3, panel 2
                // is comics03_2.
                picture.SetSprite(null, "comics" + number.ToString("D2") + "_" + i);
                // Panels are placed 1366 units apart: x = 0, 1366 and 2732.
                picture.transform.localPosition = new Vector3(1366f * (i - 1), 0f, 0f);
                panels.Add(picture.gameObject);
            }
            // If panels is an array field, Set copies the three objects into a new array; a
            // List<GameObject> field receives this list as is.
            Set(comics, "panels", panels);
            // The closing caption is a child of the third panel, so it moves with the last
            // picture.
            tk2dTextMesh last = Text("LastText", panels[2].transform);
            // Only comic 11 ends with the end text; every other number gets the to-be-continued
            // text.
            last.gameObject.AddComponent<LocalizationItem>().stringId = number == 11 ? "comics_txt_the_end" : "comics_txt_to_be_continued";
            Set(comics, "lastTextMesh", last);
            FinishScene();
        }
    }
}
