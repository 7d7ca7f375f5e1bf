/*
 * Shows one short-lived hint panel over a map object at a time: a no-way, no-well,
 * unrestored-sheepfold or not-enough-resources panel. Each ShowPanel_ method first calls HideAll,
 * then records the object, and then ShowPanel moves the shared container above the object and
 * starts a countdown. Update runs that countdown in game time and hides everything when it ends.
 * IsCanShowInfo reports whether a given object is not the one whose panel is up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TimeManagerEngine;
namespace TimeManagerEngine
{
[ExecuteInEditMode]
public class ActionPanelsManager : wqLocalSingletonBehaviour<ActionPanelsManager> {
	
	#region public members
	public GameObject sheepFoldNotRestored;
	public GameObject panelsContainer;
	public GameObject noWayPanel;
	public GameObject noWellPanel;
	public GameObject workPanel;
	public NoResourcesPanel[] noResourcesPanels;
	// Event Handlers
	public event Action noWayPanelShowed_event;
	public event Action<ResourcesAmount> noResourcesPanelShowed_event;

	public Vector3 PanelOffset
	{
		get { return panelOffset; }
	}	
	#endregion public members
	
	#region private members
	/// <summary>
	/// Seconds of game time a panel stays up; ShowPanel copies it into currTimeToHide on every
	/// show.
	/// </summary>
	float timeToHide = 2.0f;
	float currTimeToHide;
	
	bool isAllHidden = true;
	
	Vector3 pos = Vector3.zero;
	Vector3 panelOffset = new Vector3(0, 100, 0);
	
	BaseObject currObj;
	#endregion private members
	
	/// <summary>
	/// True unless obj is the object whose panel is up; HideAll clears currObj, so after hiding
	/// this is true for every object.
	/// </summary>
	public bool IsCanShowInfo(BaseMapObject obj) {
		return currObj != obj;
	}
	
	#region MonoBehaviour events
    void Update()
	{
		if (!isAllHidden)
		{
			currTimeToHide -= AppTimer.Instance.gameDTime;
			if (currTimeToHide <= 0)
			{
				HideAll();
				isAllHidden = true;
			}
		}
    }
	#endregion MonoBehaviour events
	
	#region public methods
	public void ShowPanel_NoWell(BaseObject obj)
	{
		HideAll();
		
        currObj = obj;

        ShowPanel(obj, noWellPanel);
	}

    public void Show_SheepfoldNoRestored(BaseObject obj)
    {
        HideAll();

        currObj = obj;

        ShowPanel(obj, sheepFoldNotRestored);
    }
	
	public void ShowPanel_NoWay(BaseObject obj)
	{
		HideAll();

        currObj = obj;

		ShowPanel(obj, noWayPanel);
		if (noWayPanelShowed_event != null) {
			noWayPanelShowed_event();
		}
	}
    /// <summary>
    /// Reused across calls and cleared at the start of each one; workers, firemen, wizards and
    /// humorists are put at the front, and other resources keep index order.
    /// </summary>
    List<int> neededResources = new List<int>();
    int i;
	public void ShowPanel_NotEnoughResources(BaseObject obj, ResourcesAmount resNeed)
	{
		HideAll();

        currObj = obj;

        neededResources.Clear();

        for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
        {
            if (Player.Instance.ResourcesHave[i] < resNeed[i])
            {
                if (i == (int)ResourceType.Res_Worker || i == (int)ResourceType.Res_Fireman || i == (int)ResourceType.Res_Wizard || i == (int)ResourceType.Res_Humorist)
                {
                    neededResources.Insert(0, i);
                }
                else
                {
                    neededResources.Add(i);
                }
            }
        }

        // The panel variant is chosen by the number of missing resources: with two short
        // resources, noResourcesPanels[1] is used and its first two icon and text slots are
        // filled. Each text shows need minus have, so needing 5 with 2 in hand shows 3.
        NoResourcesPanel panel = noResourcesPanels[neededResources.Count - 1];

        for (i = 0; i < neededResources.Count; i++)
        {
            panel.icon[i].SetIcon((ResourceType)neededResources[i]);
            panel.textValue[i].text = (resNeed[neededResources[i]] - Player.Instance.ResourcesHave[neededResources[i]]).ToString();
            panel.textValue[i].Commit();
        }

		if (noResourcesPanelShowed_event != null) {
			noResourcesPanelShowed_event(resNeed);
		}
        ShowPanel(obj, panel.gameObject);
	}

    public void ShowPanel(BaseObject obj, GameObject wnd)
    {
        Vector3 setPos = obj.transform.position;
        // Objects more than a third of the screen width from centre are pulled 100 units toward
        // it: for a width of 1200, an x of 500 exceeds 400 and becomes 400, and then the 100-unit
        // upward offset is added.
        if (obj.transform.position.x > Screen.width / 3)
        {
            setPos.x -= 100;
        }

        if (obj.transform.position.x < -Screen.width / 3)
        {
            setPos.x += 100;
        }
        pos = setPos;

        pos += panelOffset;

        // Keeps the container's own depth, so only x and y follow the object.
        pos.z = panelsContainer.transform.position.z;
        panelsContainer.transform.position = pos;

        wnd.SetActive(true);
        isAllHidden = false;
        currTimeToHide = timeToHide;
    }

	public void HideAll()
    {
        currObj = null;

        sheepFoldNotRestored.gameObject.SetActive(false);
        noWayPanel.SetActive(false);
        noWellPanel.SetActive(false);
        foreach (NoResourcesPanel panel in noResourcesPanels)
            panel.gameObject.SetActive(false);
    }
	#endregion public methods
}
}
