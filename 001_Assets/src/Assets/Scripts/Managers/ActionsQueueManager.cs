using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.SceneManagement;

namespace TimeManagerEngine
{
    /// <summary>
    /// Keeps two lists: actions waiting for workers and actions with workers already sent. Update
    /// sends workers from houses to each target, and the houses call back when workers arrive and
    /// when they return.
    /// </summary>
    public class ActionsQueueManager : wqLocalSingletonBehaviour<ActionsQueueManager>
    {
        #region members and classes

        /// <summary>
        /// One entry per target. The cost is charged when the action is queued, and it is refunded
        /// only if the action is cancelled before any worker is sent.
        /// </summary>
        [System.Serializable]
        public class Action
        {
            //  ресурсы затраченые на действие
            public ResourcesAmount cost = null;
            //  ресурсы, получаемые после выполнения действия
            public ResourcesAmount reward = null;
            //  обекта над которым производится действие
            public BaseObject target;
            //  действие
            public ActionType action;

            //  на сколько раб на действие заняты по типам
            public ResourcesAmount usedWorkesCountByType = new ResourcesAmount();
            //  на сколько работников заняты
            public List<Unit> usedWorkers = new List<Unit>();

            public GameObject gui_checkmark;
            public GameObject gui_circle;
        }
        //  сколько максимум может одновременно выполнятся действий
        public const int MaxActionsInQueue = 10;

        public GameObject prefab_checkmark;
        public GameObject prefab_circle;

        //  список ожидающих выполнения действий
        public List<Action> actionsQueue = new List<Action>();
        //  список выполняемых действий
        public List<Action> actionsInProgress = new List<Action>();
        #endregion

        #region action

        //  добавить новое действие в очередь на выполнение
        public void AddAction(ActionType actType, BaseObject target)
        {
            //  если действие уже есть - фильтруем дубликат
            if (actionsQueue.Any(a => a.target == target))
                return;
            // Duplicates are found by target alone, whatever the action type, so a target can hold
            // only one action across both lists.
            if (actionsInProgress.Any(a => a.target == target))
                return;

            //  если очередь переполнена - ожидаем когда новое закончится
            if (actionsQueue.Count >= MaxActionsInQueue)
                return;

            //  создаем новое действие
            Action a = new Action();
            // The cost includes worker counts, but only the non-worker part is charged here.
            // Workers are taken later, in Update.
            a.cost = GameLogicManager.I.GetResourcesAmountForAction(actType, target);
            a.reward = GameLogicManager.I.GetReward(actType, target);
            // Actions on a hall give no reward, so the reward is replaced by an empty amount.
            if (target.IsHall)
            {
                a.reward = new ResourcesAmount();
            }
            a.target = target;
            a.action = actType;

            // The checkmark is a child of the target. The offsets below only fit each target
            // kind's sprite; unknown kinds get a small z offset toward the camera.
            a.gui_checkmark = Instantiate(prefab_checkmark);
            a.gui_checkmark.transform.parent = target.transform;
            if (target.IsGremlin)
            {
                a.gui_checkmark.transform.localPosition = new Vector3(0,-24, 42);
            }
            else if (target.IsSleepyhead)
            {
                a.gui_checkmark.transform.localPosition = new Vector3(0, 70, -150); 
            }
            else if (target.IsCastle)
            {
                a.gui_checkmark.transform.localPosition = new Vector3(0, 128, -300);
            }
            else if (target.IsSawmill)
            {
                a.gui_checkmark.transform.localPosition = new Vector3(-35,50,-1);
            }
            else if (target.IsSheep) {

                a.gui_checkmark.transform.localPosition = new Vector3(2.15f, 20f, -73.5f);
            }
            else 
            {
                a.gui_checkmark.transform.localPosition = new Vector3(0, 0, -1); 
            }

            // ResetWorkers on a copy charges the materials but not the workers. A hall is charged
            // with no map object attached.
            Player.I.DecreaseResources(new ResourcesAmount(a.cost).ResetWorkers(), target.IsHall ? null : target as BaseMapObject);

            //  добавляем действие в очередь
            if (target is BaseMapObject)
            {
                (target as BaseMapObject).currentAction_passive = actType;
            }
            // Queue order is the order in which Update tries to staff actions.
            actionsQueue.Add(a);
        }
        //  удалить действие из очереди на выполнение
        public void RemoveAction(ActionType actType, BaseObject target)
        {
            //  проверяем есть ли такое действие в очереди
            Action a2Remove = actionsQueue.FirstOrDefault(a => a.action == actType && a.target == target);
            // An action that already has a worker sent cannot be cancelled. It keeps running and
            // its cost stays spent.
            Action problemAction = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);

