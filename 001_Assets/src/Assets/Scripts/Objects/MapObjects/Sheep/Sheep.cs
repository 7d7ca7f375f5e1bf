/*
 * Moves a sheep to the nearest restored sheepfold. ShortestPath builds a path to every restored
 * fold and picks the shortest one, and CanRunToSheepfold checks that such a path exists and is not
 * the no-way length. RunToSheepfold registers the sheep with that fold, takes it off the object
 * list and runs there; on arrival, DeInit fires ToSheepfoldCome once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;

namespace Assets.Scripts.Objects.MapObjects
{
    public class Sheep : BaseMoveableObject
    {
        public bool Destroyed;

        public event Action ToSheepfoldCome = (() => { });

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            PlayAnimation(ActionType.Act_None, "idle");
        }

        /// <summary>
        /// Subscribers are invoked and then replaced by an empty handler, so each is called at most
        /// once. The arguments are ignored, and base.DeInit gets false.
        /// </summary>
        public override bool DeInit(bool destroy = false, float destroyDelay = 0f)
        {
            ToSheepfoldCome();
            ToSheepfoldCome = () => { };

            return base.DeInit(false);
        }

        public bool CanRunToSheepfold()
        {
            var path = ShortestPath();

            // Rejects a path whose length is within 0.1 of the no-way value.
            return path != null && Math.Abs(path.pathInfo.length - TimeManagerEngine.PathPointToFind.PNT_NO_WAY) > 0.1f;
        }

        public SheepFoldPathInfo ShortestPath()
        {

            var sheepFolds = from p in ObjectsManager.I.sheepFolds
                             where p.isRestored
                             select p;

            List<SheepFoldPathInfo> paths = new List<SheepFoldPathInfo>();

            foreach (var sheepFold in sheepFolds)
            {
                paths.Add(new SheepFoldPathInfo()
                {
                    sheepFold = sheepFold,
                    pathInfo = GetPathToPoint(sheepFold.ObjectPathPoint)
                });
            }

            // Returns null when no fold is restored.
            return paths.OrderBy(p => p.pathInfo.length).FirstOrDefault();
        }

        /// <summary>
        /// Needs a non-null ShortestPath result, since path.sheepFold is read directly.
        /// </summary>
        public void RunToSheepfold()
        {
            PlayAnimation(ActionType.Act_None, "run");

            var path = ShortestPath();

            path.sheepFold.AddSheep(this);

            GameLogicManager.I.BeforeObjectDestroyed(this);
            ObjectsManager.I.objectsList.Remove(this);
            StartCoroutine(RunToObject(() =>
            {
                PlayAnimation(ActionType.Act_None, "idle");
                Destroyed = true;
                this.DeInit();
            }, path.pathInfo, path.sheepFold));
        }

        public class SheepFoldPathInfo
        {
            public PathInfo pathInfo;
            public Sheepfold sheepFold;
        }
    }
}
