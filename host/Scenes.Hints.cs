using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// The hints and feedback of the level scene: info panels, highlights and their atlases, and the names that
        /// make boost states and effects show on the text screen.
        static void HintParts(Transform managers, Transform ui)
        {
            // Info panels: one per count of needed resources (1..5), each with its title, need and give groups.
            var info = managers.GetComponentInChildren<InfoPanelManager>();
            // Panels are parented under the UI, not under the manager.
            info.panelsContainer = Obj("InfoPanels", ui).transform;
            GameIconView Icon(string name, Transform parent)
            {
                var icon = Make<GameIconView>(name, parent);
                icon.iconSprite = icon.GetComponent<tk2dSprite>();
                return icon;
            }
            // Panel n has n need icons, each with its own Value text. Every panel has one give
            // icon.
            info.panels = Enumerable.Range(1, 5).Select(n =>
            {
                // Panels start inactive.
                var panel = Make<InfoPanel>("InfoPanel" + n, info.panelsContainer, false);
                panel.textTitle = Text("Title", panel.transform);
                panel.needGroup = Obj("Need", panel.transform);
                panel.textNeed = Text("Label", panel.needGroup.transform);
                panel.needIcons = Enumerable.Range(1, n).Select(i => Icon("Icon" + i, panel.needGroup.transform)).ToArray();
                panel.needValues = panel.needIcons.Select(icon => Text("Value", icon.transform)).ToArray();
                panel.giveGroup = Obj("Give", panel.transform);
                panel.textGive = Text("Label", panel.giveGroup.transform);
                panel.giveIcons = Icon("Icon", panel.giveGroup.transform);
                panel.giveValues = Text("Value", panel.giveIcons.transform);
                panel.enoughColor = Color.white;
                panel.notEnoughColor = new Color(1f, 0f, 0f, 1f);
                return panel;
            }).ToArray();

            // The periodic highlight: an atlas with the objects' sprite names, and the map objects that pulse in it.
            Set(managers.GetComponentInChildren<ObjectsHighlighter>(), "highlightingAtlas", Make<tk2dSpriteCollectionData>("HighlightAtlas", managers));
            var objects = Object.FindObjectOfType<ObjectsManager>();
            // The obstacle and the building area, plus every tier of houses and production
            // buildings, get a HighlightingObject.
            foreach (GameObject prefab in new[] { objects.prefab_obstacle, objects.prefab_buildingArea }
                .Concat(new[] { objects.prefabs_houses, objects.prefabs_wizardHouses, objects.prefabs_firemanHouses, objects.prefabs_humoristHouses,
                    objects.prefabs_mills, objects.prefabs_sawmills, objects.prefabs_quarries, objects.prefabs_mines }.SelectMany(l => l)))
                prefab.AddComponent<HighlightingObject>();

            // Boost items: the ready background, the working glow and the cooldown line, named so the screen shows them.
            foreach (UIBoostItem item in ui.GetComponentsInChildren<UIBoostItem>(true))
            {
                item.sprite_background = Make<tk2dSprite>("Background", item.transform);
                item.sprite_background.SetSprite(null, "boost_ready");
                item.sprite_active = Make<tk2dSprite>("Active", item.transform, false);
                item.sprite_active.SetSprite(null, "boost_working");
                item.sprite_coolDownLine = Make<tk2dSprite>("CooldownLine", item.transform, false);
                item.sprite_coolDownLine.SetSprite(null, "boost_cooldown");
                item.workTimeProgressBar = Make<tk2dUIProgressBar>("WorkTime", item.transform, false);
            }

            // The worker's tool clips strike every 0.8 s: stone chips, sparks and wood chips at the work point.
            GameObject model = objects.prefab_worker.transform.Find("Model").gameObject;
            model.AddComponent<WorkerAnimationEvents>().target = objects.prefab_worker.GetComponent<Worker>();
            // Keys fall at 0.4 + 0.8·i seconds for i from 0 to 74: 0.4, 1.2, and so on up to 59.6.
            foreach (var (clip, method) in new[] { ("Pick", "Spawn_PickEffect"), ("Hammer", "Spawn_HummerEffect"), ("Axe", "Spawn_AxeEffect") })
                model.GetComponent<Animator>().AddClip(AnimationClip.Create(clip, 60f,
                    Enumerable.Range(0, 75).Select(i => new System.Collections.Generic.KeyValuePair<float, string>(0.4f + 0.8f * i, method)).ToArray()));

            // Effects: each prefab shows a sprite named after it while it lives.
            var effects = managers.GetComponentInChildren<EffectManager>();
            // Only the public GameObject fields of EffectManager are used. Prefabs that already
            // have a sprite are left as they are.
            foreach (var field in typeof(EffectManager).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                if (field.GetValue(effects) is GameObject prefab && prefab.GetComponent<tk2dBaseSprite>() == null)
                    prefab.AddComponent<tk2dSprite>().SetSprite(null, "fx_" + prefab.name.Substring("Effect".Length).ToLowerInvariant());
        }
    }
}