            // если есть в очереди, но еще не выполняется - отменяем
            if ((a2Remove != null) && (problemAction == null))
            {
                //  возвращаем потраченные ресурсы
                actionsQueue.Remove(a2Remove);
                // The refund mirrors the charge in AddAction: materials only, no workers.
                Player.I.AddResources(new ResourcesAmount(a2Remove.cost).ResetWorkers());
                if (a2Remove.gui_checkmark != null)
                {
                    Destroy(a2Remove.gui_checkmark);
                }
                // The target is freed for a new action, and the queue entry is gone, so AddAction
                // accepts it again.
                a2Remove.target.currentAction_passive = ActionType.Act_None;

                if (a2Remove.target is BaseMapObject)
                {
                    (a2Remove.target as BaseMapObject).neededWorkers = 0;
                }
            }
        }
        #endregion

        #region processing actions in queue & in progress

        //  обработка очереди
        private void Update()
        {
            // Runs every frame. With an empty queue it does nothing.
            if (actionsQueue.Count == 0)
                return;

            //  поскольку Action может остаться в очереди, а процесс выполнения может уже запустится - мы рассчитываем количество доступных работников
            //  переберем сколько работников уже распихано в очереди
            ResourcesAmount availableWorkers = new ResourcesAmount(Player.I.ResourcesHave);

            //  перебираем действия в очереди и пробуем отправить работников их выполнять
            for (int j = 0; j < actionsQueue.Count && availableWorkers.haveWorkers; j++)
            {
                // Actions are tried in queue order, but one that lacks workers is skipped, so a
                // later, smaller action can start before it.
                Action curAction = actionsQueue[j];

                //  достаточно ли работников запустим для выполнения действия??
                if (!availableWorkers.IsEnoughWorkers(curAction.cost))
                {
                    // This action stays queued and is tried again next frame.
                    continue;
                }
            // For map objects, neededWorkers is the sum of all four worker types in the cost. A
            // devocote's cost is fixed here rather than taken from GameLogicManager.
            if (curAction.target is BaseMapObject)
            {
                var bm = curAction.target as BaseMapObject;

                if (bm.IsDevocote)
                {
                    if (curAction.target.ObjectType == ObjectType.Obj_devocote01)
                    {
                        curAction.cost = new ResourcesAmount() { worker = 1, food = 5,wood = 5};

                    }
                    else
                    {
                        curAction.cost = new ResourcesAmount() { fireman = 1};
                    }
                }
                (curAction.target as BaseMapObject).neededWorkers = curAction.cost.worker + curAction.cost.fireman + curAction.cost.wizard + curAction.cost.humorist;
            }

                //------------------------
                //  получим список домов для выполнения действия
                Dictionary<House, PathInfo> housesWithPathes = new Dictionary<House, PathInfo>();
                // The result is keyed by path, so it is flipped to house→path to sort houses by
                // distance.
                ObjectsManager.I.GetPathesToPerformAction(curAction.target, curAction.cost.WorkersTypes, false).Do(a => { housesWithPathes.Add(a.Value, a.Key); });

                //  список из домов отсортированный тызывает исключение внутри алгоритма сортировки,
                //  добавляем дом=ключ в отдельный список чтоб перебирать ключи
                //  после этапа сортировки домов - список отсортирован
                List<House> housesTmp = housesWithPathes.Keys.SortBy((a, b) => housesWithPathes[a].length < housesWithPathes[b].length, false).ToList();
                // Nearest houses first, so the closest free workers are sent.
                foreach (House house in housesTmp)
                {
                    // Takes workers from one house until it runs out or this worker type's need is
                    // met. Then the next house covers the rest.
                    while (house.haveFreeWorkers && curAction.usedWorkesCountByType[house.workerType] < curAction.cost[house.workerType])
                    {
                        if (house.workerType == ResourceType.Res_Humorist)
                        {
                            AudioManager.I.PlaySound(AudioClipId.sound_humorist_start_walk);
                        }

                        // Each sent unit is tracked. WorkerFinishedWork removes it again, and the
                        // action ends when the list is empty.
                        curAction.usedWorkers.Add(house.SendWorker(curAction.target, curAction.action));
                        curAction.usedWorkesCountByType[house.workerType]++;

                        // The action enters the in-progress list with its first worker, even
                        // before it is fully staffed. Until then it is in both lists, which blocks
                        // RemoveAction.
                        if (actionsInProgress.FirstOrDefault(a => a == curAction) == null)
                        {
                            actionsInProgress.Add(curAction);
                            // The circle is placed relative to the target, then reparented to the
                            // checkmark. Setting Transform.parent keeps the world position, and
                            // destroying the checkmark later takes the circle with it.
                            curAction.gui_circle = Instantiate(prefab_circle);
                            curAction.gui_circle.transform.parent = curAction.target.transform;
                            curAction.gui_circle.transform.localPosition = new Vector3(0, 0, -0.5f);
                            // Needs gui_checkmark to exist. It is created in AddAction and only
                            // destroyed by arrival, completion or cancel.
                            curAction.gui_circle.transform.parent = curAction.gui_checkmark.transform;
                            if (
                                curAction.target is Castle ||
                                curAction.target is Gremlin ||
                                curAction.target.ObjectType == ObjectType.Obj_Sheep ||
                                curAction.target.ObjectType == ObjectType.Obst_Slepyhead ||
                                curAction.target.ObjectType.ToString().Contains("Sawmill")
                                )
                            {
                                // For these kinds, the circle is set relative to the checkmark
                                // instead: local z 1 behind it.
                                curAction.gui_circle.transform.localPosition = new Vector3(0, 0, 1f);
                            }
                        }
                    }


                    //  если достаточно работников на выполнение действия - пробуем запустить и те что в очереди
                    if (curAction.usedWorkesCountByType.IsEnoughWorkers(curAction.cost))
                    {
                        //  удаляем Action из актуальной очереди
                        actionsQueue.Remove(curAction);
                        //  такое-же условие было до перебора всех домов
                        //  операци с массивом - ломает обход очереди
                        j--; // исправление для удаленного

                        // The removal shifted the next action into index j. The decrement keeps it
                        // from being skipped, and the break stops asking further houses.
                        break;//  выходим из цикла по домам
                    }

                } // проходим по всем домам с распределенными рабочими 

            }
        }
        #endregion

