/*
 * Awards achievements in response to game events. When trophies are enabled in project settings,
 * DoAwake subscribes handlers to events from the player, game logic, task, boost and enemy
 * managers, and DoDestroy removes them again. Each handler maps an event to an achievement type
 * and calls EarnAchievement. EarnAchievement sets the type's flag in the player's achievements
 * array only the first time, queues the type for display and records it in earnedList. It then
 * rechecks the all-trophies rule and saves the player. Update hands queued types to the panel one
 * at a time, in the order they were earned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    public class AchievementManager : wqLocalSingletonBehaviour<AchievementManager>
    {
        #region members
        //  панелька показа ачивментов
        public GameAchievementPanel panel;

        //  очередь за показом новых ачивментов
        private List<AchievementType> showList = new List<AchievementType>();
        
        /// <summary>
        /// Types are appended only when their flag goes from below 1 to 1, so EarnAchievement and
        /// CheckAllTrophieEarned add each type here at most once.
        /// </summary>
        [HideInInspector]
        //  список заработанных ачивментов
        public List<AchievementType> earnedList = new List<AchievementType>();

        #endregion

        #region inits

        public override void DoAwake()
        {
            // DoDestroy tests the same setting, so subscriptions and removals stay paired as long
            // as the setting does not change during the manager's life.
            if (ProjectSettings.I.isTrophiesEnabled)
            {
                // The handler for this event is empty, so resource changes currently award
                // nothing.
                Player.I.event_resourcesAmountChanged += Handleevent_resourcesAmountChanged;
                GameLogicManager.I.event_afterObjectCreated += Handleevent_afterObjectCreated;
                GameLogicManager.I.event_beforeObjectDestroyed += Handleevent_beforeObjectDestroyed;
                GameLogicManager.I.event_pick_HiddenObject += Handlevent_HiddenObject;
                GameLogicManager.I.event_MovableObst += Handlevent_MovableObst;
                GameLogicManager.I.event_Fern += Handlevent_Fern;
                TaskManager.I.event_taskChanged += Handleevent_taskChanged;
                TaskManager.I.event_tasksCompleted += Handleevent_tasksCompleted;
                BoostsManager.I.event_boostUsed += Handleevent_boostUsed;
                EnemyManager.I.gremlinAchievement += Handleevent_gremlinWasDestroied;
            }
        }


        public override void DoDestroy()
        {
            if (ProjectSettings.I.isTrophiesEnabled)
            {
                Player.I.event_resourcesAmountChanged -= Handleevent_resourcesAmountChanged;
                if (GameLogicManager.Inited)
                {
                    GameLogicManager.I.event_afterObjectCreated -= Handleevent_afterObjectCreated;
                    GameLogicManager.I.event_beforeObjectDestroyed -= Handleevent_beforeObjectDestroyed;
                    GameLogicManager.I.event_pick_HiddenObject -= Handlevent_HiddenObject;
                    GameLogicManager.I.event_MovableObst -= Handlevent_MovableObst;
                    GameLogicManager.I.event_Fern -= Handlevent_Fern;
                }
                if (TaskManager.Inited)
                {
                    TaskManager.I.event_taskChanged -= Handleevent_taskChanged;
                    TaskManager.I.event_tasksCompleted -= Handleevent_tasksCompleted;
                }
                if (BoostsManager.Inited)
                {
                    BoostsManager.I.event_boostUsed -= Handleevent_boostUsed;
                }
                if (EnemyManager.Inited)
                {
                    EnemyManager.I.gremlinAchievement -= Handleevent_gremlinWasDestroied;
                }
            }
            // The base teardown runs whether or not trophies were enabled.
            base.DoDestroy();
        }

        #endregion
        /// <summary>
        /// These index and counter fields are shared across methods, and each loop uses its own.
        /// Handleevent_taskChanged iterates with i and calls EarnAchievement, which reaches
        /// CheckAllTrophieEarned looping with j. If both used the same field, the inner loop would
        /// reset the outer task scan.
        /// </summary>
        int i;
        int j;
        int n;
        int counter;
        int counter2;
        /// <summary>
        /// At most one achievement is shown per frame, and only while the panel is idle.
        /// </summary>
        private void Update()
        {
            //  смотрим очередь за показом ачивментов
            if (showList.Count > 0 && !panel.IsAnimate)
            {
                panel.Show(showList[0]);
                showList.RemoveAt(0);
            }
        }

        // заработать ачиву
        private void EarnAchievement(AchievementType type)
        {
            // A flag value of 1 or more means earned. CheckAllTrophieEarned and Save still run on
            // repeat calls for an already-earned type.
            if (Player.I.achievements[(int)type] < 1)
            {
                Player.I.achievements[(int)type] = 1;
                showList.Add(type);
                earnedList.Add(type);
            }
            CheckAllTrophieEarned();

            // The save happens on every call, including repeats, so each repeated event writes
            // player data again.
            Player.I.Save();
        }

        //полная проверка заработанных 
        private void CheckAllTrophieEarned()
        {
            //если Мастера грез не заработана
            if (Player.I.achievements[(int)AchievementType.AllTrophies] < 1)
            {
                // The count includes every slot with a flag of at least 1. The AllTrophies slot is
                // below 1 inside this branch, so it never counts toward its own threshold.
                // Example: the 30th distinct achievement brings counter2 to 30, so AllTrophies is
                // set.
                counter2 = 0;
                //проводим полную проверку поставленных галочек в ачивментах

                for (j = 0; j < Player.I.achievements.Length; j++)
                {
                    if (Player.I.achievements[j] >= 1)
                    {
                        counter2++;
                    }
                }
                //если количество ачивок больше или равняется 30
                if (counter2 >= 30)
                {
                    //то ставим галочку
                    Player.I.achievements[(int)AchievementType.AllTrophies] = 1;
                    // This runs after EarnAchievement has already queued the triggering type, so
                    // the all-trophies panel appears after it.
                    showList.Add(AchievementType.AllTrophies);
                    earnedList.Add(AchievementType.AllTrophies);
                }
                
            }
        }



        #region handlers
        private void Handleevent_gremlinWasDestroied()
        {
            EarnAchievement(AchievementType.MusicLover);
        }

        private void Handleevent_resourcesAmountChanged(ResourcesAmount obj)
        {

        }
        
        private void Handlevent_HiddenObject()
        {
            EarnAchievement(AchievementType.Lifeguard);
        }
        private void Handlevent_MovableObst()
        {
            EarnAchievement(AchievementType.MovableObst);
        }
        private void Handlevent_Fern()
        {
            EarnAchievement(AchievementType.Fern);
        }
        private void Handlevent_MushroomHouse()
        {
            EarnAchievement(AchievementType.Mushroom);
        }
        private void Handlevent_Semiramidas()
        {
            EarnAchievement(AchievementType.GardensofBabylon);
        }
        private void Handlevent_FlowerAltar()
        {
            EarnAchievement(AchievementType.FlowerAltar);
        }
        private void Handleevent_afterObjectCreated(BaseObject obj)
        {
            // Only object types that GameConsts classifies as production buildings award Builder
            // when created.
            if (GameConsts.IsProductionBuilding(obj.ObjectType))
            {
                EarnAchievement(AchievementType.Builder);
            }
        }

        private void Handleevent_beforeObjectDestroyed(BaseObject obj)
        {
            // The check runs before destruction, and only obstacle types award Sinker.
            if (GameConsts.IsObstacle(obj.ObjectType))
            {
                EarnAchievement(AchievementType.Sinker);
            }
        }

        /// <summary>
        /// Every task is rescanned on each change, and a task counts as done when its collected
        /// amount reaches the required amount. Example: amount 3 and have 3 passes. Tasks that are
        /// already done re-trigger EarnAchievement on later changes, which only repeats the check
        /// and save.
        /// </summary>
        private void Handleevent_taskChanged()
        {
            // The loop runs over taskType's length, so taskAmount and taskHaveAmount must be at
            // least that long.
            for (i = 0; i < TaskManager.I.taskType.Length; i++)
            {
                if (TaskManager.I.taskAmount[i] <= TaskManager.I.taskHaveAmount[i])
                {
                    if (TaskManager.I.taskType[i] == (int)TaskType.build_sawmill01)
                    {
                        EarnAchievement(AchievementType.Architect);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_lighthouse)
                    {
                        EarnAchievement(AchievementType.Lighthouse);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.restore_lotus)
                    {
                        EarnAchievement(AchievementType.NatureUnity);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.burn_signal_fire)
                    {
                        EarnAchievement(AchievementType.Wizard);
                    }
                    // The big-portal task can award two achievements at once. Example: completing
                    // it on level 10 awards SecondSeed here and BigPortal below. On levels not
                    // listed, only BigPortal is awarded.
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal && Player.I.CurrentLevel == 7)
                    {
                        EarnAchievement(AchievementType.FirstSeed);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal && Player.I.CurrentLevel == 10)
                    {
                        EarnAchievement(AchievementType.SecondSeed);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal && Player.I.CurrentLevel == 18)
                    {
                        EarnAchievement(AchievementType.ThirdSeed);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal && Player.I.CurrentLevel == 21)
                    {
                        EarnAchievement(AchievementType.FourthSeed);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal && Player.I.CurrentLevel == 27)
                    {
                        EarnAchievement(AchievementType.FifthSeed);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal && Player.I.CurrentLevel == 39)
                    {
                        EarnAchievement(AchievementType.SixthSeed);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal && Player.I.CurrentLevel == 43)
                    {
                        EarnAchievement(AchievementType.SeventhSeed);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.restore_sheepfold)
                    {
                        EarnAchievement(AchievementType.Sheep);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_big_portal)
                    {
                        EarnAchievement(AchievementType.BigPortal);
                    }

                    if (TaskManager.I.taskType[i] == (int)TaskType.plant_tree)
                    {
                        EarnAchievement(AchievementType.Gardener);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_flower_altar)
                    {
                        EarnAchievement(AchievementType.FlowerAltar);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.plant_big_tree)
                    {
                        EarnAchievement(AchievementType.GardensofBabylon);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_mushroom_house)
                    {
                        EarnAchievement(AchievementType.Mushroom);
                    }
                    if (TaskManager.I.taskType[i] == (int)TaskType.grade_lighthouse)
                    {
                        EarnAchievement(AchievementType.Lighthouse);
                    }

                }
            }
        }

        /// <summary>
        /// Counts levels with three or more stars to award the tiered Expert achievements.
        /// </summary>
        private void Handleevent_tasksCompleted()
        {
            counter = 0;
            //наращиваем счетчик при заполнении всех задач
            for (n = 0; n < Player.I.levelStars.Length; n++)
            {
                if (Player.I.levelStars[n] >= 3)
                {
                    counter++;
                }
            }
            // Adds the current level when its stored stars are below 3 but the current star amount
            // is 3 or more. A level already stored at 3 is counted by the loop and not again.
            // Example: 4 stored three-star levels plus the current level now at 3 give 5, which
            // awards Expert01. CurrentLevel must be between 1 and the array length.
            if (Player.I.levelStars[Player.I.CurrentLevel - 1] < 3 && Player.I.currStarsAmount >= 3)
            {
                counter++;
            }

            //в зависимости от количества заполенных  - выдаем ачивки
            if (counter >= 5)
            {
                // The thresholds are not exclusive, so a count of 15 awards both Expert01 and
                // Expert02.
                EarnAchievement(AchievementType.Expert01);
            }
            if (counter >= 15)
            {
                EarnAchievement(AchievementType.Expert02);
            }
            if (counter >= Player.I.levelStars.Length)
            {
                // Requires every level to count as three-star.
                EarnAchievement(AchievementType.Expert03);
            }

            //отдельно пиревел достигает 49 уровня эта ачюка последняя
            if (Player.I.CurrentLevel >= 49)
            {
                // Depends only on the level number, not on stars.
                EarnAchievement(AchievementType.FathersDaughter);
            }
        }

        private void Handleevent_boostUsed(BoostsManager.BoostType boostType)
        {
            // None and any type not listed award nothing.
            switch (boostType)
            {                
                case BoostsManager.BoostType.None:
                    break;
                case BoostsManager.BoostType.FreezeTime:
                    EarnAchievement(AchievementType.TimeMasters);
                    break;
                case BoostsManager.BoostType.MovementSpeed:
                    EarnAchievement(AchievementType.Pupil);
                    break;
                case BoostsManager.BoostType.WorkSpeed:
                    EarnAchievement(AchievementType.Boatman);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
