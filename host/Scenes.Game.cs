/*
 * Builds the Game_temp level scene in code. An inactive Prefabs root holds templates, and the UI
 * tree gets the level's windows and HUD panels. One object is made per manager type, then the hex
 * grid, decorations, effects, map objects, units, background and camera. Private serialized fields
 * are set by name through Set, and public ones are assigned directly. The static prefabs transform
 * is shared by the helper methods, so GameTemp sets it first. Tutorial prefabs and hint parts come
 * next, and FillUnset runs last to supply objects for any references still left empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GnomesGarden.GUI;
using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// Game_temp: the level scene.
        static void RegisterGameScene()
        {
            // Registered under the name that Runtime.LoadSceneNow and scene changes look up.
            Runtime.RegisterScene("Game_temp", GameTemp);
        }

        /// <summary>
        /// The inactive root under which every template of the level is parented. Because it is
        /// inactive, its children are missed by FindActive and Screen, which both require
        /// activeInHierarchy.
        /// </summary>
        static Transform prefabs;

        static void GameTemp()
        {
            // Must come first: GameUI already parents the WorkPanel template here.
            prefabs = Obj("Prefabs", null, false).transform;
            GameUI(Obj("UI").transform);
            Transform managers = Obj("Managers").transform;
            // One object per manager type, named after the type, with that component added by Type
            // in the array's order.
            foreach (Type type in new[] { typeof(ObjectsDataManager), typeof(LevelDataManager), typeof(GameLogicManager), typeof(TaskManager),
                typeof(PathGraph), typeof(PathesUtility), typeof(ScheduleHelper), typeof(EnemyManager), typeof(BoostsManager),
                typeof(InfoPanelManager), typeof(TutorialsManager), typeof(ObjectsHighlighter) })
                Obj(type.Name, managers).AddComponent(type);

            // The grid's private cellPrefab is an inactive Cell template whose private spriteTile
            // is set to its own sprite.
            var grid = Make<HexGrid>("HexGrid", managers);
            var cell = Make<HexCell>("Cell", prefabs);
            Set(cell, "spriteTile", cell.gameObject.AddComponent<tk2dSprite>());
            Set(grid, "cellPrefab", cell);
            EnvironmentPrefabs(Make<EnvironmentManager>("EnvironmentManager", managers));
            Effects(Make<EffectManager>("EffectManager", managers));

            // The action queue's checkmark and circle markers are active sprites kept under the
            // inactive prefabs root.
            var queue = Make<ActionsQueueManager>("ActionsQueueManager", managers);
            queue.prefab_checkmark = Sprite("Checkmark", prefabs, "checkmark").gameObject;
            queue.prefab_circle = Sprite("Circle", prefabs, "circle").gameObject;

            // The achievement toast holds a trophy element and a Toast animation with its four
            // clips. AchievementManager shows achievements through this panel.
            var toast = Make<GameAchievementPanel>("GameAchievementPanel", managers);
            toast.trophieIcon = Make<AchievementElement>("Trophy", toast.transform);
            toast.trophieIcon.trophieSprite = toast.trophieIcon.gameObject.AddComponent<tk2dSprite>();
            toast.anim = Panel("Toast", toast.transform, "game_achievement_show", "game_achievement_hide", "game_achievement_show_banner", "game_achievement_hide_banner");
            Make<AchievementManager>("AchievementManager", managers).panel = toast;
            // The map prefabs are wired before the Ground button is made, which sends
            // OnBGColliderClicked to ObjectsManager.I.
            Objects(Make<ObjectsManager>("ObjectsManager"));
            var background = Button("Ground", null, ObjectsManager.I, "OnBGColliderClicked").gameObject.AddComponent<BoxCollider>();
            // A 100000-unit box at z 1000 acts as a backdrop under the whole map for clicks on
            // empty ground.
            background.size = new Vector3(100000f, 100000f, 1f);
            background.transform.position = new Vector3(0, 0, 1000f);

            var back = Make<Background>("Background");
            back.backSprite = back.gameObject.AddComponent<tk2dSprite>();
            // Makes ParticlesPack01 to ParticlesPack04 as inactive sprites and stores them in the
            // matching private m_ParticlesPack0N fields.
            for (int i = 1; i <= 4; i++) Set(back, "m_ParticlesPack0" + i, Sprite("ParticlesPack0" + i, back.transform, "particles_world_" + i, false).gameObject);

            // The tk2dCamera added here is the one that Screen reports zoom and position for.
            var camera = Make<Camera>("MainCamera");
            var handler = camera.gameObject.AddComponent<GnomesGarden.Utils.CameraHandler>();
            Set(handler, "mainCamera", camera);
            Set(handler, "tk2DCamera", camera.gameObject.AddComponent<tk2dCamera>());

            // Depends on the TutorialsManager made in the managers loop above.
            TutorialPrefabs(UnityEngine.Object.FindObjectOfType<TutorialsManager>());
            // First finds the UI root by name among the roots; it exists because GameUI was called
            // with it at the start.
            HintParts(managers, Runtime.Roots.First(o => o.name == "UI").transform);
            // Runs last, so only references that all the explicit wiring above left empty get
            // filled. Component types are taken from the assembly that defines Player.
            FillUnset(Runtime.Roots.ToList(), typeof(Player).Assembly);
        }

        /// The decoration prefabs: a sprite that shows the decoration's name.
        static void EnvironmentPrefabs(EnvironmentManager environment)
        {
            // Each decoration template gets its own tk2dSprite as spriteEnvObject, which shows the
            // decoration's name.
            BaseEnvObject Decoration<T>(string name) where T : BaseEnvObject
            {
                var obj = Make<T>(name, prefabs);
                obj.spriteEnvObject = obj.gameObject.AddComponent<tk2dSprite>();
                return obj;
            }
            environment.baseEnvObjectPrefab = Decoration<BaseEnvObject>("EnvObject").gameObject;
            environment.animatedEnvObjectPrefab = Decoration<G.Environment.AnimatedEnvObject>("AnimatedEnvObject").gameObject;
        }

        /// <summary>
        /// Every effect template carries one ParticleSystem. Only EffectDefault and
        /// EffectFinishLevel also get it in their particleSystems array; the other effect types
        /// just have the component.
        /// </summary>
        static void Effects(EffectManager effects)
        {
            GameObject Effect<T>(string name, bool loop = false) where T : EffectBase
            {
                var effect = Make<T>(name, prefabs);
                var particles = effect.gameObject.AddComponent<ParticleSystem>();
                // Only EffectBuildingLoop passes loop = true; every other effect plays once.
                particles.loop = loop;
                if (effect is EffectDefault d) d.particleSystems = new[] { particles };
                if (effect is EffectFinishLevel f) f.particleSystems = new[] { particles };
                return effect.gameObject;
            }
            // Resource effects have a particle system, an Icon child whose iconSprite is whatever
            // tk2dSprite that child carries, and a Value text.
            GameObject ResourceEffect(string name)
            {
                var effect = Make<EffectResource>(name, prefabs);
                effect.particleSystems = new[] { effect.gameObject.AddComponent<ParticleSystem>() };
                effect.icon = Make<GameIconView>("Icon", effect.transform);
                effect.icon.iconSprite = effect.icon.GetComponent<tk2dSprite>();
                effect.value = Text("Value", effect.transform);
                return effect.gameObject;
            }
            // Each EffectManager field gets its own template, named after the field's effect.
            effects.effectFinishLevel = Effect<EffectFinishLevel>("EffectFinishLevel");
            effects.effectBuildingEnd = Effect<EffectDefault>("EffectBuildingEnd");
            effects.effectBuildingLevelUp = Effect<EffectBuildingLevelUp>("EffectBuildingLevelUp");
            effects.effectBuildingLoop = Effect<EffectDefault>("EffectBuildingLoop", true);
            effects.effectStoneDestruction = Effect<EffectDefault>("EffectStoneDestruction");
            effects.effectWoodDestruction = Effect<EffectDefault>("EffectWoodDestruction");
            effects.effectWorkSpark = Effect<EffectDefault>("EffectWorkSpark");
            effects.effectFallDownResource = ResourceEffect("EffectFallDownResource");
            effects.effectFlyUpResurces = ResourceEffect("EffectFlyUpResources");
            effects.effectResourceGroup = Effect<EffectResourcesGroup>("EffectResourceGroup");
            effects.effectFarmGrow = Effect<EffectDefault>("EffectFarmGrow");
            effects.effectItemFly = Effect<EffectItemFly>("EffectItemFly");
            effects.effectSeed = Effect<EffectSeed>("EffectSeed");
            effects.effectCommonMagic = Effect<EffectDefault>("EffectCommonMagic");
            effects.effectBoostAvailable = Effect<EffectDefault>("EffectBoostAvailable");
            effects.effectButterflies = Effect<EffectDefault>("EffectButterflies");
        }

        /// A map object prefab: sprite, clickable item, collider and work points around it.
        static T MapObject<T>(string name, int workPoints = 1) where T : BaseObject
        {
            GameObject go = Obj(name, prefabs);
            go.AddComponent<BoxCollider>();
            var obj = go.AddComponent<T>();
            obj.spriteObject = go.AddComponent<tk2dSprite>();
            obj.uiItem = go.AddComponent<tk2dUIItem>();
            if (obj is BaseMapObject map)
                map.workPoints = Enumerable.Range(0, workPoints).Select(i =>
                {
                    Transform point = Obj("WorkPoint" + i, go.transform).transform;
                    point.localPosition = new Vector3(-40f + 80f * i / Math.Max(1, workPoints - 1), -30f, 0f);
                    return new WorkPoint { visualPoint = point };
                }).ToList();
            return obj;
        }

        /// <summary>
        /// The Animator sits on the Model child, so Screen reports a unit's animation on its Model
        /// line. A TrailRenderer child serves as the speed-boost effect.
        /// </summary>
        static GameObject Unit<T>(string name) where T : Unit
        {
            GameObject go = Obj(name, prefabs);
            go.AddComponent<BoxCollider>();
            var unit = go.AddComponent<T>();
            unit.spriteObject = go.AddComponent<tk2dSprite>();
            unit.uiItem = go.AddComponent<tk2dUIItem>();
            unit.modelTransfrom = Obj("Model", go.transform).transform;
            unit.animator = unit.modelTransfrom.gameObject.AddComponent<Animator>();
            unit.effect_speedBoost = Make<TrailRenderer>("SpeedBoost", go.transform).gameObject;
            return go;
        }

        /// <summary>
        /// Three tiers named name01 to name03, for example House01, House02 and House03, each with
        /// two work points.
        /// </summary>
        static List<GameObject> Tiers<T>(string name) where T : BaseObject
        {
            return Enumerable.Range(1, 3).Select(i => MapObject<T>(name + "0" + i, 2).gameObject).ToList();
        }

        /// <summary>
        /// House variants all use the House component, and production buildings all use
        /// ProductionBuilding; only the names differ.
        /// </summary>
        static void Objects(ObjectsManager objects)
        {
            objects.prefab_baseObject = MapObject<BaseMapObject>("BaseObject").gameObject;
            objects.prefab_worker = Unit<Worker>("Worker");
            objects.prefab_fireman = Unit<Fireman>("Fireman");
            objects.prefab_wizard = Unit<Wizard>("Wizard");
            objects.prefab_humorist = Unit<Humorist>("Humorist");
            objects.prefabs_houses = Tiers<House>("House");
            objects.prefabs_wizardHouses = Tiers<House>("WizardHouse");
            objects.prefabs_firemanHouses = Tiers<House>("FiremanHouse");
            objects.prefabs_humoristHouses = Tiers<House>("HumoristHouse");
            objects.prefabs_mills = Tiers<ProductionBuilding>("Mill");
            objects.prefabs_sawmills = Tiers<ProductionBuilding>("Sawmill");
            objects.prefabs_quarries = Tiers<ProductionBuilding>("Quarry");
            objects.prefabs_mines = Tiers<ProductionBuilding>("Mine");
            objects.prefab_obstacle = MapObject<Obstacle>("Obstacle").gameObject;
            // The building area template gets an extra Icon sprite child.
            var area = MapObject<BuildingArea>("BuildingArea");
            area.icon = Make<tk2dSprite>("Icon", area.transform);
            objects.prefab_buildingArea = area.gameObject;
            BuildingPrefabs(objects);
            SpecialPrefabs(objects);
        }

        /// <summary>
        /// Every window is built through Window, so each starts inactive until the window manager
        /// shows it. Buttons send the named method to their panel component.
        /// </summary>
        static void GameUI(Transform ui)
        {
            var start = Window<StartPanel>("StartPanel", ui);
            start.textTitle = Text("Title", start.transform);
            start.startLevelText = Text("Description", start.transform);
            // Each goal label is named Text under Goal1 to Goal6, so a command has to name it by
            // path, for example "Goal3/Text".
            start.tasks = Enumerable.Range(1, 6).Select(i => Text("Text", Obj("Goal" + i, start.transform).transform)).ToArray();
            Button("Ok", start.transform, start, "OnButtonOk_Click");

            var message = Window<StartMessage>("StartMessage", ui);
            // The PC start message carries fixed instruction text; the mobile variant is an empty
            // object.
            message.startTextPc = Text("Text", message.transform, "Click the objects to give your gnomes work!").gameObject;
            message.startTextMobile = Obj("TextMobile", message.transform);
            Button("Ok", message.transform, message, "OnButtonOk_Click");

            var pause = Window<PausePanel>("PausePanel", ui);
            Button("Continue", pause.transform, pause, "OnButtonContinue_Click");
            Button("Restart", pause.transform, pause, "OnButtonRestart_Click");
            Button("Settings", pause.transform, pause, "OnButtonSettings_Clicked");
            Button("Map", pause.transform, pause, "OnButtonMap_Clicked");
            Button("Menu", pause.transform, pause, "OnButtonMenu_Clicked");

            var settings = SettingsPanel(ui);
            var credits = Window<CreditsPanel>("CreditsPanel", ui);
            Button("Ok", credits.transform, credits, "OnButtonOk_Clicked");
            var confirm = ConfirmPanel(ui);

            var finish = Window<FinishPanel>("FinishPanel", ui);
            finish.buttonGroupNormal = Obj("Buttons", finish.transform);
            finish.buttonGroupExpert = Obj("ButtonsExpert", finish.transform);
            // Both groups get Continue and Restart, so the normal and expert buttons are told
            // apart by path ("Buttons/Continue" or "ButtonsExpert/Continue") or by "#2".
            foreach (GameObject group in new[] { finish.buttonGroupNormal, finish.buttonGroupExpert })
            {
                Button("Continue", group.transform, finish, "OnButtonContinue_Click");
                Button("Restart", group.transform, finish, "OnButtonRestart_Click");
            }
            // The finish stars start inactive, unlike the timer panel's stars.
            finish.stars = Enumerable.Range(1, 3).Select(i => Sprite("Star" + i, finish.transform, "star", false).gameObject).ToArray();
            finish.trophiesGroup = Obj("Trophies", finish.transform);
            finish.trophies = Enumerable.Range(1, 3).Select(i => Make<AchievementElement>("Trophy" + i, finish.trophiesGroup.transform)).ToArray();
            foreach (AchievementElement trophy in finish.trophies) trophy.trophieSprite = trophy.gameObject.AddComponent<tk2dSprite>();

            AchievementDescription(ui);
            // GameGUIManager is made after every window, so the window manager's list can hold
            // them all.
            var gui = Make<GameGUIManager>("GameGUI", ui);
            gui.windowManager = WindowManager(ui, start, message, pause, settings, credits, confirm, finish);
            // Panel creates the BottomPanel, ResourcesPanel and TimerPanel objects. The ui.Find
            // calls below depend on these lines having already run.
            Set(gui, "bottomPanelAnim", Panel("BottomPanel", ui, "bottom_panel_show", "bottom_panel_hide"));
            Set(gui, "resourcesPanelAnim", Panel("ResourcesPanel", ui, "resource_panel_show", "resource_panel_hide", "resource_panel_show_banner", "resource_panel_hide_banner"));
            Set(gui, "timerPanelAnim", Panel("TimerPanel", ui, "timer_panel_show", "timer_panel_hide"));
            // The scene shadow and the UI blocker start inactive. The blocker is the object that
            // GameHost.CoveredBy reads back through "uiBlocker".
            Set(gui, "shadowScene", Make<tk2dSprite>("Shadow", ui, false));
            Set(gui, "uiBlocker", Obj("UIBlocker", ui, false));
            // MobileGUIManager is built with new rather than added as a component, and it is
            // assigned with its one anchor field set.
            var mobile = new MobileGUIManager();
            Set(mobile, "_anchorUpperCenter", Make<tk2dCameraAnchor>("AnchorUpperCenter", ui));
            Set(gui, "mobileGuiManager", mobile);
            // The tutorial switch and the Pause button both live in the bottom panel and send to
            // the GUI manager.
            tk2dUIItem tutorialButton = Button("TutorialSwitch", ui.Find("BottomPanel"), gui, "OnChangeTutorialEnabledButton_clicked");
            Set(gui, "changeTutorialEnabledButton", tutorialButton.gameObject);
            Set(gui, "changeTutorialEnabledLabel", Text("Label", tutorialButton.transform));
            Button("Pause", ui.Find("BottomPanel"), gui, "OpenPausePanel");
            Boosts(ui.Find("BottomPanel"));

            Transform resources = ui.Find("ResourcesPanel");
            // The resource counters are added onto the existing ResourcesPanel object, not onto a
            // new one.
            var have = resources.gameObject.AddComponent<ResourcesHavePanel>();
            have.valueFood = Text("Food", resources);
            have.valueWood = Text("Wood", resources);
            have.valueStone = Text("Stone", resources);
            have.valueGem = Text("Gem", resources);

            Transform timerPanel = ui.Find("TimerPanel");
            var timer = timerPanel.gameObject.AddComponent<TimerPanel>();
            timer.levelNumber = Text("Level", timerPanel);
            // Each timer star gets its own Animation.
            timer.stars = Enumerable.Range(1, 3).Select(i => Sprite("Star" + i, timerPanel, "star").gameObject).ToArray();
            timer.starsAnims = timer.stars.Select(s => s.AddComponent<Animation>()).ToArray();
            // Screen prints this bar as "progress N".
            timer.timeProgress = Make<tk2dUIProgressBar>("Progress", timerPanel);
            timer.hideEffect = Make<ParticleSystem>("HideEffect", timerPanel, false);

            var tasks = Make<TasksPanel>("TasksPanel", ui);
            tasks.tasks = Enumerable.Range(1, 6).Select(i => Text("Text", Obj("Goal" + i, tasks.transform).transform)).ToArray();
            // Every task text gets an Icon sprite child and a particle system for its completion
            // effect.
            tasks.tasksIcons = tasks.tasks.Select(t => (tk2dBaseSprite)Make<tk2dSprite>("Icon", t.transform)).ToArray();
            tasks.tasksEndEffect = tasks.tasks.Select(t => t.gameObject.AddComponent<ParticleSystem>()).ToArray();

            var panels = Make<ActionPanelsManager>("ActionPanels", ui);
            panels.panelsContainer = Obj("Container", panels.transform);
            panels.noWayPanel = Text("NoWayPanel", panels.panelsContainer.transform, "No way!").gameObject;
            panels.noWellPanel = Text("NoWellPanel", panels.panelsContainer.transform, "No well!").gameObject;
            panels.sheepFoldNotRestored = Text("SheepfoldPanel", panels.panelsContainer.transform, "Restore the sheepfold!").gameObject;
            // The work panel is a template under prefabs with a private timer label, not a child
            // of the container.
            var work = Make<WorkPanel>("WorkPanel", prefabs);
            Set(work, "timerLabel", Text("Timer", work.transform));
            panels.workPanel = work.gameObject;
            // NoResourcesPanel n has n icons, each with a Value text under it. NoResourcesPanel3,
            // for example, has Icon1 to Icon3, with Value3 under Icon3.
            panels.noResourcesPanels = Enumerable.Range(1, 4).Select(n =>
            {
                var panel = Make<NoResourcesPanel>("NoResourcesPanel" + n, panels.panelsContainer.transform);
                panel.icon = Enumerable.Range(1, n).Select(i => { var icon = Make<GameIconView>("Icon" + i, panel.transform); icon.iconSprite = icon.GetComponent<tk2dSprite>(); return icon; }).ToArray();
                panel.textValue = Enumerable.Range(1, n).Select(i => Text("Value" + i, panel.icon[i - 1].transform)).ToArray();
                return panel;
            }).ToArray();
            // The children are copied to a list first. All seven container panels (the three text
            // warnings and the four resource panels) are then hidden until needed.
            foreach (Transform child in panels.panelsContainer.transform.Cast<Transform>().ToList()) child.gameObject.SetActive(false);
        }

        /// The boost buttons: each item sends its own OnClick and shows its cooldown fill and work bar.
        static void Boosts(Transform parent)
        {
            // One button per boost type, named after the enum value. Each button gets its own
            // Atlas child and a Fill sprite named "boost_" plus the lowercased type, for example
            // boost_freezetime.
            var panel = Make<BoostsPanel>("BoostsPanel", parent);
            var items = new List<UIBoostItem>();
            foreach (BoostsManager.BoostType type in new[] { BoostsManager.BoostType.FreezeTime, BoostsManager.BoostType.MovementSpeed, BoostsManager.BoostType.WorkSpeed })
            {
                var atlas = Make<tk2dSpriteCollectionData>("Atlas", panel.transform);
                var item = Button(type.ToString(), panel.transform, panel, "OnClick").gameObject.AddComponent<UIBoostItem>();
                // This line replaces the panel target that Button set, so clicks reach the item's
                // own component.
                item.GetComponent<tk2dUIItem>().sendMessageTarget = item.gameObject;
                item.boostType = type;
                item.sprite_foreground = Make<tk2dFilledSprite>("Fill", item.transform);
                item.sprite_foreground.SetSprite(atlas, "boost_" + type.ToString().ToLowerInvariant());
                items.Add(item);
            }
            // The list goes into the panel's private boostItems field, in the order FreezeTime,
            // MovementSpeed, WorkSpeed.
            Set(panel, "boostItems", items);
        }

        /// A HUD panel whose legacy animation holds the named clips.
        static Animation Panel(string name, Transform parent, params string[] clips)
        {
            // Every clip is created 0.5 seconds long, so a show or hide finishes within one
            // SettleSeconds run.
            var anim = Make<Animation>(name, parent);
            foreach (string clip in clips) anim.AddClip(AnimationClip.Create(clip, 0.5f));
            return anim;
        }
    }
}
