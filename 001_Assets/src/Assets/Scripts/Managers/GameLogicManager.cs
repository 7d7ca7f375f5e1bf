/*
 * Central game logic for a level map: it holds the player's current selection, relays object,
 * level and map events to listeners, and turns a click on an object into a queued action.
 * Assigning SelectedObject raises event_selectedObjectChanged, which this class handles itself in
 * OnSelectedObjectChanged. That handler picks a default action with GetAvailableAction, prices it
 * with GetResourcesAmountForAction, and checks stock, paths and water sources before adding the
 * action to the ActionsQueueManager queue or removing it. Player, TaskManager, ObjectsManager,
 * ObjectsDataManager and ActionPanelsManager singletons supply state and panels. Handlers are
 * attached in OnEnable and Start and detached in OnDisable and OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Assets.Scripts.Objects.MapObjects;
using GnomesGarden.Objects.MapObjects;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// One instance per scene through the local singleton base, so other code reaches it as
    /// wqLocalSingletonBehaviour&lt;GameLogicManager&gt;.I.
    /// </summary>
    public class GameLogicManager : wqLocalSingletonBehaviour<GameLogicManager>
    {
        /// <summary>
        /// Backing field for SelectedObject. OnLevelStart and HandleTasksCompleted write it
        /// directly, which clears the selection without raising the change event, so no panel,
        /// sound or highlight reset follows.
        /// </summary>
        private BaseObject selectedObject;

        public BaseObject SelectedObject
        {
            get { return selectedObject; }
            // Raises the change event on every assignment, even when the value is unchanged.
            // Clicking the same object twice therefore runs OnSelectedObjectChanged twice, and the
            // second run removes the action the first one queued.
            private set
            {
                selectedObject = value;
                if (event_selectedObjectChanged != null)
                    event_selectedObjectChanged(value);
            }
        }
        /// <summary>
        /// Level threshold used by OnGameModeChanged: a current level at or above this value leads
        /// to the extra meta map.
        /// </summary>
        public const int EXTRA_LEVEL_INDEX = 50;
        /// <summary>
        /// This class subscribes to its own selection event in OnEnable, so every selection change
        /// also goes through OnSelectedObjectChanged.
        /// </summary>
        public event System.Action<BaseObject> event_selectedObjectChanged;
        public event System.Action<BaseObject> event_afterObjectCreated;
        public event System.Action<BaseObject> event_beforeObjectDestroyed;
        public event System.Action event_pick_HiddenObject;
        public event System.Action event_MovableObst;
        public event System.Action<int> event_levelStarted;
        /// <summary>
        /// These events start with an empty handler, so their raise methods call them without a
        /// null check. The events above start empty and are null-checked before each call.
        /// </summary>
        public event System.Action<Vector3> obstacleRemoved = delegate { };
        public event System.Action<Vector3> fireman_house_build = delegate { };
        public event System.Action event_bridge_build = delegate { };
        public event System.Action event_Fern = delegate { };
        /// <summary>
        /// Player.Instance must already exist when this component is enabled, because its
        /// GameModeChanged event is subscribed here.
        /// </summary>
        void OnEnable()
        {
            event_selectedObjectChanged += OnSelectedObjectChanged;
            Player.Instance.GameModeChanged += OnGameModeChanged;
        }
      
        void OnDisable()
        {
            event_selectedObjectChanged -= OnSelectedObjectChanged;
            Player.Instance.GameModeChanged -= OnGameModeChanged;
        }
        void OnGameModeChanged()
        {
            // Example: current level 50 goes to MoveToMetaMapExtra, and level 49 goes to
            // MoveToMetaMap.
            if (Player.Instance.CurrentLevel >= EXTRA_LEVEL_INDEX)wqLocalSingletonBehaviour<GameGUIManager>.Instance.MoveToMetaMapExtra();
            else  wqLocalSingletonBehaviour<GameGUIManager>.Instance.MoveToMetaMap();
        }

        /// <summary>
        /// Subscriptions made here rely on the Player and TaskManager singletons being ready by the
        /// first frame. Game music starts once per scene start.
        /// </summary>
        void Start()
        {
            Player.I.event_resourcesAmountChanged += OnPlayerResourcesAmountChanged;
            wqLocalSingletonBehaviour<TaskManager>.I.event_tasksCompleted += HandleTasksCompleted;
            wqGlobalSingletonBehaviour<AudioManager>.I.PlayGameMusic();
        }


        /// <summary>
        /// Clears the selection silently through the field, then announces the level the Player
        /// currently reports. LevelStarted does the same announcement for an explicit level number.
        /// </summary>
        public void OnLevelStart()
        {
            selectedObject = null;

            if (event_levelStarted != null)
            {
                event_levelStarted(Player.I.CurrentLevel);
            }
        }

    

        /// <summary>
        /// When the task manager reports completed tasks, the selection is dropped without raising
        /// the change event.
        /// </summary>
        void HandleTasksCompleted()
        {
            selectedObject = null;
        }
        /// <summary>
        /// Removes the resource handler and the selection handler before the base class does its
        /// own teardown.
        /// </summary>
        public override void OnDestroy()
        {
            Player.I.event_resourcesAmountChanged -= OnPlayerResourcesAmountChanged;
            event_selectedObjectChanged -= OnSelectedObjectChanged;
            base.OnDestroy();
        }

    

        /// <summary>
        /// Empty handler; it only keeps the subscription made in Start paired with the removal in
        /// OnDestroy.
        /// </summary>
        void OnPlayerResourcesAmountChanged(ResourcesAmount obj)
        {
        }

        /// <summary>
        /// Runs on every selection change. It toggles the object's default action in the queue, or
        /// checks cost, sheepfold, path and water rules in that order and queues the action only if
        /// every check passes. Each failed check shows its own panel and stops.
        /// </summary>
        void OnSelectedObjectChanged(BaseObject obj)
        {
            // Acts only on a real object whose uiItem is enabled. A null selection or a disabled
            // uiItem goes to the else branch.
            if (obj != null && obj.uiItem.enabled)
            {
                // Passes true so an object that is already busy still reports its default action;
                // the queue lookup below needs this to find an action it can toggle off.
                ActionType defaultAction = GetAvailableAction(obj, true);

                // A production building that cannot be upgraded defaults to speeding up its
                // production instead, even when no other action is available.
                if (obj.IsProductionBuilding && defaultAction != ActionType.Act_Obj_Upgrade)
                {
                    defaultAction = ActionType.Act_Obj_SpeedUpProduction;
                }

                // If the same action on the same target is already queued, the click cancels it
                // instead of adding it again.
                if (wqLocalSingletonBehaviour<ActionsQueueManager>.I.actionsQueue.Any(a => (a.action == defaultAction) && (a.target == obj)))
                {
                    wqLocalSingletonBehaviour<ActionsQueueManager>.I.RemoveAction(defaultAction, obj);
                }
                else
                {
                    // Asks again with the busy check enabled, so an object with a passive action
                    // in progress gets Act_None and nothing is queued. The speed-up choice is kept
                    // because GetAvailableAction never returns it.
                    if (defaultAction != ActionType.Act_Obj_SpeedUpProduction)
                    {
                        defaultAction = GetAvailableAction(obj, false);
                    }


                    if (defaultAction != ActionType.Act_None)
                    {
                        // The cost is computed once and used for the sheepfold-independent stock
                        // check below.
                        ResourcesAmount resourcesNeeded = GetResourcesAmountForAction(defaultAction, obj);

                        // Catching a movable needs a restored sheepfold somewhere on the map.
                        // Without one, the player gets the no-resources sound and a dedicated
                        // panel, and the stock check never runs.
                        if (defaultAction == ActionType.Act_Movable_Catch)
                        {
                            if (!wqLocalSingletonBehaviour<ObjectsManager>.I.sheepFolds.Find(p => p.isRestored))
                            {
                                wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_no_enough_resources, 0);
                                wqLocalSingletonBehaviour<ActionPanelsManager>.I.Show_SheepfoldNoRestored(obj);
                                return;
                            }
                        }

                        // With too few resources, the missing-resources panel shows the computed
                        // cost and nothing is queued.
                        if (!Player.I.ResourcesHave.IsEnoughResources(resourcesNeeded))
                        {
                            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_no_enough_resources, 0);
                            wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NotEnoughResources(obj, resourcesNeeded);
                        }
                        else
                        {
                            // The path check only looks at the workforce part of the cost (see
                            // GetWorkersAmountForAction), so goods such as wood or food do not
                            // affect it.
                            if (!PathExists(defaultAction, obj))
                            {
                                wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWay(obj);
                                wqLocalSingletonBehaviour<PathesUtility>.I.HighlightPathesForObject(obj);
                            }
                            else
                            {
                                // A farm in the Dry state needs a reachable water source before
                                // work can be queued, just like a sprouting garden tree.
                                Farm farmObj = obj as Farm;
                                bool farmDryNeedWell =  (farmObj != null && farmObj.farmState == FarmState.Dry);

                                if (obj.IsGardenTree|| farmDryNeedWell)
                                {
                                    // For a garden tree, treeNum is set to 1 on every click that
                                    // reaches this point, before the water check. Dry farms skip
                                    // the cast because they are not GardenTree.
                                    if(!farmDryNeedWell)(obj as GardenTree).treeNum = 1;
                                    // Only sprouting trees and dry farms need water. A garden tree
                                    // in another state is queued directly.
                                    if (farmDryNeedWell || (obj as GardenTree).state == GardenTree.State.sprout)
                                    {
                                        // Candidate sources are the entries of waterColumnsList
                                        // that are not destroyed.
                                        List<WaterColumn> filteredColumns = wqLocalSingletonBehaviour<ObjectsManager>.I.waterColumnsList.Where(a => !a.isDestroyed).ToList();

                                        if(farmDryNeedWell)
                                        {
                                             // A dry farm accepts only objects of type
                                             // Obj_WaterColumn, so other types in the list, such
                                             // as Obj_Well, are left out.
                                             filteredColumns = filteredColumns.Where(p => p.ObjectType == ObjectType.Obj_WaterColumn).ToList();
                                        }
                                        
                                        // A source counts only if ObjectsManager finds a path to
                                        // it for one fireman. With no candidates, or none
                                        // reachable, the no-well panel shows and nothing is
                                        // queued.
                                        if (filteredColumns.Count == 0 || filteredColumns.FirstOrDefault(x => wqLocalSingletonBehaviour<ObjectsManager>.I.PathExists(x,new ResourcesAmount() { fireman = 1})) == null)
                                        {
                                            wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWell(obj);
                                            return;
                                        }
                                    }
                                
                                    // The walk sound plays before the action is queued. Its choice
                                    // of sound follows the cost of the default action.
                                    CallAudioClipAccordingToObject(obj);
                                    wqLocalSingletonBehaviour<ActionsQueueManager>.I.AddAction(defaultAction, obj);
                                }
                                else
                                {
                                    // Both branches play the walk sound and queue the action, so
                                    // portals, grandma houses, final buildings and mushrooms are
                                    // handled the same way as every other type.
                                    if (obj.IsPortal || obj.IsBigPortal || obj.IsGrandmaHouse || obj.IsFinalBuilding|| obj.IsMushroom)
                                    {
                                        CallAudioClipAccordingToObject(obj);
                                        wqLocalSingletonBehaviour<ActionsQueueManager>.I.AddAction(defaultAction, obj);
                                    }
                                    else
                                    {
                                        CallAudioClipAccordingToObject(obj);
                                        wqLocalSingletonBehaviour<ActionsQueueManager>.I.AddAction(defaultAction, obj);
                                    }
                                }
                                
                            }
                            
                        }
                    }
                }

            }
            else
            {                                                           // Снять подсветку пути, если кликнули по пустому месту
                
                // A null selection and an object with a disabled uiItem both end here and clear
                // the path highlight.
                wqLocalSingletonBehaviour<PathesUtility>.I.HighlightPathesForObject(null);
            }
          
        }
        

        /// <summary>
        /// The sound follows the first non-zero unit in the order worker, fireman, wizard, based on
        /// the ignore-busy default action rather than on the action actually queued. Example: a dry
        /// farm costs fireman = 1 and worker = 0, so the fireman walk sound plays. A cost with none
        /// of the three units plays nothing.
        /// </summary>
        private void CallAudioClipAccordingToObject(BaseObject obj)    // Метод проигрывает звуки в зависимости от      
        {                                                              // объекта, на который наведен курсор
            ResourcesAmount resourcesAmount = GetResourcesAmountForAction(this.GetAvailableAction(obj, true), obj);                           
           
                if (resourcesAmount.worker != 0)                 
                    wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_worker_start_walk, 0);
                else
                    if (resourcesAmount.fireman != 0)
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_fireman_start_walk, 0);
                    else
                        if (resourcesAmount.wizard != 0)
                            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_druid_start_walk, 0);
        }
        /// <summary>
        /// Raises the bridge event; the empty default handler means it works even with no
        /// listeners.
        /// </summary>
        public void BridgeBuild()
        {
            event_bridge_build();
        }
        /// <summary>
        /// Passes the position of the built fireman house to listeners.
        /// </summary>
        public void FiremanHouseBuild(Vector3 position)
        {
            fireman_house_build(position);
        }
        /// <summary>
        /// Passes the world position of the removed obstacle to listeners.
        /// </summary>
        public void ObstacleRemoved(Vector3 objectPosition)
        {
            obstacleRemoved(objectPosition);
        }
        /// <summary>
        /// Метод выбирает заданный объект для дальнейших действий
        /// </summary>
        public void SelectObject(BaseObject obj)
        {
            // Goes through the property so the change event fires and OnSelectedObjectChanged
            // runs.
            SelectedObject = obj;
        }

        /// <summary>
        /// Unlike the silent clears in OnLevelStart and HandleTasksCompleted, this clear raises the
        /// change event, which clears the path highlight.
        /// </summary>
        public void ResetSelectedObject()
        {
            SelectedObject = null;
        }

        /// <summary>
        /// Listeners get the object while it still exists, before it is destroyed.
        /// </summary>
        public void BeforeObjectDestroyed(BaseObject obj)
        {
            if (event_beforeObjectDestroyed != null)
                event_beforeObjectDestroyed(obj);
    }
        /// <summary>
        /// The parameter is a BaseMapObject, passed on as a BaseObject to event_afterObjectCreated
        /// listeners.
        /// </summary>
        public void AfterObjectCreated(BaseMapObject obj)
        {
            if (event_afterObjectCreated != null)
                event_afterObjectCreated(obj);
        }

        public void Pick_HiddenObject()
        {
            if (event_pick_HiddenObject != null)
                event_pick_HiddenObject();
        }

        /// <summary>
        /// Raises event_MovableObst with no arguments.
        /// </summary>
        public void movableObst()
        {
            if (event_MovableObst != null)
                event_MovableObst();
        }

        /// <summary>
        /// No null check is needed because event_Fern starts with an empty handler.
        /// </summary>
        public void Remove_Fern()
        {
            event_Fern();
        }
        /// <summary>
        /// Announces the given level number, unlike OnLevelStart, which reads Player.I.CurrentLevel
        /// and also clears the selection.
        /// </summary>
        public void LevelStarted(int levelNumber)
        {
            if (event_levelStarted != null)
                event_levelStarted(levelNumber);
        }

        /// <summary>
        /// Falls back to the current selection when no object is given, and returns false when
        /// there is neither.
        /// </summary>
        public bool PathExists(ActionType action, BaseObject objToWork = null)
        {
            if (objToWork == null)
                objToWork = selectedObject;

            if (objToWork == null)
                return false;

            // Only the workforce part of the action's cost is passed to ObjectsManager for path
            // finding.
            ResourcesAmount workerNeeded = GetWorkersAmountForAction(objToWork, action);
            return wqLocalSingletonBehaviour<ObjectsManager>.I.PathExists(objToWork, workerNeeded);
        }

        /// <summary>
        /// Gets the full cost for the action, then trims it with ResetAllButWorkers so only the
        /// workforce counts remain.
        /// </summary>
        public ResourcesAmount GetWorkersAmountForAction(BaseObject objToWork, ActionType action)
        {
            ResourcesAmount result = GetResourcesAmountForAction(action, objToWork);

            result.ResetAllButWorkers();

            return result;
        }

        /// <summary>
        /// Метод возвращает необходимое количество ресурсов для данного действия
        /// </summary>
        public ResourcesAmount GetResourcesAmountForAction(ActionType action, BaseObject obj = null)
        {
            if (obj == null)
                obj = selectedObject;

            if (obj == null)
                return null;

            if (obj.ObjectType == ObjectType.Obj_Sheepfold01 && action == ActionType.Act_Obj_Upgrade)
            {
                return new ResourcesAmount() { worker = 1, food = 2, wood = 4 };
            }

            if (obj.IsHall && action == ActionType.Act_Res_Take)
            {
                // Copies the hall's res_from amount, and the initializer then sets worker to 1 on
                // the copy.
                return new ResourcesAmount((obj as Hall).res_from) { worker = 1 };
            }

            // The speed-up price is the same for every production building.
            if (obj.IsProductionBuilding && action == ActionType.Act_Obj_SpeedUpProduction)
            {
                return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetSpeedUpProductionCost();
            }

            // Taking from a non-hall object is priced like obstacle removal. Hall taking was
            // handled above.
            if (action == ActionType.Act_Obst_Remove || action == ActionType.Act_Res_Take)
            {
                // A waterlily whose additionalInfo_1 equals 1 uses the kraken removal price
                // instead of the usual obstacle price.
                if (obj.IsWaterlily && obj.additionalInfo_1 == 1)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemoveKrakenCost();
                }
                else
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetObstRemoveCost(obj.ObjectType);
                }
            }

            if (action == ActionType.Act_Movable_Catch)
            {
                return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetMovableCatchCost();
            }

            // Most restorable types are priced by their own ObjectType. Dead trees use the tree
            // restore price and towers use the signal-tower burn price.
            if (action == ActionType.Act_Obj_Build)
            {
                if (obj.IsDeadTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetTreeRestoreCost();
                }
                else if (obj.IsGardenTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                   
                }
                else if (obj.IsStoneheadge)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsMagicTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsWaterColumn || obj.ObjectType == ObjectType.Obj_Well)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsBeeHives)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsFishNet)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsTower)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetSignalTowerBurnCost();
                }
                else if (obj.IsWharf)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsPortal)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsAltar)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }  
                else if (obj.IsStatue)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsCableway)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsCastle)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsGrandmaHouse || obj.IsBigPortal || obj.IsFinalBuilding|| obj.IsMushroom)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else
                {
                    // Any other build target is treated as a BuildingArea and priced by the type
                    // it will become (objToBuild), not by its own type.
                    ObjectType objType = (obj as BuildingArea).objToBuild;
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(objType);
                }
            }

            // Garden trees use the tree grow price. Every other object is treated as a
            // BaseBuilding and priced by its type and current level.
            if (action == ActionType.Act_Obj_Upgrade)
            {
                if (obj.IsGardenTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetTreeGrowCost();
                }
                else
                     return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetUpgradeCost(obj.ObjectType, (obj as BaseBuilding).level);
            }

            // Only gremlins have a demolish price; a demolish action on any other object falls
            // through to the empty amount at the end.
            if (obj.IsGremlin && action == ActionType.Act_Obj_Demolish)
            {
                return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetGremlinKillCost();
            }

            // The price depends on the object kind, and the first matching kind wins. A step with
            // no values listed, such as BigPortal step 3, costs an empty amount. Example: a
            // BigPortal at step 2 costs wizard = 3, food = 20, stone = 20, gem = 20.
            if (action == ActionType.Act_Obj_Work)
            {
                ResourcesAmount resultNew = new ResourcesAmount();
                Farm farmObj = obj as Farm;
                WaterColumn waterColumnObj = obj as WaterColumn;
                Portal portalObj = obj as Portal;
                BigPortal bigPortalObj = obj as BigPortal;
                GrandmaHouse grandmaHouseObj= obj as GrandmaHouse;
                MushroomHouse mushroomHouseObj = obj as MushroomHouse;
                FinalHouse finalHouseObj = obj as FinalHouse;
                
                if (farmObj != null && farmObj.farmState == FarmState.Dry)
                {
                    resultNew.fireman = 1;
                }
                else if (waterColumnObj != null && waterColumnObj.ObjectType == ObjectType.Obj_Well  &&!waterColumnObj.isDestroyed && !waterColumnObj.activated)
                {
                    resultNew.wizard = 1;
                    resultNew.gem = 3;
                }
                else if ((portalObj != null && !portalObj.Activated))
                {
                    resultNew.worker = 1;
                    resultNew.food = 2;
                    resultNew.stone = 4;

                }
                else if (bigPortalObj != null)
                {
                    if (bigPortalObj.CurrentStep == 1)
                    {
                        resultNew.wizard = 2;
                        resultNew.food = 10;
                        resultNew.stone = 10;
                        resultNew.gem = 10;
                    }
                    if (bigPortalObj.CurrentStep == 2)
                    {
                        resultNew.wizard = 3;
                        resultNew.food = 20;
                        resultNew.stone = 20;
                        resultNew.gem = 20;
                    }
                }
                else if (grandmaHouseObj != null)
                {
                    if (grandmaHouseObj.CurrentStep == 1)
                    {
                        resultNew.fireman = 3;
                        resultNew.food = 30;
                        resultNew.wood = 25;
                        resultNew.stone = 15;
                    }
                }
                else if (mushroomHouseObj != null)
                {
                    
                    if (mushroomHouseObj.CurrentStep == 1)
                    {
                        resultNew.wizard = 3;
                        resultNew.gem = 3;
                        
                    }
                }
                else if (finalHouseObj != null)
                {
                    if (finalHouseObj.CurrentStep == 1)
                    {
                        resultNew.fireman = 3;
                        resultNew.food = 20;
                        resultNew.stone = 20;
                    }      
                    if (finalHouseObj.CurrentStep == 2)
                    {
                        resultNew.wizard = 3;
                        resultNew.food = 30;
                        resultNew.gem = 20;
                    }
                }
                else
                {
                    // Any other work target, including a farm ready to collect its harvest, costs
                    // one worker.
                    resultNew.worker = 1;
                }
                return resultNew;
            }
            // Actions not covered above cost an empty amount rather than null.
            return new ResourcesAmount();
        }

        /// <summary>
        /// Unlike the cost lookup, this has no selection fallback: obj must not be null. The checks
        /// run in order and the first match returns.
        /// </summary>
        public ResourcesAmount GetReward(ActionType action, BaseObject obj)
        {
            // A hall trade gives a copy of its res_to amount.
            if (obj.IsHall && action == ActionType.Act_Res_Take)
            {
                return new ResourcesAmount((obj as Hall).res_to);
            }

            if (obj.IsObstacle && action == ActionType.Act_Obst_Remove)
            {
                return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
            }

            if (obj.IsProductionBuilding || obj.IsFarm)
            {
                if (action == ActionType.Act_Obj_Work)
                {
                    Farm farmObj = obj as Farm;
                    // A farm that uses the Dry mechanic and is still producing gives nothing for a
                    // work action.
                    if (farmObj != null && farmObj.farmState == FarmState.ProductionInProgress &&
                         farmObj.FarmMechanic == FarmMechanic.Dry)
                    {
                        return new ResourcesAmount();
                    }
                    
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
                }
            }

            if (action == ActionType.Act_Obj_Build)
            {
                // Building is rewarded only for houses and building places; other build targets
                // continue to the later checks.
                if (obj.IsHouse)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
                }
                else if (obj.ObjectType == ObjectType.Obj_BuildingPlace)
                {
                    ObjectType objType = (obj as BuildingArea).objToBuild;
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(objType, action);
                }
            }

            // Any action on a gremlin gives an empty reward.
            if (obj.IsGremlin)
            {
                return new ResourcesAmount();
            }

            // Upgrades never give a reward.
            if (action == ActionType.Act_Obj_Upgrade)
            {
                return new ResourcesAmount();
            }

            // остальные виды действий
            return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
        }

        /// <summary>
        /// Returns Act_None when nothing applies. With ignoreCurrentAction false, an object already
        /// running a passive action also gets Act_None, before any type rule is checked.
        /// </summary>
        public ActionType GetAvailableAction(BaseObject obj, bool ignoreCurrentAction)
        {
            ActionType res = ActionType.Act_None;

            if (obj.currentAction_passive != ActionType.Act_None && !ignoreCurrentAction)
            {
                return res;
            }

            // Only the first sheepfold type offers an action, which is an upgrade. Other sheepfold
            // types fall through to the general rules below.
            if (GameConsts.Sheepfold(obj.ObjectType))
            {
               Sheepfold shfObj = (Sheepfold) obj;
               if (shfObj.ObjectType == ObjectType.Obj_Sheepfold01)
               {
                   return ActionType.Act_Obj_Upgrade;
               }
            }

            // Every sheep can be caught; the sheepfold and stock checks happen later in
            // OnSelectedObjectChanged.
            if (GameConsts.Sheep(obj.ObjectType))
            {
                return ActionType.Act_Movable_Catch;
            }
     
            if (obj.IsObstacle)
            {
              
                res = ActionType.Act_Obst_Remove;
            }
            else if (obj.IsResource)
            {
                res = ActionType.Act_Res_Take;
            }
            else if (obj.IsBuildingPlace)
            {
                res = ActionType.Act_Obj_Build;
            }
            else if (obj.IsProductionBuilding || obj.IsHouse || obj.IsFiremanHouse || obj.IsWizardHouse|| obj.IsHumoristHouse || obj.IsDevocote)
            {
                // Ordinary buildings can only be upgraded below their maxLevel. The upgraded form
                // is taken to be the next value of the ObjectType enum, and it must be present in
                // the level data.
                if ((obj as BaseBuilding).level < (obj as BaseBuilding).maxLevel)
                {
                    if (wqLocalSingletonBehaviour<LevelDataManager>.I.IsBuildingPresent((ObjectType)((int)obj.ObjectType + 1)))
                    {
                        res = ActionType.Act_Obj_Upgrade;
                    }
                }
            }
            else if (obj.IsFarm)
            {
                Farm farmObj = obj as Farm;
                // A farm waiting to be activated or destroyed gets an upgrade. A dry farm or one
                // with a harvest ready gets work. A farm in any other state gets nothing.
                if (farmObj.farmState == FarmState.WaitActivating || farmObj.farmState == FarmState.Destroyed)
                {
                    res = ActionType.Act_Obj_Upgrade;
                }
                else if (farmObj.farmState == FarmState.Dry || farmObj.farmState == FarmState.ReadyToCollectHarvest)
                {
                    res = ActionType.Act_Obj_Work;
                }
            }
            else if (obj.IsDeadTree)
            {
                if (!((obj as DeadTree).isRestored))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsGardenTree)                           
            {
                GardenTree gardenTreeObj = obj as GardenTree;

                // A tree bed is planted (build), a sprout is grown (upgrade), and any other tree
                // state gets nothing.
                if (gardenTreeObj.state == GardenTree.State.bed)
                {
                    res = ActionType.Act_Obj_Build;
                }
                else if (gardenTreeObj.state == GardenTree.State.sprout)
                {
                    res = ActionType.Act_Obj_Upgrade;
                }
            }
            else if (obj.IsStoneheadge)
            {
                if (!((obj as Stoneheadge).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsMagicTree)
            {
                if (!((obj as MagicTree).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsBeeHives)
            {
                if (!((obj as Beehives).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsFishNet)
            {
                if (!((obj as FishNet).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsTower)
            {
                if (!((obj as Tower).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsWharf)
            {
                if (!((obj as Wharf).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsPortal)
            {
                // A portal that has not been rebuilt gets work first. Once rebuilt, it gets a
                // build until it is activated, and after that nothing.
                if (!((obj as Portal).Rebuilded))
                {
                    res = ActionType.Act_Obj_Work;
                }
                else
                {
                    if (!((obj as Portal).Activated))
                        res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsBigPortal|| obj.IsGrandmaHouse || obj.IsMushroom || obj.IsFinalBuilding)
            {
                // Staged buildings start with a build at step 0, then get work at each later step
                // until HighestState is reached.
                if ((obj as HighGradableObject).CurrentStep == 0)
                {
                    res = ActionType.Act_Obj_Build;
                }
                else
                {
                    if (!(obj as HighGradableObject).HighestState)
                        res = ActionType.Act_Obj_Work;
                }
            }
            else if (obj.IsAltar)
            {
                if (!((obj as Altar).isRestored))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsStatue)
            {
                if (!((obj as Statue).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsCableway)
            {
                if (!((obj as Cableway).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsWaterColumn || obj.ObjectType == ObjectType.Obj_Well)
            {
                // An intact well that is not yet activated gets work.
                if (ObjectType.Obj_Well == obj.ObjectType)
                {
                    WaterColumn waterColumnObj = (WaterColumn)obj;
                    if (!waterColumnObj.isDestroyed && !waterColumnObj.activated)
                    {                    
                       res = ActionType.Act_Obj_Work;
                    }      
                }             
                   
                // A destroyed water column or well always gets a build, overriding the work choice
                // above.
                if ((obj as WaterColumn).isDestroyed)
                {
                    res = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsHall)
            {
                // Halls always offer a trade, whatever their state.
                res = ActionType.Act_Res_Take;
            }
           
            else if (obj.IsGremlin)
            {
                res = ActionType.Act_Obj_Demolish;
            }
            //достраиваемый замок
            else if (obj.IsCastle)
            {
                // A castle offers a build until it is restored.
                if (!((obj as Castle).isRestore))
                {
                    res = ActionType.Act_Obj_Build;
                }
            }

            return res;
        } 
        /// <summary>
        /// Repeats the water-source rule from OnSelectedObjectChanged and then the stock check, but
        /// skips the path check. Note that every garden tree is checked for water here, not only
        /// sprouts. Failing the water rule shows the no-well panel as a side effect.
        /// </summary>
        public bool CheckIfActionCanBeDone(ActionType action, BaseObject obj = null)
        {
            if (obj == null)
                obj = selectedObject;

            if (obj == null)
                return false;

            // A farm is checked for water only while it is Dry, and only objects of type
            // Obj_WaterColumn count as its source.
            Farm farmObj = obj as Farm;
            
                bool farmDryNeedWell =  (farmObj != null && farmObj.farmState == FarmState.Dry);
            if (obj.IsGardenTree || farmDryNeedWell)
            {
                List<WaterColumn> filteredColumns = wqLocalSingletonBehaviour<ObjectsManager>.I.waterColumnsList.Where(a => !a.isDestroyed).ToList();

                if (farmDryNeedWell)
                {
                    filteredColumns = filteredColumns.Where(p => p.ObjectType == ObjectType.Obj_WaterColumn).ToList();
                }
                
                // A source counts only if it is reachable by one fireman. With no candidates, or
                // none reachable, the panel shows and the method returns false.
                if (filteredColumns.Count == 0 || filteredColumns.FirstOrDefault(x => wqLocalSingletonBehaviour<ObjectsManager>.I.PathExists(x,new ResourcesAmount() { fireman = 1 })) == null)
                {
                    wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWell(obj);
                    return false;
                }
            }

            // The object is non-null at this point, so the cost is never null. The result only
            // reports whether the player currently has enough resources for it.
            ResourcesAmount resourcesNeeded = GetResourcesAmountForAction(action, obj);
            return Player.I.ResourcesHave.IsEnoughResources(resourcesNeeded);
        }
        
       

    }
}
