/*
 * Builds the level scene's tutorial prefabs and hands them to the TutorialsManager. The local
 * helpers share one descriptions list. Tutorial makes a prefab with one numbered step child per
 * text and records the prefab's level. Ok, Hand, Hidden and Arrow then add buttons and sprites to
 * steps, which they look up by name. Each tutorial is built and wired in turn, with named members
 * set through Set. The collected descriptions reach the manager only in the last call, so every
 * tutorial must be built before it.
 */
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using Tutorial.TutorialImplementations;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// The tutorial of each level it is for, as TutorialsManager's list in the level scene. A tutorial prefab holds its
        /// steps (tips with a text); a tip's "Ok" sends the next step, its "Hand" lies over a map object at the given level
        /// position and passes the click to it (the implementation finds the object under it).
        static void TutorialPrefabs(TutorialsManager tutorials)
        {
            // Each Tutorial call adds one entry here. The list is written into the manager only at
            // the end, as an array.
            var descriptions = new List<TutorialsManager.ImplementationPrefabDescription>();
            // Adds the given type as a component on a new object named by the two-digit level. For
            // example, level 2 gives "Tutorial02" and level 12 gives "Tutorial12". The cast needs
            // the type to derive from TutorialImplementation.
            TutorialImplementation Tutorial(int level, System.Type type, params string[] texts)
            {
                var tutorial = (TutorialImplementation)Obj("Tutorial" + level.ToString("00"), prefabs).AddComponent(type);
                var steps = new List<GameObject>();
                foreach (string text in texts)
                {
                    // The number is taken from the list count before the add, so the texts become
                    // Step1, Step2, … in order. Step and the button helpers find them again by
                    // these names.
                    steps.Add(Obj("Step" + (steps.Count + 1), tutorial.transform));
                    Text("Text", steps.Last().transform, text);
                }
                // The steps go to the implementation under "tutorials" in text order, so list
                // index 0 is Step1.
                Set(tutorial, "tutorials", steps);
                descriptions.Add(new TutorialsManager.ImplementationPrefabDescription { targetLevel = level, targetPrefab = tutorial.gameObject });
                return tutorial;
            }
            // Looks up a direct child by name, so a step number beyond the texts given finds
            // nothing.
            Transform Step(TutorialImplementation tutorial, int step) { return tutorial.transform.Find("Step" + step); }
            void Ok(TutorialImplementation tutorial, params int[] steps)
            {
                // Each listed step gets its own Ok button calling OnNextButton_Clicked on the
                // implementation. Steps not listed get no Ok button.
                foreach (int step in steps) Button("Ok", Step(tutorial, step), tutorial, "OnNextButton_Clicked");
            }
            Transform Hand(TutorialImplementation tutorial, int step, string handler, float x, float y, string name = "Hand")
            {
                // The click calls the named handler on the implementation. x and y place the
                // button inside its step, at depth 0.
                tk2dUIItem hand = Button(name, Step(tutorial, step), tutorial, handler);
                hand.transform.localPosition = new Vector3(x, y, 0f);
                return hand.transform;
            }
            Transform Hidden(TutorialImplementation tutorial, int step, float x, float y)
            {
                // A hand named HiddenButton that calls OnHiddenButtonClick, with its sprite then
                // reset. It is returned so the caller can store it under "hiddenButton".
                Transform hidden = Hand(tutorial, step, "OnHiddenButtonClick", x, y, "HiddenButton");
                hidden.GetComponent<tk2dSprite>().SetSprite(null, "");
                return hidden;
            }
            Transform Arrow(Transform parent)
            {
                return Sprite("Arrow", parent, "tutorial_arrow").transform;
            }

            var t02 = Tutorial(2, typeof(TutorialImplementation02),
                "The road to the market is blocked. Clear the swamp and the pit first.",
                "Then click the broken bridge: the gnomes repair it.",
                "The bridge stands! The market hall is in reach now.");
            Ok(t02, 1, 2, 3);
            Set(t02, "pauseAfterStep", 1);

            var t03 = Tutorial(3, typeof(TutorialImplementation03),
                "Your gnomes live in houses: the more houses, the more gnomes work at once.",
                "Click your house. This one is as big as this level allows.",
                "Now build more houses and workshops on the free places.");
            Ok(t03, 1, 3);
            // Step 2 has no Ok button; its only button is the hidden one at (0, 40). The same
            // pattern of Ok on steps 1 and 3, a hidden button on step 2 and waitOnStep 1 recurs
            // for levels 5 and 18.
            Set(t03, "hiddenButton", Hidden(t03, 2, 0f, 40f));
            Set(t03, "waitOnStep", 1);

            var t04 = Tutorial(4, typeof(TutorialImplementation04),
                "Click the mill: a gnome goes to upgrade it.",
                "Your only gnome is busy. Click the house: its upgrade waits in the queue.",
                "Changed your mind? Click the house again: the order leaves the queue and the resources come back.",
                "Orders wait in the queue until a gnome is free.");
            // Steps 1 to 3 get only hands: two that queue an order and one that dequeues it. Steps
            // 2 and 3 share the position (0, 40), so the same spot is clicked to queue the house
            // and then to take it off the queue.
            Hand(t04, 1, "OnActionQueueButton_Clicked", 200f, 240f);
            Hand(t04, 2, "OnActionQueueButton_Clicked", 0f, 40f);
            Hand(t04, 3, "OnActionDequeuButton_Clicked", 0f, 40f);
            Ok(t04, 4);

            var t05 = Tutorial(5, typeof(TutorialImplementation05),
                "A fallen tree blocks the way to the south.",
                "Click the fallen tree: a gnome clears it.",
                "The way is clear. Now restore the landmarks!");
            Ok(t05, 1, 3);
            Set(t05, "hiddenButton", Hidden(t05, 2, -400f, -160f));
            Set(t05, "waitOnStep", 1);

            // The type is found by its full name in the assembly that holds TutorialsManager,
            // rather than through typeof. Assembly.GetType gives null when no type has that name.
            var t06 = Tutorial(6, typeof(TutorialsManager).Assembly.GetType("Assets.Scripts.Tutorial.TutorialImplementations.TutorialImplementation06"), // internal class
                "Click the free place at the bottom: the gnomes build a fire station.",
                "The fire station is being built. Wait for it.",
                "The fire station stands. Now click the burnt farm: a gnome restores it.",
                "The farm grows food again.");
            // Steps 1 and 3 use the same handler at different spots, (-539, -430) and (200, 240).
            // Only steps 2 and 4 get Ok.
            Hand(t06, 1, "OnRepairFarm_Clicked", -539f, -430f);
            Ok(t06, 2, 4);
            Hand(t06, 3, "OnRepairFarm_Clicked", 200f, 240f);
            Set(t06, "pauseAfterStep", 1);

            var t07 = Tutorial(7, typeof(TutorialImplementation07),
                "The speed boost is ready: click it and your gnomes run faster.",
                "Fast gnomes! Click the altar to restore it.",
                "Boosts fill up again after a while.");
            // Step 1 gets neither a hand nor an Ok button.
            Hand(t07, 2, "OnTutorialButton_Clicked", -50f, -60f);
            Ok(t07, 3);

            var t09 = Tutorial(9, typeof(TutorialImplementation09),
                "Click the three resources: the gnomes take them one after another.",
                "Click the last one again to take it off the queue.",
                "Queued orders can be cancelled until a gnome starts them.");
            // Step 1 gets three queueing hands, told apart by name. The third lies at (-250,
            // -160), the same spot as the dequeue hand of step 2, so the last resource queued is
            // the one clicked again.
            foreach (var (x, y, name) in new[] { (-650f, 40f, "Hand1"), (-650f, -160f, "Hand2"), (-250f, -160f, "Hand3") })
                Hand(t09, 1, "OnActionQueueButton_Clicked", x, y, name);
            Hand(t09, 2, "OnActionDequeuButton_Clicked", -250f, -160f);
            Ok(t09, 3);

            var t10 = Tutorial(10, typeof(TutorialImplementation10),
                "This is the market hall. Click it once to see the trade, and again to trade.",
                "The worker brought the goods from the market.");
            Hand(t10, 1, "OnHallBtn_clicked", -250f, -160f);
            Ok(t10, 2);

            var t11 = Tutorial(11, typeof(TutorialImplementation11),
                "A sleepyhead lies on the road. Only a wizard can wake him.",
                "Click the sleepyhead: a wizard goes to him.",
                "The road is free! Wizards also deal with trolls and krakens.");
            Ok(t11, 1, 2, 3);
            Set(t11, "pauseAfterStep", 1);
            Set(t11, "targetObstaclesPositions", new List<Vector3> { new Vector3(-50f, 0f, 0f) }); // a sleepyhead stands on its path point

            var t12 = Tutorial(12, typeof(TutorialImplementation12),
                "Clear the stone to open the road to the south.");
            // The gremlin tip is not a step of its own. It is an extra text under Step1 with its
            // own Ok calling OnTip_clicked at (350, 250). The tip and an arrow parented to it are
            // stored under "tip" and "arrow".
            Transform tip = Text("Tip", Step(t12, 1), "A gremlin! It steals your resources. Click it: a fireman chases it and it drops what it stole.").transform;
            Button("Ok", tip, t12, "OnTip_clicked").transform.localPosition = new Vector3(350f, 250f, 0f);
            Set(t12, "tip", tip);
            Set(t12, "arrow", Arrow(tip));

            var t16 = Tutorial(16, typeof(TutorialImplementation16),
                "A big stone blocks the road in the north-west.",
                "Click the stone: a gnome clears it.",
                "The road is open. Watch out for gremlins!",
                "A gremlin! It steals your resources. Click it: a fireman chases it away.");
            Ok(t16, 1, 2, 3, 4);
            // Here the arrow hangs from the tutorial object itself rather than from a step.
            Set(t16, "arrow", Arrow(t16.transform));

            var t18 = Tutorial(18, typeof(TutorialImplementation18),
                "Something is hidden on this map.",
                "Click the hidden thing: finding it winds the clock back.",
                "Found! Look for hidden things on other maps too.");
            Ok(t18, 1, 3);
            Set(t18, "hiddenButton", Hidden(t18, 2, 250f, 240f));
            Set(t18, "waitOnStep", 1);

            // Written once, after every tutorial is built. The array follows build order: levels 2
            // to 7, 9 to 12, 16 and 18, so levels 8, 13 to 15 and 17 have no tutorial.
            Set(tutorials, "implementationsPrefabsDescriptions", descriptions.ToArray());
        }
    }
}
