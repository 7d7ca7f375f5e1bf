/*
 * Completes the level scene's special objects and enemies on an ObjectsManager: unit clip events,
 * resource and fern colliders, landmarks such as the cableway, well and portals, sheep, troll and
 * hidden objects, then the gremlin and chest, and last the collection-edition landmarks. Local
 * helpers keep the wiring uniform: Special makes a map object with a work-point count and a main
 * sprite, Clips and Clip give an object an Animator and clips whose events name methods to call at
 * given times, and Enemy builds a movable enemy with a clickable child. Results go into the
 * manager's fields directly or through Set. The final loop runs last, so lists that are still
 * empty then fall back to the usual building lists.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects.MapObjects;
using GnomesGarden.Objects.MapObjects;
using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// Prefabs of the special objects and enemies of the level scene.
        static void SpecialPrefabs(ObjectsManager objects)
        {
            GameObject Art(string name, Transform parent, string sprite, bool active = true) { return Sprite(name, parent, sprite, active).gameObject; }
            // workPoints defaults to 1 and is passed on to MapObject; the sprite becomes the
            // object's main picture.
            T Special<T>(string name, string sprite, int workPoints = 1) where T : BaseObject
            {
                T obj = MapObject<T>(name, workPoints);
                obj.spriteObject.SetSprite(null, sprite);
                return obj;
            }
            // Called with no clips, it only provides the object's Animator, as the fern, the
            // running sheep and the sleepyhead use it.
            Animator Clips(GameObject go, params AnimationClip[] clips)
            {
                var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
                foreach (AnimationClip clip in clips) animator.AddClip(clip);
                return animator;
            }
            // Each (time, method) pair becomes one event: the honk clip below calls
            // HonkOnEnemyDone at 0.5 s and HonkFinished at 1 s.
            AnimationClip Clip(string name, float length, params (float time, string method)[] events)
            {
                return AnimationClip.Create(name, length, events.Select(e => new KeyValuePair<float, string>(e.time, e.method)).ToArray());
            }

            // Clip events the units rely on: the fireman's honk (chasing a gremlin, opening a fern), the wizard's cast.
            GameObject fireman = objects.prefab_fireman.transform.Find("Model").gameObject;
            // The check keeps a single events component on the model; the target is set only when
            // the component is created here.
            if (fireman.GetComponent<FiremanAnimationEvents>() == null)
                fireman.AddComponent<FiremanAnimationEvents>().target = objects.prefab_fireman.GetComponent<Fireman>();
            Clips(fireman, Clip("honk", 1f, (0.5f, "HonkOnEnemyDone"), (1f, "HonkFinished")));
            GameObject wizard = objects.prefab_wizard.transform.Find("Model").gameObject;
            if (wizard.GetComponent<WizardAnimationEvents>() == null)
                wizard.AddComponent<WizardAnimationEvents>().target = objects.prefab_wizard.GetComponent<Wizard>();
            // The cast clip spawns its effect at 0.2 s and reports the end at 1 s.
            Clips(wizard, Clip("cast", 1f, (0.2f, "SpawnCastEffect"), (1f, "CastEffectEnded")));

            // Resources: a 2D trigger the gremlin touches; obstacles (ferns) switch a mesh collider off when opened.
            objects.prefab_obstacle.AddComponent<Collider2D>().size = new Vector2(40f, 40f);
            objects.prefab_obstacle.AddComponent<MeshCollider>();
            var fern = Obj("Fern", prefabs);
            Art("Leaves", fern.transform, "fern");
            Clips(fern);
            Make<ParticleSystem>("IdleParticles", fern.transform);
            objects.prefab_fern = fern;
            // The kraken is only a sprite object under prefabs, with no map-object component.
            objects.prefab_kraken = Art("Kraken", prefabs, "kraken");

            objects.prefab_altar = Special<Altar>("Altar", "altar_broken", 2).gameObject;

            var cableway = Special<Cableway>("Cableway", "station", 2);
            cableway.gameObject.AddComponent<MeshCollider>();
            cableway.Cabin = Art("Cabin", cableway.transform, "cableway_cabin", false);
            cableway.Repeared = Art("Repaired", cableway.transform, "station_repaired", false);
            cableway.CabinLeftStation = Obj("CabinLeftStation", cableway.transform).transform;
            cableway.CabinLeftStation.localPosition = new Vector3(0f, 60f, -10f);
            cableway.CabinRightStation = Obj("CabinRightStation", cableway.transform).transform;
            cableway.CabinRightStation.localPosition = new Vector3(0f, 60f, -10f);
            // The rope's start and finish are the very transforms of the cabin's station points,
            // so moving a station point moves the rope end with it.
            cableway.LeftStationRopeStart = cableway.CabinLeftStation;
            cableway.RightStationRopeFinish = cableway.CabinRightStation;
            objects.prefab_cableway = cableway.gameObject;

            // The well reuses the WaterColumn component with four work points, and adds a hidden
            // water effect next to the hidden bucket.
            var well = Special<WaterColumn>("Well", "well", 4);
            well.bucket = Art("Bucket", well.transform, "bucket", false);
            well.WaterEffect = Art("Water", well.transform, "well_water", false);
            objects.prefab_well = well.gameObject;

            // Both portal states use the Portal component through MapObject directly, so Special's
            // main-sprite step is not applied to them.
            objects.prefab_portal = MapObject<Portal>("Portal").gameObject;
            objects.prefab_portal_destroyed = MapObject<Portal>("PortalDestroyed").gameObject;
            objects.big_portal = Special<BigPortal>("BigPortal", "big_portal", 3).gameObject;
            var grandma = Special<GrandmaHouse>("GrandmaHouse", "grandma_house", 3);
            Make<ParticleSystem>("Smoke", grandma.transform);
            objects.granma_house = grandma.gameObject;

            // The two sheepfold stages are kept in order: index 0 is the broken one, index 1 the
            // whole one.
            objects.prefabs_sheepFold = new List<GameObject> { Special<Sheepfold>("Sheepfold01", "sheepfold_broken").gameObject, Special<Sheepfold>("Sheepfold02", "sheepfold").gameObject };
            // The running sheep is built directly, not through MapObject, so its ObjectType is set
            // by hand; its model is the sheep sprite, which also gets the Animator.
            var sheep = Obj("RunningSheep", prefabs).AddComponent<Sheep>();
            sheep.ObjectType = ObjectType.Obj_Sheep;
            sheep.modelTransfrom = Art("Model", sheep.transform, "sheep").transform;
            sheep.animator = Clips(sheep.modelTransfrom.gameObject);
            var sheepObstacle = Special<SheepObstacle>("Sheep", "sheep");
            // The sheep obstacle keeps a reference to the running-sheep template.
            sheepObstacle.sheep = sheep;
            objects.prefab_sheep = sheepObstacle.gameObject;

            var sleepyhead = Special<Sleepyhead>("Sleepyhead", "sleepyhead");
            sleepyhead.modelPivot = Obj("Model", sleepyhead.transform).transform;
            sleepyhead.animator = Clips(sleepyhead.modelPivot.gameObject);
            objects.prefab_sleepyhead = sleepyhead.gameObject;
            var troll = Special<Troll>("Troll", "troll");
            troll.animator = troll.gameObject.AddComponent<tk2dSpriteAnimator>();
            troll.render = troll.GetComponent<MeshRenderer>();
            objects.prefab_troll = troll.gameObject;

            var movable = Special<MovableObstacle>("MovableObstacle", "zuzu");
            Set(movable, "collider", movable.GetComponent<BoxCollider>());
            Set(movable, "animator", Clips(movable.gameObject));
            objects.movableObst = movable.gameObject;

            // The hidden object is given zero work points.
            var hidden = Special<HiddenObject>("HiddenObject", "hidden_object", 0);
            Art("Found", hidden.transform, "hidden_object_found", false);
            // Set returns the hidden object, so the Animator fetched next is the one Clips added,
            // and it is switched off.
            Set(hidden, "anim", Clips(hidden.gameObject)).GetComponent<Animator>().enabled = false;
            // Five sprite entries, each index i paired with hidden_object_0 plus i: index 0 is
            // hidden_object_00 and index 4 is hidden_object_04.
            Set(hidden, "hiddenSprites", Enumerable.Range(0, 5).Select(i => new HiddenSprite { index = i, spriteName = "hidden_object_0" + i }).ToList());
            objects.prefab_hidden_object = hidden.gameObject;

            // The enemies: a gremlin (its model picks up a touched resource by a clip event) and a chest (dies by a clip event);
            // their clickable part is a child, which they switch off when they run home.
            GameObject Enemy<T>(string name, string sprite) where T : BaseMoveableObject
            {
                // Enemies are built directly under prefabs, not through MapObject.
                GameObject go = Obj(name, prefabs);
                go.AddComponent<MeshRenderer>();
                T enemy = go.AddComponent<T>();
                // The click child carries the sprite, the box collider and the UI item, and both
                // spriteObject and uiItem point at it.
                GameObject click = Art("Click", go.transform, sprite);
                click.AddComponent<BoxCollider>();
                enemy.spriteObject = click.GetComponent<tk2dSprite>();
                enemy.uiItem = click.AddComponent<tk2dUIItem>();
                enemy.modelTransfrom = Obj("Model", enemy.transform).transform;
                enemy.animator = Clips(enemy.modelTransfrom.gameObject);
                // The clip name is sound_ plus the lowercased name, so sound_gremlin or
                // sound_chest, each two seconds long.
                enemy.gameObject.AddComponent<AudioSource>().clip = AudioClip.Create("sound_" + name.ToLowerInvariant(), 2f);
                return enemy.gameObject;
            }
            var gremlin = Enemy<Gremlin>("Gremlin", "gremlin").GetComponent<Gremlin>();
            gremlin.modelTransfrom.gameObject.AddComponent<GremlinAnimationEvents>().m_TargetUnit = gremlin;
            // The PickUp event falls at the clip's very end, 0.5 s.
            Clips(gremlin.modelTransfrom.gameObject, Clip("PickUp", 0.5f, (0.5f, "PickUpResource")));
            // The gremlin's collider child points back at the gremlin and gets the same 40 by 40
            // 2D size as a resource.
            gremlin.aCollider = Make<GremlinCollider>("Collider", gremlin.transform);
            gremlin.aCollider.m_TargetUnit = gremlin;
            gremlin.aCollider.gameObject.AddComponent<Collider2D>().size = new Vector2(40f, 40f);
            gremlin.m_ResourceIcon = Art("ResourceIcon", gremlin.transform, "").GetComponent<tk2dSprite>();
            objects.prefab_gremlin = gremlin.gameObject;
            var chest = Enemy<Chest>("Chest", "chest").GetComponent<Chest>();
            // m_Target goes through Set; the events component sits on the model, where the Dead
            // clip plays with its event at the end.
            Set(chest.modelTransfrom.gameObject.AddComponent<ChestAnimationEvents>(), "m_Target", chest);
            Clips(chest.modelTransfrom.gameObject, Clip("Dead", 0.5f, (0.5f, "DeadEvent")));
            objects.prefab_chest = chest.gameObject;

            // Level 50+ (the extra map): collection-edition landmarks; houses and production keep the usual prefabs.
            var flowerAltar = Special<FishNet>("FlowerAltarCE", "Fishnet_broken");
            flowerAltar.gameObject.AddComponent<MeshCollider>();
            Set(flowerAltar, "ceCollection", Make<tk2dSpriteCollectionData>("FlowerAltarAtlas", flowerAltar.transform));
            Set(objects, "flowerAltarCE", flowerAltar.gameObject);
            var lighthouse = Special<Tower>("LighthouseCE", "TowerCE");
            Set(lighthouse, "signal", Art("Light", lighthouse.transform, "lighthouse_light", false));
            Set(objects, "towerCE", lighthouse.gameObject);
            var mushroom = Special<MushroomHouse>("MushroomHouseCE", "mushroom_house", 3);
            Make<ParticleSystem>("Spores", mushroom.transform);
            Set(objects, "mushroomCE", mushroom.gameObject);
            var final = Special<FinalHouse>("FinalHouseCE", "final_house", 3);
            Make<ParticleSystem>("Sparkles", final.transform);
            Set(objects, "finalHouseCE", final.gameObject);
            // Each collection-edition list that is still empty is set to the usual list itself,
            // not a copy: Set assigns a List<GameObject> as is, so both fields then share one
            // list. Lists that already hold prefabs keep them.
            foreach (var (field, usual) in new[] { ("druidCE", objects.prefabs_wizardHouses), ("fireStationnCE", objects.prefabs_firemanHouses),
                ("humorstHouseCE", objects.prefabs_humoristHouses), ("millsCE", objects.prefabs_mills), ("minesCE", objects.prefabs_mines),
                ("quarriesCE", objects.prefabs_quarries), ("samnillsCE", objects.prefabs_sawmills) })
                if (((List<GameObject>)Get(objects, field)).Count == 0) Set(objects, field, usual);
        }
    }
}
