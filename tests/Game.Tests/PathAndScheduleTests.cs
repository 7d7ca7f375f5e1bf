/*
 * Exercises the level's path search, the Schedule timer and the config parser without a scene.
 * Each test builds its objects between Runtime.BeginLoad and Runtime.EndLoad, then drives time
 * with Runtime.Run and checks the results. LoadGraph turns a point table and "a-b" joint strings
 * into a PathGraph, Place puts obstacles or portals on its points, and Ids reduces a found path to
 * point ids for comparison. xUnit makes a new instance per test, so the fired counter starts at
 * zero each time, and Dispose resets Runtime after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The level's path graph, Schedule and the config parser, used as the level uses them.
    public class PathAndScheduleTests : IDisposable
    {
        /// <summary>
        /// Count adds 1 and CountRemoved adds 100, so a call of the removed action would show up as
        /// a value of 100 or more.
        /// </summary>
        int fired;

        /// <summary>
        /// xUnit calls this after each test, so the next test starts from Runtime.Reset rather than
        /// from objects and schedules left behind here.
        /// </summary>
        public void Dispose() { Runtime.Reset(); }

        /// Builds a PathGraph from level data; joints are "a-b" pairs of point ids.
        static PathGraph LoadGraph(float[,] points, params string[] joints)
        {
            var ldPoints = new List<LDPathPoint>();
            // Row i becomes point id i + 1, so in the first path test {100, 100} is point 2.
            for (int i = 0; i < points.GetLength(0); i++)
                ldPoints.Add(new LDPathPoint { id = i + 1, pos_x = points[i, 0], pos_y = points[i, 1] });
            var ldJoints = new List<LDPathJoint>();
            foreach (string j in joints)
            {
                // "2-4" gives point_id01 2 and point_id02 4; joint ids follow the argument order,
                // starting at 1.
                string[] ids = j.Split('-');
                ldJoints.Add(new LDPathJoint { id = ldJoints.Count + 1, point_id01 = int.Parse(ids[0]), point_id02 = int.Parse(ids[1]) });
            }
            PathGraph graph = new GameObject("PathGraph").AddComponent<PathGraph>();
            // Data is loaded through PathGraph.I while the caller keeps using graph, so both must
            // refer to the component added on the line above.
            PathGraph.I.LoadData(ldPoints, ldJoints);
            return graph;
        }

        /// Puts a map object on a path point, as ObjectsManager.LoadData does (without its art).
        static T Place<T>(ObjectType type, int pointId, int info1 = 0, int info2 = 0) where T : BaseObject
        {
            var go = new GameObject(type.ToString());
            go.SetActive(false); // awakes with its fields set, like an instantiated prefab
            T obj = go.AddComponent<T>();
            obj.uiItem = go.AddComponent<tk2dUIItem>();
            obj.ObjectType = type;
            obj.additionalInfo_1 = info1;
            obj.additionalInfo_2 = info2;
            obj.ObjectPathPoint = PathGraph.I.GetPathPointById(pointId);
            // Activation comes last so the component's Unity start-up already sees the type, info
            // values and path point set above.
            go.SetActive(true);
            return obj;
        }

        static int[] Ids(PathInfo path)
        {
            var ids = new int[path.Count];
            for (int i = 0; i < path.Count; i++) ids[i] = path[i].PointID;
            return ids;
        }

        [Fact]
        public void Path_GoesAroundABlockedPoint_AndThereIsNoneWhenAllWaysAreBlocked()
        {
            // 1 -> 4 over 2 (short) or 3 (long)
            Runtime.BeginLoad();
            // From point 1 (0,0) to point 4 (200,0), the route over 2 (100,100) is 2 × 141.42 =
            // 282.84 and the route over 3 (100,-150) is 2 × 180.28 = 360.56, so the route over 2
            // wins.
            PathGraph graph = LoadGraph(new float[,] { { 0, 0 }, { 100, 100 }, { 100, -150 }, { 200, 0 } }, "1-2", "2-4", "1-3", "3-4");
            PathPoint from = graph.GetPathPointById(1), to = graph.GetPathPointById(4);
            Assert.Equal(new[] { 1, 2, 4 }, Ids(graph.CalculatePath(from, to)));

            Place<Obstacle>(ObjectType.Obst_Stone01, 2);
            Runtime.EndLoad();
            Assert.True(graph.GetPathPointById(2).IsObstaclePoint);
            PathInfo around = graph.CalculatePath(from, to);
            Assert.Equal(new[] { 1, 3, 4 }, Ids(around));
            // The detour is two legs of √(100² + 150²) = 180.28 each, i.e. 360.56, checked to two
            // decimals.
            Assert.Equal(2 * Math.Sqrt(100 * 100 + 150 * 150), around.length, 2);

            Place<Obstacle>(ObjectType.Obst_Wood01, 3);
            Assert.True(Mathf.Approximately(graph.CalculatePath(from, to).length, PathPointToFind.PNT_NO_WAY));
            // With the third argument true, the search again returns the short route over 2
            // although both 2 and 3 hold obstacles.
            Assert.Equal(new[] { 1, 2, 4 }, Ids(graph.CalculatePath(from, to, true)));
        }

        [Fact]
        public void Path_GoesThroughAPairOfActivatedPortals()
        {
            // two islands: 1-2 and 3-4; portals of one pair (colour 0) on 2 and 3
            Runtime.BeginLoad();
            PathGraph graph = LoadGraph(new float[,] { { 0, 0 }, { 100, 0 }, { 500, 0 }, { 600, 0 } }, "1-2", "3-4");
            Portal a = Place<Portal>(ObjectType.Obj_Portal01, 2, 1, 0);
            Portal b = Place<Portal>(ObjectType.Obj_Portal01, 3, 1, 0);
            Runtime.EndLoad();
            PathPoint from = graph.GetPathPointById(1), to = graph.GetPathPointById(4);
            // The two islands share no joint, so until the portals are activated the search
            // reports the no-way length.
            Assert.Equal(PathPointToFind.PNT_NO_WAY, graph.CalculatePath(from, to).length);

            // The point reads its portal's additionalInfo_1 live: changing the field is enough,
            // and no reload is needed.
            a.additionalInfo_1 = b.additionalInfo_1 = 2; // activated (step 2)
            Assert.True(graph.GetPathPointById(2).IsActivatedPortalPoint);
            PathInfo path = graph.CalculatePath(from, to);
            Assert.Equal(new[] { 1, 2, 3, 4 }, Ids(path));
            // 100 from 1 to 2 plus 100 from 3 to 4; the 400-unit jump between the portals adds
            // nothing.
            Assert.Equal(200.0, path.length, 2);
        }

        void Count() { fired++; }
        void CountRemoved() { fired += 100; }

        [Fact]
        public void ScheduledCalls_FireAfterGameTime_AndNotAfterRemoveAction()
        {
            Runtime.BeginLoad();
            new GameObject("ScheduleHelper").AddComponent<ScheduleHelper>();
            Runtime.EndLoad();

            Schedule.Action(Count, 1f, true);
            Schedule.Action(CountRemoved, 0.5f, true);
            // Trace: 0.2 s pass and the 0.5 s action is removed before it is due. At 0.7 s the 1 s
            // action is still pending, so fired stays 0.
            Runtime.Run(0.2f);
            Schedule.RemoveAction(CountRemoved);
            Runtime.Run(0.5f);
            Assert.Equal(0, fired);

            AppTimer.I.gameTimeScale = 0; // game paused: game time stands still
            // With the scale at 0 this second adds no game time, so the clock still stands at 0.7.
            Runtime.Run(1f);
            Assert.Equal(0, fired);

            AppTimer.I.gameTimeScale = 1;
            // 0.7 + 0.4 = 1.1 passes the 1 s delay; the further 2 s then show the action fires
            // only once.
            Runtime.Run(0.4f);
            Assert.Equal(1, fired);
            Runtime.Run(2f);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void RollBackTime_WindsBackGameTimeOnly_GuiCallsStillFire()
        {
            Runtime.BeginLoad();
            new GameObject("ScheduleHelper").AddComponent<ScheduleHelper>();
            Runtime.EndLoad();

            float gameTime = AppTimer.I.gameTime;
            // Only gameTime goes back by one second. The call is then scheduled without the third
            // argument and fires within the next second.
            AppTimer.I.RollBackTime(1f);
            Assert.Equal(gameTime - 1f, AppTimer.I.gameTime);
            Schedule.Action(Count, 0.5f);
            Runtime.Run(1f);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void ConfigRows_AreParsedIntoCostsAndGives()
        {
            // Rows are tab-separated under a "costs" or "gives" header, and an empty line ends a
            // block. The value columns map in header order to food through time.
            string text = "costs\tfood\twood\tstone\tgem\tworker\tfireman\twizard\thumorist\ttime\r\n"
                + "act_remove_stone01\t5\t0\t0\t0\t1\t0\t0\t0\t3\r\n"
                + "act_enable_portal\t5\t0\t5\t0\t0\t0\t1\t0\t4\r\n\r\n"
                + "gives\tfood\twood\tstone\tgem\tworker\tfireman\twizard\thumorist\ttime\r\n"
                + "act_remove_stone01\t0\t0\t3\t0\t0\t0\t0\t0\t0\r\n";
            ConfigData data = ConfigParser.GetConfigData(text);

            Assert.Equal(2, data.costs.actions_resources.Count);
            ODActionResources stone = data.costs.actions_resources[0];
            Assert.Equal("act_remove_stone01", stone.name);
            // act_remove_stone01 costs 5 food, 1 worker and 3 time.
            Assert.Equal(new[] { 5, 0, 0, 0, 1, 0, 0, 0, 3 }, new[] { stone.food, stone.wood, stone.stone, stone.gem, stone.worker, stone.fireman, stone.wizard, stone.humorist, stone.time });
            Assert.Equal(1, data.costs.actions_resources[1].wizard);
            ODActionResources give = Assert.Single(data.gives.actions_resources);
            Assert.Equal(3, give.stone);

            // the shipped file parses and has the altar reward ObjectsDataManager reads directly
            string shipped = File.ReadAllText(Path.Combine(GameHost.FindStreamingAssets(), "Config", "config.tsv"));
            // The shipped config is located through GameHost's streaming-assets path; the test
            // only needs an act_production_altar row among its gives.
            Assert.Contains(ConfigParser.GetConfigData(shipped).gives.actions_resources, r => r.name == "act_production_altar");
        }
    }
}
