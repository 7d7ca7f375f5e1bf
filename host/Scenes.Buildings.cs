/*
 * Completes the level scene's building, farm, tree and landmark prefabs on an ObjectsManager,
 * wiring each one's child sprites, icons, work points and texts. House and production prefabs
 * already sit in the manager's tier lists and are only decorated here; the other objects come from
 * MapObject and are then stored in the manager's prefab fields. Two local helpers do the shared
 * work: Upgradeable adds the upgrade icon to any set of prefabs, and WorkPoints tops a map
 * object's work points up to a count. Several sprite names are built from prefab names or indices,
 * so renaming a prefab changes which picture it asks for.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects.MapObjects;
using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// Prefabs of the buildings, farms, trees and landmarks of the level scene.
        static void BuildingPrefabs(ObjectsManager objects)
        {
            // Upgradeable buildings show whether the next tier can be paid; houses show a head per unit at home.
            void Upgradeable(IEnumerable<GameObject> tiers)
            {
                // Takes any sequence of prefabs, so it serves single-prefab arrays here and the
                // whole Devocote list below; each prefab gets its own icon child.
                foreach (GameObject go in tiers)
                    Set(go.AddComponent<UpgradeableBuilding>(), "upgradeableIcon", Sprite("UpgradeIcon", go.transform, "building_not_enough_resources_to_upgrade"));
            }
            // A house keeps a work point for each unit at home, so it needs as many as its top tier has units.
            void WorkPoints(BaseMapObject map, int count)
            {
                // Starting at the current count only adds what is missing: with one point present
                // and a count of 3, it adds WorkPoint1 at y -50 and WorkPoint2 at y -70. A list
                // already at or above the count is left alone.
                for (int i = map.workPoints.Count; i < count; i++)
                {
                    Transform point = Obj("WorkPoint" + i, map.transform).transform;
                    point.localPosition = new Vector3(0f, -30f - 20f * i, 0f);
                    map.workPoints.Add(new WorkPoint { visualPoint = point });
                }
            }
            // heads and houseLists are parallel by index k: the first house list gets
            // ico_head_builder, wizard houses ico_head_mage, and so on. Reordering one array
            // without the other gives houses the wrong heads.
            string[] heads = { "ico_head_builder", "ico_head_mage", "ico_head_firefighter", "ico_head_humorist" };
            var houseLists = new[] { objects.prefabs_houses, objects.prefabs_wizardHouses, objects.prefabs_firemanHouses, objects.prefabs_humoristHouses };
            // Only the first three tiers of each house list are read, and each list must hold at
            // least three prefabs or the indexing throws.
            for (int k = 0; k < 4; k++)
                for (int tier = 0; tier < 3; tier++)
                {
                    House house = houseLists[k][tier].GetComponent<House>();
                    // Tier t gets t + 1 head sprites, Unit1 up to Unit(t+1): tier 0 shows one head
                    // and tier 2 shows three.
                    house.iconUnit = Enumerable.Range(1, tier + 1).Select(i => (tk2dBaseSprite)Sprite("Unit" + i, house.transform, heads[k])).ToArray();
                    Upgradeable(new[] { house.gameObject });
                    // Every tier is given three work points, the top tier's head count, even when
                    // it shows fewer heads.
                    WorkPoints(house, 3);
                }
            var production = new[] { objects.prefabs_mills, objects.prefabs_sawmills, objects.prefabs_quarries, objects.prefabs_mines };
            foreach (GameObject go in houseLists.Concat(production).SelectMany(l => l))
                go.GetComponent<BaseObject>().spriteObject.SetSprite(null, go.name.ToLowerInvariant());
            for (int k = 0; k < 4; k++)
                foreach (GameObject go in production[k])
                {
                    var building = go.GetComponent<ProductionBuilding>();
                    // The cast relies on the order mills, sawmills, quarries, mines matching
                    // ResourceType values 0 to 3; k doubles as the resource index.
                    building.product_type = (ResourceType)k;
                    building.m_HumoristIcon = Sprite("HumoristIcon", go.transform, "ico_head_humorist").gameObject;
                    building.m_ActiveHumoristIcon = Sprite("ActiveHumoristIcon", go.transform, "humorist_active", false).gameObject;
                    Upgradeable(new[] { go });
                }
            // The product flying out of a production building shows the resource it will be.
            var flyingItem = MapObject<Obstacle>("FlyingItem");
            // The flying item is placed under the EffectItemFly prefab and also stored as that
            // effect's obstacle, so the two prefabs stay paired.
            flyingItem.transform.SetParent(prefabs.Find("EffectItemFly"), false);
            prefabs.Find("EffectItemFly").GetComponent<EffectItemFly>().obstacle = flyingItem;
            // The humorist's trigger: inside a production building it speeds production up.
            var humoristCollider = Make<HumoristCollider>("HumoristCollider", objects.prefab_humorist.transform);
            // The 10 by 10 box gives the trigger its area, and the unit reference points back at
            // the humorist on the same prefab.
            humoristCollider.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 1f);
            humoristCollider.m_UnitReference = objects.prefab_humorist.GetComponent<Humorist>();

            // Three Devocote prefabs, each with two work points and two sprite variants: for i = 2
            // these are devocote02_0 and devocote02_1, with devocoteType 0 and 1.
            objects.prefabs_devocotes = Enumerable.Range(1, 3).Select(i =>
            {
                var devocote = MapObject<Devocote>("Devocote0" + i, 2);
                devocote.devocoteSprites = Enumerable.Range(0, 2).Select(v => new DevocoteSpriteInfo { devocoteType = v, spriteName = "devocote0" + i + "_" + v }).ToList();
                Set(devocote, "pigeons", Sprite("Pigeons", devocote.transform, "pigeons").gameObject);
                return devocote.gameObject;
            }).ToList();
            Upgradeable(objects.prefabs_devocotes);

            var hall = MapObject<Hall>("Hall");
            hall.spriteObject.SetSprite(null, "market_hall");
            // The trade panel starts hidden; the title, both icons and their amount labels are its
            // children, so they show and hide with it.
            hall.tradePanel = Sprite("TradePanel", hall.transform, "trade_panel", false).gameObject;
            hall.lbl_title = Text("Title", hall.tradePanel.transform);
            GameIconView Icon(string name) { var icon = Make<GameIconView>(name, hall.tradePanel.transform); icon.iconSprite = icon.GetComponent<tk2dSprite>(); return icon; }
            hall.icon_from = Icon("From");
            hall.lbl_from = Text("Amount", hall.icon_from.transform);
            hall.icon_to = Icon("To");
            hall.lbl_to = Text("Amount", hall.icon_to.transform);
            hall.lights = new List<GameObject> { Sprite("Light", hall.transform, "market_light").gameObject };
            hall.enoughColor = new Color(0f, 1f, 0f, 1f);
            hall.notEnoughColor = new Color(1f, 0f, 0f, 1f);
            objects.prefab_hall = hall.gameObject;

            var farm = MapObject<Farm>("Farm");
            // Five entries for four crop kinds: index 4 repeats pumpkin and alone gets the _world5
            // suffix on its normal sprite, so it reads farm_pumpkin_world5 while index 2 reads
            // farm_pumpkin. The other names follow farm_ plus the type plus _destroyed, _dry or
            // _harvest.
            farm.farmSpritesInfo = new[] { FarmType.wheat, FarmType.corn, FarmType.pumpkin, FarmType.cabbage, FarmType.pumpkin }.Select((t, i) => new FarmSpriteInfo
            {
                type = t, destroyedSpriteName = "farm_" + t + "_destroyed", drySpritrName = "farm_" + t + "_dry", normalSpriteName = "farm_" + t + (i == 4 ? "_world5" : ""),
                harvestSpriteName = "farm_" + t + "_harvest"
            }).ToList();
            objects.prefab_farm = farm.gameObject;

            // The level's water column takes four work points and a bucket that starts hidden.
            var column = MapObject<WaterColumn>("WaterColumn", 4);
            column.bucket = Sprite("Bucket", column.transform, "bucket", false).gameObject;
            objects.prefab_waterColumn = column.gameObject;

            var deadTree = MapObject<DeadTree>("DeadTree");
            deadTree.sprite_flowers = Sprite("Flowers", deadTree.transform, "garden_flowers");
            objects.prefab_deadTree = deadTree.gameObject;
            var gardenTree = MapObject<GardenTree>("GardenTree");
            gardenTree.bed = Sprite("Bed", gardenTree.transform, "garden_bed_ground").gameObject;
            objects.prefab_gardenTree = gardenTree.gameObject;

            objects.prefab_stoneHeadge = MapObject<Stoneheadge>("Stonehenge", 2).gameObject;
            var magicTree = MapObject<MagicTree>("MagicTree", 2);
            magicTree.spriteObject.SetSprite(null, "magic_tree");
            magicTree.m_Animator = Panel("Animation", magicTree.transform, "magic_tree_restore");
            objects.prefab_magicTree = magicTree.gameObject;

            var beehives = MapObject<Beehives>("Beehives");
            beehives.restoreObject = Sprite("Honey", beehives.transform, "beehive_honey", false).gameObject;
            beehives.bees = Sprite("HomeBees", beehives.transform, "bees_home", false).gameObject;
            objects.prefab_beehives = beehives.gameObject;
            var bees = MapObject<Bees>("Bees");
            bees.bees = Obj("Swarm", bees.transform);
            // The particle system sits on the Swarm child, the same object bees.bees refers to.
            bees.beesParticles = bees.bees.AddComponent<ParticleSystem>();
            objects.prefab_bees = bees.gameObject;

            objects.prefab_fishnet = MapObject<FishNet>("FishNet").gameObject;
            var tower = MapObject<Tower>("Tower");
            Set(tower, "signal", Sprite("Signal", tower.transform, "signal_fire", false).gameObject);
            objects.prefab_tower = tower.gameObject;
            objects.prefab_wharf = MapObject<Wharf>("Wharf", 2).gameObject;
            var statue = MapObject<Statue>("Statue", 2);
            statue.signal = Sprite("Shine", statue.transform, "statue_shine", false).gameObject;
            objects.prefab_statue = statue.gameObject;
            var castle = MapObject<Castle>("Castle", 3);
            castle.spriteObject.SetSprite(null, "castle");
            castle.m_Particles = Sprite("Particles", castle.transform, "castle_sparkles", false).gameObject;
            objects.prefab_castle = castle.gameObject;
        }
    }
}
