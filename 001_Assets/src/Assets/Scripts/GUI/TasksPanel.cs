/*
 * Shows the level's tasks as coloured labels that flow left to right and wrap into rows, and plays
 * a sweeping effect when a task is completed. UpdateTasks runs on each TaskManager task change. A
 * completed slot is animated once by IE_AnimTaskEnd, then marked finished and blanked, and the
 * list is laid out again after the last running animation ends. The arrays tasks, tasksIcons and
 * tasksEndEffect share indices with TaskManager's task arrays, so each needs at least as many
 * entries as TaskManager.Instance.taskType.
 */
using System.Collections;
using UniRx;
using UnityEngine;

namespace TimeManagerEngine
{
	public class TasksPanel : MonoBehaviour
	{
		public tk2dSpriteCollectionData taskIconsAtlas;

		public tk2dTextMesh[] tasks;
		public tk2dBaseSprite[] tasksIcons;

		public ParticleSystem[] tasksEndEffect;

		/// <summary>
		/// Local layout: the first label sits at (-720, 90), labels are 80 apart, rows step 45
		/// down, and a label that would end past x = 800 wraps to a new row.
		/// </summary>
		Vector3 startTaskPos = new Vector3(-720.0f, 90.0f, 0.0f);
		Vector3 currTaskPos = Vector3.zero;

		float offCol = 80.0f;
		float offRow = -45.0f;
		float maxPosX = 800.0f;

		GameObject[] 	tasksParent;

		bool[]    	isTaskAnimate;
		bool[]    	isTaskFinished;

		Bounds      textBoundsPrev = new Bounds();
		Bounds      textBoundsCurr = new Bounds();

		int         taskTotalAmount;
		int         i;

		void Start()
		{
			TaskManager.Instance.event_taskChanged += UpdateTasks;

			tasksParent     = new GameObject[tasks.Length];
			isTaskFinished  = new bool[tasks.Length];
			isTaskAnimate   = new bool[tasks.Length];

			for (i = 0; i < tasks.Length; i++)
			{
				tasksParent[i]     = tasks[i].transform.parent.gameObject;
				isTaskFinished[i]  = false;
				isTaskAnimate[i]   = false;
			}
		}

		void UpdateTasks() 
		{
			for (i = 0; i < TaskManager.Instance.taskType.Length; i++)
			{
				if (!isTaskFinished[i] && TaskManager.Instance.taskType[i] != (int)TaskType.NONE)
				{
					// Remaining count, clamped at zero. For example, 5 required with 7 collected
					// gives 0 and starts the completion branch, which the animating flag lets run
					// only once.
					taskTotalAmount = Mathf.Max(0, TaskManager.Instance.taskAmount[i] - TaskManager.Instance.taskHaveAmount[i]);

					if (taskTotalAmount > 0)
					{
						tasks[i].text = "^c620F" + LocalizationManager.GetLocalizedString(GameConsts.TaskToString(TaskManager.Instance.taskType[i])) + "^cD12F (" + taskTotalAmount.ToString() + ")";
					}
					else if (!isTaskAnimate[i])
					{
						tasksIcons[i].SetSprite(taskIconsAtlas, "task_solved");

						tasks[i].text = "^c440F" + LocalizationManager.GetLocalizedString(GameConsts.TaskToString(TaskManager.Instance.taskType[i])) + " (" + taskTotalAmount.ToString() + ")";

						TaskManager.I.taskAmount[i] = 0;

						isTaskAnimate[i] = true;

						StartCoroutine(IE_AnimTaskEnd(i));

						AudioManager.I.PlaySound(AudioClipId.sound_task_completed);
					}

					tasks[i].Commit();

					UpdateTaskPosition(i);
				}
				else
				{
					tasksParent[i].SetActive(false);
				}
			}
		}

		void UpdateTaskPosition(int index)
		{
			if(index==0)
			{
				tasksParent[index].transform.localPosition = startTaskPos;
				return;
			}

			// Each label follows the previous one's estimated width, plus the gap only if that
			// slot is visible. For example, a previous label at x=300 that is 300 wide puts this
			// one at 680. A 200-wide label would then end at 880, so it wraps to x=-720, 45 lower.
			textBoundsPrev = tasks[index - 1].GetEstimatedMeshBoundsForString(tasks[index - 1].text);
			textBoundsCurr = tasks[index].GetEstimatedMeshBoundsForString(tasks[index].text);

			currTaskPos = tasksParent[index - 1].transform.localPosition;

			currTaskPos.x += textBoundsPrev.size.x;

			if(tasksParent[index - 1].activeSelf)
				currTaskPos.x += offCol;
			
			if(currTaskPos.x + textBoundsCurr.size.x>maxPosX)
			{
				currTaskPos.x = startTaskPos.x;
				currTaskPos.y+=offRow;
			}

			tasksParent[index].transform.localPosition = currTaskPos;
		}

		IEnumerator IE_AnimTaskEnd(int index)
		{
			var		textBounds     = tasks[index].GetEstimatedMeshBoundsForString(tasks[index].text);
			Vector3 startEffectPos = tasks[index].transform.localPosition;
			Vector3 endEffectPos   = startEffectPos;
			endEffectPos.x        += textBounds.size.x;

			Vector3 effectPos = startEffectPos;
			effectPos.z       = tasksEndEffect[index].transform.localPosition.z;

			float   moveEffectSpeed = 300.0f;
			float   dir = 1.0f;

			tasksEndEffect[index].gameObject.SetActive(true);
			tasksEndEffect[index].Play();

			// The effect bounces along the label at 300 units per GUI second and is stopped when
			// it returns to the start. The loop ends once its particles finish.
			while (tasksEndEffect[index].isPlaying)
			{
				effectPos.x += dir * moveEffectSpeed * AppTimer.Instance.guiDTime;

				if (dir > 0.0f && effectPos.x > endEffectPos.x)
				{
					effectPos.x = endEffectPos.x;
					dir *= -1.0f;
				}
				else if (dir < 0.0f && effectPos.x < startEffectPos.x)
				{
					effectPos.x = startEffectPos.x;
					dir *= -1.0f;
					tasksEndEffect[index].Stop();
				}

				tasksEndEffect[index].transform.localPosition = effectPos;

				yield return 0;
			}

			isTaskFinished[index] = true;
			isTaskAnimate[index]  = false;

			tasks[index].text     = string.Empty;
			tasks[index].Commit();

			// The list is laid out again only when no other slot is still animating, so a batch of
			// completions triggers one final update.
			bool isNeedUpdate     = true;

			foreach (var c in isTaskAnimate) 
			{
				if (c) 
				{
					isNeedUpdate = false;
					break;
				}
			}

			if (isNeedUpdate) 
			{
				UpdateTasks();
			}
		}
	}
}
