/*
 * Runs a dwelling that provides units of one kind. Its level is the number of units it holds, and
 * it adds that count to the player's resources on Init and removes it on DeInit. InitWorkers
 * creates the unit objects, taking over any from a previous house. SendWorker sends a free unit to
 * a job, and HandleWorkerReturnedHome brings it back. The home icons and animation follow how many
 * units are at home.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using GnomesGarden;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class House : BaseBuilding
    {
        /// <summary>
        /// Resource kind that this house's units count as; Init sets it from the house type.
        /// </summary>
        public ResourceType workerType;
        [Header("House Fields")]
        public List<Unit> workers = new List<Unit>();
        public tk2dBaseSprite[] iconUnit;
        public BuildingAnimation anim_workerAtHome;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            if (this.anim_workerAtHome != null)
            {
                this.anim_workerAtHome.Play();
            }
            // Adds level units of the house's kind to the player's resources; DeInit takes off the
            // same amount.
            ResourcesAmount resourcesAmount = new ResourcesAmount();
            if (base.IsHouse)
            {
                resourcesAmount.worker = base.level;
                this.workerType = ResourceType.Res_Worker;
            }
            else if (base.IsFiremanHouse)
            {
                resourcesAmount.fireman = base.level;
                this.workerType = ResourceType.Res_Fireman;
            }
            else if (base.IsWizardHouse)
            {
                resourcesAmount.wizard = base.level;
                this.workerType = ResourceType.Res_Wizard;
            }
            else if (base.IsHumoristHouse)
            {
                resourcesAmount.humorist = base.level;
                this.workerType = ResourceType.Res_Humorist;
            }
            Player.I.AddResources(resourcesAmount, null);
        }

        /// <summary>
        /// First takes over fromHouse's units and points them at this house, then creates new ones
        /// until there are level units. For example, 2 inherited units with level 3 produces 1 new
        /// unit.
        /// </summary>
        public void InitWorkers(House fromHouse = null)
        {
            this.workers = new List<Unit>();
            if (fromHouse != null)
            {
                this.workers.AddRange(fromHouse.workers);
            }
            for (int i = 0; i < this.workers.Count; i++)
            {
                this.workers[i].objectHouse = this;
                this.workers[i].unitType = this.workerType;
            }
            // If more units are inherited than level allows, none are created and all inherited
            // units are kept.
            for (int j = this.workers.Count; j < base.level; j++)
            {
                GameObject prefab = ObjectsManager.I.prefab_worker;
                if (base.IsWizardHouse)
                {
                    prefab = ObjectsManager.I.prefab_wizard;
                }
                else if (base.IsFiremanHouse)
                {
                    prefab = ObjectsManager.I.prefab_fireman;
                }
                else if (base.IsHumoristHouse)
                {
                    prefab = ObjectsManager.I.prefab_humorist;
                }
                GameObject workerObject = UnityEngine.Object.Instantiate<GameObject>(prefab);
                // New units appear at the house's path point, offset to the workers' layer,
                // inactive and marked as at home.
                workerObject.transform.position = base.ObjectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer;
                Unit component = workerObject.GetComponent<Unit>();
                component.objectHouse = this;
                component.unitType = this.workerType;
                this.workers.Add(component);
                component.gameObject.SetActive(false);
                component.isAtHome = true;
                component.ObjectPathPoint = base.ObjectPathPoint;
            }
        }

        public override bool DeInit(bool destroy = false, float destroyDelay = 0f)
        {
            ResourcesAmount resourcesAmount = new ResourcesAmount();
            if (base.IsHouse)
            {
                resourcesAmount.worker = base.level;
            }
            else if (base.IsFiremanHouse)
            {
                resourcesAmount.fireman = base.level;
            }
            else if (base.IsWizardHouse)
            {
                resourcesAmount.wizard = base.level;
            }
            else if (base.IsHumoristHouse)
            {
                resourcesAmount.humorist = base.level;
            }
            Player.I.DecreaseResources(resourcesAmount, null);
            return base.DeInit(destroy, destroyDelay);
        }

        public Unit SendWorker(BaseObject objToWork, ActionType action)
        {
            // Picks the first free unit; callers are expected to check haveFreeWorkers first.
            Unit unit = this.workers.FirstOrDefault<Unit>(a => a.IsFree);
            // A unit that is hidden or has no path point starts from the house's own point.
            if ((unit.ObjectPathPoint == null) || !unit.gameObject.activeSelf)
            {
                unit.ObjectPathPoint = base.ObjectPathPoint;
            }
            unit.gameObject.SetActive(true);
            unit.currentAction = action;
            unit.StartRunToWorkObject(objToWork);
            unit.isAtHome = false;
            // The at-home animation stops only when no free units are left.
            if ((this.anim_workerAtHome != null) && (this.freeWorkersCount == 0))
            {
                this.anim_workerAtHome.Stop();
            }
            this.UpdateUnitIcons();
            return unit;
        }

        public void HandleWorkerReturnedHome(Unit worker)
        {
            if (this.anim_workerAtHome != null)
            {
                this.anim_workerAtHome.Play();
            }
            worker.isAtHome = true;
            this.UpdateUnitIcons();
        }

        private void UpdateUnitIcons()
        {
            // Turns on the first workersAtHomeCount icons and hides the others; e.g. 3 icons with
            // 2 units home shows icons 0 and 1.
            for (int i = 0; i < this.iconUnit.Length; i++)
            {
                if (i < this.workersAtHomeCount)
                {
                    this.iconUnit[i].GetComponent<Renderer>().enabled = true;
                }
                else
                {
                    this.iconUnit[i].GetComponent<Renderer>().enabled = false;
                }
            }
        }

        public bool haveFreeWorkers =>
            (this.freeWorkersCount > 0);

        /// <summary>
        /// Level minus the units that are busy, so units not yet created are counted as free.
        /// </summary>
        public int freeWorkersCount =>
            (base.level - this.workers.Count<Unit>(a => !a.IsFree));

        public int workersCount =>
            base.level;

        public int workersAtHomeCount =>
            this.workers.Count<Unit>(a => a.isAtHome);
    }
}
