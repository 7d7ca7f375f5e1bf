/*
 * Builds scenes in code and registers them with Runtime by name. It makes the global objects once,
 * inside a BeginLoad and EndLoad bracket. It also provides the shared builders used by both the
 * main menu and the level scene: inactive windows with their clips, the window manager and its
 * shadow, and the confirm, settings, scrollbar and toggle controls. MainMenu builds the profile,
 * settings, achievements, credits and message windows, the bottom panel and the extras. It ends
 * with FinishScene, which adds button sounds and fills any references still empty. The builders
 * rely on Set returning its target so that calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// The scene builders: each creates that scene's objects with the project's own components and sets their
    /// serialized fields the way the saved scene would. Art is names only.
    public static partial class Scenes
    {
        /// <summary>
        /// GameHost.Start calls this before loading the first scene, so every scene name is known
        /// by then.
        /// </summary>
        public static void Register()
        {
            Runtime.RegisterScene("MainMenu", MainMenu);
            RegisterMapScenes();
            RegisterGameScene();
        }

        /// The global objects the first scene makes once and keeps across scenes.
        public static void CreateGlobals()
        {
            // Assets are created before the bracketed load of the objects that persist across
            // scenes.
            Assets.Create();
            Runtime.BeginLoad();
            Make<Player>("Player");
            Make<ProjectSettings>("ProjectSettings").copyright = "© Gnomes Garden";
            var audio = Make<AudioManager>("AudioManager");
            var sounds = new List<AudioClipEntity>();
            var music = new List<AudioClipEntity>();
            // Every AudioClipId gets one entity. Ids whose name starts with "music" become
            // 120-second clips in the music list, for example music_game_01. All other ids become
            // 0.5-second clips in the sounds list.
            foreach (AudioClipId id in Enum.GetValues(typeof(AudioClipId)))
            {
                bool isMusic = id.ToString().StartsWith("music");
                var entity = new AudioClipEntity();
                Set(entity, "id", id);
                Set(entity, "targetAudioClip", AudioClip.Create(id.ToString(), isMusic ? 120f : 0.5f));
                (isMusic ? music : sounds).Add(entity);
            }
            Set(audio, "soundAudioClipEntities", sounds);
            Set(audio, "musicAudioClipEntities", music);
            // The in-game rotation is limited to these two music ids.
            Set(audio, "gameMusicIds", new List<AudioClipId> { AudioClipId.music_game_01, AudioClipId.music_game_02 });
            Make<AppTimer>("AppTimer");
            Runtime.EndLoad();
        }

        /// A window of the scene's window manager: inactive until shown, with its show and hide clips.
        static T Window<T>(string name, Transform parent) where T : wqWindow
        {
            // Made inactive, so it stays hidden until the manager shows it. A single wqCustomClip
            // child is assigned to all eight show and hide clip fields.
            var wnd = Make<T>(name, parent, false);
            wnd.gameObject.AddComponent<tk2dOpacityAdapter>();
            var clip = Make<wqCustomClip>("Clip", wnd.transform);
            foreach (string field in new[] { "animShowClip", "animHideClip", "animShowReverseClip", "animHideReverseClip", "altAnimShowClip", "altAnimHideClip", "altAnimShowReverseClip", "altAnimHideReverseClip" })
                Set(wnd, field, clip);
            return wnd;
        }

        /// <summary>
        /// The shadow is an inactive, fully transparent sprite. When shown, GameHost.CoveredBy
        /// treats it as blocking everything outside the windows. A single-window manager is also
        /// made that points back to this manager.
        /// </summary>
        static wqWindowManager WindowManager(Transform parent, params wqWindow[] windows)
        {
            var manager = Make<wqWindowManager>("WindowManager", parent);
            Set(manager, "windows", windows);
            manager.shadow = Set(Sprite("Shadow", manager.transform, "shadow", false), "_color", new Color(0, 0, 0, 0)).gameObject;
            Make<wqSingleWindowManager>("SingleWindowManager", parent).wndManager = manager;
            return manager;
        }

        /// <summary>
        /// Title and body are private fields; Yes and No send to the panel.
        /// </summary>
        static ConfirmPanel ConfirmPanel(Transform parent)
        {
            var confirm = Window<ConfirmPanel>("ConfirmPanel", parent);
            Set(confirm, "textTitle", Text("Title", confirm.transform));
            Set(confirm, "textBody", Text("Body", confirm.transform));
            Button("Yes", confirm.transform, confirm, "OnButtonClick_Yes");
            Button("No", confirm.transform, confirm, "OnButtonClick_No");
            return confirm;
        }

        /// <summary>
        /// Sound and music each have a sprite button and a slider. The two sliders are scrollbars
        /// that send their named method when scrolled.
        /// </summary>
        static SettingsPanel SettingsPanel(Transform parent)
        {
            var settings = Window<SettingsPanel>("SettingsPanel", parent);
            Transform t = settings.transform;
            settings.soundButton = Button("SoundButton", t, settings, "OnButtonSound_Clicked").gameObject.AddComponent<tk2dSpriteButton>();
            settings.musicButton = Button("MusicButton", t, settings, "OnButtonMusic_Clicked").gameObject.AddComponent<tk2dSpriteButton>();
            settings.soundSlider = Scrollbar("SoundSlider", t, settings, "OnSliderSound_ValueChanged");
            settings.musicSlider = Scrollbar("MusicSlider", t, settings, "OnSliderMusic_ValueChanged");
            settings.fullScreenToggle = Toggle("Fullscreen", t, settings, "OnToggleFullscreen_Toggle");
            settings.systemCursorToggle = Toggle("SystemCursor", t, settings, "OnToggleSystemCursor_Changed");
            Button("Mode", t, settings, "OnModeButtonClicked");
            GameObject modeWindow = Obj("ModeWindow", t, false);
            Set(settings, "modeWindow", modeWindow);
            // The mode toggles are made with no toggle method, and their click method is set on
            // the item instead, so choosing a mode is handled as a click.
            settings.standartModeToggle = Toggle("Standart", modeWindow.transform, settings, null);
            settings.standartModeToggle.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "OnModeStandartChosen";
            settings.easyModeToggle = Toggle("Easy", modeWindow.transform, settings, null);
            settings.easyModeToggle.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "OnModeEasyChosen";
            Button("Close", modeWindow.transform, settings, "OnModeWindowClosed");
            Button("Credits", t, settings, "OnButtonCredits_Clicked");
            Button("Ok", t, settings, "OnButtonOk_Clicked");
            Button("Decline", t, settings, "OnButtonDecline_Clicked");
            settings.m_ShowCreditsEvent = new UnityEngine.Events.UnityEvent();
            // wqSingleWindowManager.Instance is resolved when the event fires, not while the scene
            // is being built.
            settings.m_ShowCreditsEvent.AddListener(() => wqSingleWindowManager.Instance.wndManager.ChangeWndTo("CreditsPanel"));
            return settings;
        }

        /// <summary>
        /// The type command sets these values as percents, for example "type MusicSlider 30".
        /// </summary>
        static tk2dUIScrollbar Scrollbar(string name, Transform parent, Component target, string method)
        {
            var bar = Make<tk2dUIScrollbar>(name, parent);
            bar.sendMessageTarget = target.gameObject;
            bar.SendMessageOnScrollMethodName = method;
            return bar;
        }

        /// <summary>
        /// Button is given a null method, and the toggle carries its own message target and method.
        /// </summary>
        static tk2dUIToggleButton Toggle(string name, Transform parent, Component target, string method)
        {
            tk2dUIItem item = Button(name, parent, target, null);
            var toggle = item.gameObject.AddComponent<tk2dUIToggleButton>();
            toggle.sendMessageTarget = target.gameObject;
            toggle.SendMessageOnToggleMethodName = method;
            return toggle;
        }

        static void MainMenu()
        {
            Transform ui = Obj("UI").transform;

            var players = Window<PlayersPanel>("PlayersPanel", ui);
            players.playersElements = new List<tk2dTextMesh>();
            players.elementsBorders = new List<GameObject>();
            // The six profile labels are named Player1 to Player6 and are clickable. Each sends
            // OnPlayerElement_Clicked to the players panel and has a Border sprite child.
            for (int i = 1; i <= 6; i++)
            {
                tk2dTextMesh label = Text("Player" + i, players.transform);
                label.gameObject.AddComponent<tk2dUIItem>().sendMessageTarget = players.gameObject;
                label.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "OnPlayerElement_Clicked";
                players.playersElements.Add(label);
                players.elementsBorders.Add(Sprite("Border", label.transform, "border").gameObject);
            }
            Set(players, "buttonNew", Button("Create", players.transform, players, "OnButtonCreate_Clicked").gameObject.AddComponent<tk2dSpriteButton>());
            Set(players, "buttonDelete", Button("Delete", players.transform, players, "OnButtonDelete_Clicked").gameObject.AddComponent<tk2dSpriteButton>());
            Button("Ok", players.transform, players, "OnButtonOk_Clicked");

            // Every window of the menu goes into one manager, with the players panel first.
            var manager = WindowManager(ui, players, NewPlayerPanel(ui), AchievementsPanel(ui), SettingsPanel(ui), CreditsPanel(ui), ConfirmPanel(ui), MessagePanel(ui));

            var menu = Make<MainMenuManager>("MainMenu");
            menu.windowManager = manager;
            // BottomPanel must run before the menu buttons, which are parented to the panel it
            // returns.
            Transform panel = BottomPanel(menu);
            Set(menu, "shadowScene", Make<tk2dSprite>("Shadow", menu.transform, false));
            Set(menu, "exitButton", Button("Exit", panel, menu, "OnButtonQuit_Click").gameObject);
            Set(menu, "trophyButton", Button("Trophies", panel, menu, "OpenAchievementsPanel").gameObject);
            Set(menu, "profilesButton", Button("Profiles", panel, menu, "OpenPlayerPanel").gameObject);
            Button("Play", panel, menu, "MoveToMap");
            Button("Settings", panel, menu, "OpenSettingsPanel");
            Set(menu, "extraButton", Button("Extras", panel, menu, null).gameObject);
            var welcome = Make<WelcomeLabel>("WelcomeLabel", menu.transform);
            welcome.label = Text("Label", welcome.transform);
            Set(menu, "welcomeLabel", welcome.gameObject);
            tk2dTextMesh gameName = Text("GameName", menu.transform);
            // The game title text is driven by its localization id.
            gameName.gameObject.AddComponent<LocalizationItem>().stringId = "title_txt_game_name";
            Set(menu, "gameNameText", gameName.gameObject);
            GameObject privacy = Obj("DataPrivacy", menu.transform);
            Button("Accept", privacy.transform, menu, "AcceptDataPrivacy");
            Set(menu, "dataPrivacy", privacy);

            var links = Make<LinkManager>("Links", menu.transform);
            Button("PrivacyPolicy", links.transform, links, "OpenURLPolicePrivacy");
            Button("TermsOfService", links.transform, links, "OpenURLTermsServices");
            Button("OurGames", links.transform, links, "OpenURLOurGames");
            Text("Copyright", menu.transform).gameObject.AddComponent<CopyrightText>().copyrightText = menu.transform.Find("Copyright").GetComponent<tk2dTextMesh>();

            var logo = Make<LogoLoader>("Logo", menu.transform);
            logo.nameLogo = "logo";
            logo.logoRender = logo.gameObject.AddComponent<MeshRenderer>();

            // Clouds get index 1 to 4 and their own sprites.
            for (int i = 1; i <= 4; i++)
            {
                var cloud = Make<SkyCloud>("Cloud" + i, menu.transform);
                cloud.index = i;
                cloud.cloudSprite = cloud.gameObject.AddComponent<tk2dSprite>();
            }
            // Must follow the WelcomeLabel and Links objects, because Extras finds them by name.
            Extras(menu, panel);

            FinishScene();
        }

        /// The last step of each scene: a click sound on every button, then fresh objects for unset references.
        static void FinishScene()
        {
            // The items are copied to a list before components are added. One ButtonSound is added
            // per tk2dUIItem, so an object with two items gets two.
            foreach (tk2dUIItem button in Runtime.Objects.SelectMany(o => o.GetComponents<tk2dUIItem>()).ToList())
                button.gameObject.AddComponent<ButtonSound>();
            FillUnset(Runtime.Roots.ToList(), typeof(Player).Assembly);
        }

        /// The scene manager's bottom panel (its bottomPanelAnim field) with the show and hide clips.
        static Transform BottomPanel(Component manager)
        {
            // Both clips are 0.5 seconds long. The animation is stored in the manager's private
            // bottomPanelAnim field.
            Transform panel = Obj("BottomPanel", manager.transform).transform;
            var anim = panel.gameObject.AddComponent<Animation>();
            anim.AddClip(AnimationClip.Create("bottom_panel_show", 0.5f));
            anim.AddClip(AnimationClip.Create("bottom_panel_hide", 0.5f));
            Set(manager, "bottomPanelAnim", anim);
            return panel;
        }

        static NewPlayerPanel NewPlayerPanel(Transform parent)
        {
            var newPlayer = Window<NewPlayerPanel>("NewPlayerPanel", parent);
            // NameInput is the field the type command fills, for example "type NameInput Bob".
            Set(newPlayer, "nameInput", Make<tk2dUITextInput>("NameInput", newPlayer.transform));
            Set(newPlayer, "cancelButton", Button("Cancel", newPlayer.transform, newPlayer, "OnButtonCancel_Clicked").gameObject.AddComponent<tk2dSpriteButton>());
            Button("Ok", newPlayer.transform, newPlayer, "OnButtonOk_Clicked");
            return newPlayer;
        }

        static AchievementsPanel AchievementsPanel(Transform parent)
        {
            var achievements = Window<AchievementsPanel>("AchievementsPanel", parent);
            var atlas = Make<tk2dSpriteCollectionData>("TrophiesAtlas", achievements.transform);
            // One element per AchievementType, named after the type. All elements share one atlas
            // and send their press and release messages to themselves.
            foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
            {
                var element = Make<AchievementElement>(type.ToString(), achievements.transform);
                element.type = type;
                element.trophieAtlas = atlas;
                element.trophieSprite = element.gameObject.AddComponent<tk2dSprite>();
                var item = element.gameObject.AddComponent<tk2dUIItem>();
                item.sendMessageTarget = element.gameObject;
                item.SendMessageOnDownMethodName = "OnButtonAchievement_Down";
                item.SendMessageOnReleaseMethodName = "OnButtonAchievement_Up";
            }
            Button("Ok", achievements.transform, achievements, "OnButtonOk_Clicked");
            AchievementDescription(achievements.transform);
            return achievements;
        }

        /// The trophy's title and text shown while it is held.
        static AchievementDescription AchievementDescription(Transform parent)
        {
            var description = Make<AchievementDescription>("AchievementDescription", parent);
            // The description panel starts inactive and is shown only while a trophy is held.
            description.panel = Obj("Panel", description.transform, false);
            description.titleLabel = Text("Title", description.panel.transform);
            description.bodyLabel = Text("Body", description.panel.transform);
            return description;
        }

        static CreditsPanel CreditsPanel(Transform parent)
        {
            var credits = Window<CreditsPanel>("CreditsPanel", parent);
            Button("Ok", credits.transform, credits, "OnButtonOk_Clicked");
            return credits;
        }

        static MessagePanel MessagePanel(Transform parent)
        {
            var message = Window<MessagePanel>("MessagePanel", parent);
            Set(message, "textTitle", Text("Title", message.transform));
            Set(message, "textBody", Text("Body", message.transform));
            Button("Ok", message.transform, message, "OnButtonClick_Ok");
            return message;
        }

        /// The extras: the music player and the concept-art viewer, hidden until their handlers are called.
        static void Extras(MainMenuManager menu, Transform panel)
        {
            var extra = Make<GnomesGarden.GUI.ExtraWindow>("ExtraWindow", menu.transform);
            // Each extras window hides itself on Awake and lists itself as the object to hide.
            Set(Set(extra, "hideOnAwake", true), "objectsToHide", extra.gameObject);
            // Opening the extras hides the bottom panel, the welcome label and the links.
            extra.hideObject1 = panel.gameObject;
            extra.hideObject2 = menu.transform.Find("WelcomeLabel").gameObject;
            extra.hideObject3 = menu.transform.Find("Links").gameObject;
            Set(menu, "extraWindow", extra);

            var music = Make<GnomesGarden.GUI.MusicWindow>("MusicWindow", menu.transform);
            Set(Set(music, "hideOnAwake", true), "objectsToHide", music.gameObject);
            Set(music, "audioSource", music.gameObject.AddComponent<AudioSource>());
            // The track list holds two clips of 90 and 80 seconds. Each track view has a name
            // label and its own play and pause buttons.
            var clips = new List<AudioClip> { AudioClip.Create("track_garden", 90f), AudioClip.Create("track_forest", 80f) };
            Set(music, "audioClips", clips);
            var views = new List<GnomesGarden.GUI.AudioPlayerView>();
            for (int i = 1; i <= 3; i++)
            {
                var view = Make<GnomesGarden.GUI.AudioPlayerView>("Track" + i, music.transform);
                Set(view, "objectsToHide", view.gameObject);
                Set(view, "audioClipName", Text("Name", view.transform));
                Set(view, "playButton", Button("Play", view.transform, view, "OnPlayButtonClicked").gameObject);
                Set(view, "pauseButton", Button("Pause", view.transform, view, "OnPauseButtonClicked").gameObject);
                views.Add(view);
            }
            Set(music, "audioViews", views);
            Button("Close", music.transform, music, "Hide");
            // The music and art windows bring back the same three objects that the extras window
            // hides.
            music.showObject1 = extra.hideObject1;
            music.showObject2 = extra.hideObject2;
            music.showObject3 = extra.hideObject3;
            Set(extra, "musicWindow", music);

            var art = Make<GnomesGarden.GUI.ConceptArtWindow>("ConceptArtWindow", menu.transform);
            Set(Set(art, "hideOnAwake", true), "objectsToHide", art.gameObject);
            Set(art, "currentIcon", Make<SpriteRenderer>("Picture", art.transform));
            // Three sprites named concept_art_01 to concept_art_03, stepped through with the Next
            // and Prev buttons.
            Set(art, "icons", Enumerable.Range(1, 3).Select(i => new Sprite { name = "concept_art_0" + i }).ToList());
            Set(art, "nextButton", Button("Next", art.transform, art, "NextIcon").gameObject);
            Set(art, "prevButton", Button("Prev", art.transform, art, "PrevIcon").gameObject);
            Button("Close", art.transform, art, "Hide");
            art.showObject1 = extra.hideObject1;
            art.showObject2 = extra.hideObject2;
            art.showObject3 = extra.hideObject3;
            Set(extra, "conceptArtWindow", art);
        }
    }
}
