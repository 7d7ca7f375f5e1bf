/*
 * Builds once a TablesDatabase registered in Resources.Assets as "TablesDatabase", under a root
 * object kept across scene loads and not saved. It holds two tables. The hex tile table covers
 * worlds 1 to 5, with one sprite collection per world shared by its three cell types. The
 * decoration table holds one prefab, with an auto-playing animator and a sprite, for each
 * EnvironmentType whose name contains "animated". Record ids are running counts.
 */
using System.Collections.Generic;
using System.Linq;
using GnomesGarden.Data;
using TimeManagerEngine;
using UnityEngine;
using ValviLix.UnityDatabase.Records;
using ValviLix.UnityDatabase.Tables;
using static Host.SceneKit;

namespace Host
{
    /// The project's assets that the code loads through Resources: the TablesDatabase with the hex tile atlases
    /// of each world and the animated decorations. Made once; names only, nothing is drawn.
    public static class Assets
    {
        static Transform root;

        public static void Create()
        {
            // Later calls return at once, since root is set.
            if (root != null) return;
            GameObject go = Obj("Assets", null, false);
            go.hideFlags = HideFlags.DontSave;
            Object.DontDestroyOnLoad(go);
            root = go.transform;

            var tiles = ScriptableObject.CreateInstance<HexTileSpriteTable>();
            var tileRecords = new List<HexTileSprite>();
            for (int world = 1; world <= 5; world++)
            {
                var atlas = Make<tk2dSpriteCollectionData>("tiles_world" + world, root);
                // Ids run 0 to 14: world 1 cell 1 is 0, world 5 cell 3 is 14.
                for (int cellType = 1; cellType <= 3; cellType++)
                    tileRecords.Add(Set(new HexTileSprite { cellType = cellType, worldId = world, collection = atlas }, "id", tileRecords.Count));
            }
            Set(tiles, "records", tileRecords);

            var animated = ScriptableObject.CreateInstance<AnimatedEnvObjectsTable>();
            var animatedRecords = new List<AnimatedEnvObjectRecord>();
            foreach (EnvironmentType type in System.Enum.GetValues(typeof(EnvironmentType)))
            {
                if (!type.ToString().Contains("animated")) continue;
                // The prefab is named without kEnvObject_, e.g. "animated_fountain".
                var prefab = Make<tk2dSpriteAnimator>(type.ToString().Replace("kEnvObject_", ""), root);
                prefab.playAutomatically = true;
                prefab.gameObject.AddComponent<tk2dSprite>();
                var record = new AnimatedEnvObjectRecord();
                Set(Set(Set(record, "id", animatedRecords.Count), "objectType", type), "prefab", prefab.gameObject);
                animatedRecords.Add(record);
            }
            Set(animated, "records", animatedRecords);

            var database = ScriptableObject.CreateInstance<TablesDatabase>();
            // Table record 0 holds the tile table and record 1 the animated table.
            Set(database, "records", new List<TableRecord> { Set(Set(new TableRecord(), "id", 0), "table", tiles), Set(Set(new TableRecord(), "id", 1), "table", animated) });
            Resources.Assets["TablesDatabase"] = database;
        }
    }
}