        #region callback notifiers from houses

        //  обратный вызов от Дома - сигнал что рабочий вернулся домой
        public void WorkerFinishedWork(Unit worker, ActionType actType, BaseObject target)
        {

            // найдем массив рабочих, которые все еще находятся в раоте, определяемый видом действия и задачей действия
            Action actionInProgress = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);
            // Calls for an action that is not in progress are ignored.
            if (actionInProgress == null)
            {
                return;
            }
            // очистим массив рабочих, вернув оттуда, уже закончивших

            actionInProgress.usedWorkers.Remove(worker);
            // опустошение массива означает -> действие выполнено
            if (actionInProgress.usedWorkers.Count == 0)
            {
                // The last returning worker completes the action. The target becomes free and the
                // checkmark, with its circle child, is destroyed.
                if (target is BaseMapObject)
                {
                    (target as BaseMapObject).currentAction_passive = ActionType.Act_None;
                }
                actionsInProgress.Remove(actionInProgress);
                // A checkmark already destroyed in WorkerArrived compares equal to null under
                // Unity's object equality, so it is not destroyed twice.
                if (actionInProgress.gui_checkmark != null)
                {
                    Destroy(actionInProgress.gui_checkmark);
                }
            }
        }
        //  обратный вызов от дома - сигнал что рабочий дошел до обекта
        public void WorkerArrived(Unit worker, ActionType actType, BaseObject target)
        {
            // Only the checkmark is affected here; the action stays in progress until its workers
            // return.
            Action actionInProgress = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);
            if (actionInProgress == null)
            {
                return;
            }


            if (actionInProgress.gui_checkmark != null)
            {
                if (target is BaseMapObject)
                {
                    // On a map object the checkmark stays until every worker has arrived. On other
                    // targets the first arrival removes it.
                    if ((target as BaseMapObject).IsAllWorkersArrived)
                    {
                        Destroy(actionInProgress.gui_checkmark);
                    }
                }
                else
                {
                    Destroy(actionInProgress.gui_checkmark);

                }
            }
        }
        #endregion
    }
}
