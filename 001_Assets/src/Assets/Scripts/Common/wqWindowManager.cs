/*
 * Manages a set of windows registered by name, queues requests to show or hide them, and drives
 * the queued transitions from Update. ShowWnd and HideWnd only move windows between three lists:
 * waiting to show, waiting to hide, and displayed. Update then starts each window's Show or Hide
 * and moves the window on once it reports finished. Inspector flags choose the order: shows and
 * hides together, shows before hides, or hides before shows. Displayed windows are stacked on z
 * one offWindowLayer apart from windowLayer, and an optional shadow fades in behind them and fades
 * out when the last window leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace TimeManagerEngine
{
    public class wqWindowManager : MonoBehaviour {
    	#region fields
    	[SerializeField]
    	private string managerName;
    	/// <summary>
    	/// Name-to-window and window-to-array-position maps, both filled once in Awake. ChangeWndTo
    	/// compares the positions to choose forward or reverse animation.
    	/// </summary>
    	private Dictionary<string, wqWindow> allWindows = new Dictionary<string, wqWindow>();
    	private Dictionary<wqWindow, int> allWindowsIndex = new Dictionary<wqWindow, int>();
    	public GameObject shadow;
    	[SerializeField]
    	private wqWindow[] windows;
    	[SerializeField]
    	private float windowLayer = 900.0f;
    	[SerializeField]
    	private float offWindowLayer = -10.0f;
    	/// <summary>
    	/// The z given to the next window passed to ShowWnd. Each queued show moves it by
    	/// offWindowLayer, and each finished or cancelled hide moves it back. With the defaults,
    	/// 900 becomes 890 after one show request.
    	/// </summary>
    	private float currWindowLayer;
    	[SerializeField]
    	private bool isShowThenHide;
    	[SerializeField]
    	private bool isShowHideTogether;
    	[SerializeField]
    	private bool isGroupAnimation;
    	[SerializeField]
    	private bool isNeedReverseAnims;
    	
    	/// <summary>
    	/// The show and hide lists hold pending requests in call order. showedWndList holds
    	/// displayed windows, and its order sets their z in RecalculateLayers.
    	/// </summary>
    	private List<wqWindow> toShowWndList = new List<wqWindow>();
    	private List<wqWindow> toHideWndList = new List<wqWindow>();
    	private List<wqWindow> showedWndList = new List<wqWindow>();
    	private readonly float maxShadowAlpha = 0.4f;
    	private readonly float minShadowAlpha = 0f;
    	private wqWindow currentWindow;
    	private Color currShadowColor = Color.black;
    	private tk2dBaseSprite shadowSprite;
    	private float shadowEffectSpeed = 2.0f;
    	/// <summary>
    	/// True while ShadowHiding is fading the shadow. ShowWnd uses it to restart the fade-in
    	/// even though the shadow object is still active.
    	/// </summary>
    	private bool isHidinfStarted;
    	#endregion
    	
    	#region properties
    	public string ManagerName
    	{
    		get { return managerName; }
    		set { managerName = value; }
    	}
    	public wqWindow CurrentWindow
    	{
    		get { return currentWindow; }
    	}
    	#endregion
    	
    	#region methods
    	public bool isContainersEmpty()
    	{
    		return (toShowWndList.Count == 0 && toHideWndList.Count == 0 && showedWndList.Count == 0);
    	}
    
    	/// <summary>
    	/// True only when windows are being hidden while nothing is displayed or waiting to appear,
    	/// which is when the shadow should fade out.
    	/// </summary>
    	public bool isNeedToHideShadow()
    	{
    		return (toShowWndList.Count == 0 && toHideWndList.Count > 0 && showedWndList.Count == 0);
    	}
    	
    	public bool isAnimatePlaying()
    	{
    		return (toShowWndList.Count != 0 || toHideWndList.Count != 0);
    	}
    	
    	private static bool NullWindows(wqWindow w)
    	{
    		return w == null;
    	}
    	
    	// Pre-Initialization method
    	private void Awake()
    	{
    		currWindowLayer = windowLayer;
    		for (int i = 0; i < windows.Length; ++i)
    		{
    			// A window without a WindowName is registered under its GameObject name. Names
    			// must be unique, because Dictionary.Add throws on a duplicate key.
    			if (string.IsNullOrEmpty(windows[i].WindowName))
    			{
    				windows[i].WindowName = windows[i].name;
    			}
    			allWindows.Add(windows[i].WindowName, windows[i]);
    			allWindowsIndex.Add(windows[i], i);
    		}
    	}
    	
    	private void Update()
    	{
    		// isShowHideTogether takes priority over isShowThenHide; with neither flag set, hides
    		// run before shows.
    		if (isShowHideTogether)
    		{
    			UpdateShowHideTogether();
    		}
    		else if (isShowThenHide)
    		{
    			UpdateShowThenHide();
    		}
    		else
    		{
    			UpdateHideThenShow();
    		}
    	}
    	
    	private void UpdateShowHideTogether()
    	{
    		int windowsToUpdate = 1;
    		wqWindow wnd;
    		if (toShowWndList.Count > 0)
    		{
    			windowsToUpdate = 1;
    			// Without group animation only the head of the queue (index 0) is advanced, so
    			// windows animate one after another. With it, every queued window is advanced
    			// together.
    			if (isGroupAnimation)
    			{
    				windowsToUpdate = toShowWndList.Count;
    			}
    			
    			for(int i = 0; i < windowsToUpdate; i++)
    			{
    				wnd = toShowWndList[i]; 
    				// A window that has finished showing joins the displayed stack and gets its z
    				// from RecalculateLayers. One not yet started is activated and its Show
    				// begins, and while its animation is still playing nothing is done.
    				if (wnd.IsShowed)
    				{
    					showedWndList.Add(wnd);
    					// Entries are nulled rather than removed so the loop indices stay valid;
    					// RemoveAll drops them after the loop.
    					toShowWndList[i] = null;
    					RecalculateLayers();
    				}
    				else
    				{
    					if (wnd.IsAnimatePlaying == false)
    					{
    						wnd.gameObject.SetActive(true);
    						wnd.Show();
    						currentWindow = wnd;
    					}
    				}
    			}
    			
    			toShowWndList.RemoveAll(NullWindows);
    		}
    		
    		if (toHideWndList.Count > 0)
    		{
    			windowsToUpdate = 1;
    			if (isGroupAnimation)
    			{
    				windowsToUpdate = toHideWndList.Count;
    			}
    			
    			for(int i = 0; i < windowsToUpdate; i++)
    			{
    				wnd = toHideWndList[i]; 
    				if (wnd.IsHidden)
    				{
    					
    					wnd.gameObject.SetActive(false);
    					toHideWndList[i] = null;
    					// offWindowLayer is negative by default, so subtracting it returns the z
    					// reserved by ShowWnd. With the defaults, 890 goes back to 900.
    					currWindowLayer -= offWindowLayer;
    					RecalculateLayers();
    				}
    				else
    				{
    					if (wnd.IsAnimatePlaying == false)
    					{
    						wnd.Hide();
    					}
    				}
    			}
    			
    			toHideWndList.RemoveAll(NullWindows);
    		}
    		
    		if (shadow != null && isNeedToHideShadow())
    		{
    			shadow.SetActive(false);
    			StartCoroutine("ShadowHiding");
    		}
    	}
    	
    	/// <summary>
    	/// While any show is queued, only shows are advanced; hides start once the show queue is
    	/// empty.
    	/// </summary>
    	private void UpdateShowThenHide()
    	{
    		int windowsToUpdate = 1;
    		wqWindow wnd;
    		if (toShowWndList.Count > 0)
    		{
    			windowsToUpdate = 1;
    			if (isGroupAnimation)
    			{
    				windowsToUpdate = toShowWndList.Count;
    			}
    			
    			for(int i = 0; i < windowsToUpdate; i++)
    			{
    				wnd = toShowWndList[i]; 
    				if (wnd.IsShowed)
    				{
    					showedWndList.Add(wnd);
    					toShowWndList[i] = null;
    					RecalculateLayers();
    				}
    				else
    				{
    					if (wnd.IsAnimatePlaying == false)
    					{
    						wnd.gameObject.SetActive(true);
    						wnd.Show();
    						currentWindow = wnd;
    					}
    				}
    			}
    			
    			toShowWndList.RemoveAll(NullWindows);
    		}
    		else if (toHideWndList.Count > 0)
    		{
    			windowsToUpdate = 1;
    			if (isGroupAnimation)
    			{
    				windowsToUpdate = toHideWndList.Count;
    			}
    			
    			for(int i = 0; i < windowsToUpdate; i++)
    			{
    				wnd = toHideWndList[i]; 
    				if (wnd.IsHidden)
    				{
    					
    					wnd.gameObject.SetActive(false);
    					toHideWndList[i] = null;
    					currWindowLayer -= offWindowLayer;
    					RecalculateLayers();
    				}
    				else
    				{
    					if (wnd.IsAnimatePlaying == false)
    					{
    						wnd.Hide();
    					}
    				}
    			}
    			
    			toHideWndList.RemoveAll(NullWindows);
    		}
    		if (shadow != null && isNeedToHideShadow())
    		{
    			StartCoroutine("ShadowHiding");
    		}
    	}
    	
    	/// <summary>
    	/// Mirror of UpdateShowThenHide: pending hides finish before any queued show is started.
    	/// </summary>
    	private void UpdateHideThenShow()
    	{
    		int windowsToUpdate = 1;
    		wqWindow wnd;
    		if (toHideWndList.Count > 0)
    		{
    			windowsToUpdate = 1;
    			if (isGroupAnimation)
    			{
    				windowsToUpdate = toHideWndList.Count;
    			}
    			
    			for(int i = 0; i < windowsToUpdate; i++)
    			{
    				wnd = toHideWndList[i]; 
    				if (wnd.IsHidden)
    				{
    					
    					wnd.gameObject.SetActive(false);
    					toHideWndList[i] = null;
    					currWindowLayer -= offWindowLayer;
    					RecalculateLayers();
    				}
    				else
    				{
    					if (wnd.IsAnimatePlaying == false)
    					{
    						wnd.Hide();
    					}
    				}
    			}
    			
    			toHideWndList.RemoveAll(NullWindows);
    		}
    		else if (toShowWndList.Count > 0)
    		{
    			windowsToUpdate = 1;
    			if (isGroupAnimation)
    			{
    				windowsToUpdate = toShowWndList.Count;
    			}
    			
    			for(int i = 0; i < windowsToUpdate; i++)
    			{
    				wnd = toShowWndList[i]; 
    				if (wnd.IsShowed)
    				{
    					showedWndList.Add(wnd);
    					toShowWndList[i] = null;
    					RecalculateLayers();
    				}
    				else
    				{
    					if (wnd.IsAnimatePlaying == false)
    					{
    						wnd.gameObject.SetActive(true);
    						wnd.Show();
    						currentWindow = wnd;
    					}
    				}
    			}
    			
    			toShowWndList.RemoveAll(NullWindows);
    		}
    		
    		if (shadow != null && isNeedToHideShadow())
    		{
    			StartCoroutine("ShadowHiding");
    		}
    	}
    	
    	/// <summary>
    	/// Restacks displayed windows from windowLayer by list position. Example with the defaults:
    	/// three displayed windows get z 900, 890 and 880, with the last in the list at 880.
    	/// </summary>
    	private void RecalculateLayers()
    	{
    		float currLayer = windowLayer; 
    		for (int i = 0; i < showedWndList.Count; ++i)
    		{
    			showedWndList[i].SetLayer(currLayer);
    			currLayer += offWindowLayer;
    		}
    	}
    	
    	/// <summary>
    	/// Actions on all containers
    	/// </summary>
    	public void ShowWnd(wqWindow wnd, bool isAnimated = true, bool isReverse = false, bool showShadow = true)
    	{
    		// The z is applied before the checks below, so it is set even when the request is then
    		// ignored.
    		currentWindow = null;
    		wnd.SetLayer(currWindowLayer);
    		// Ignored when the window is already queued to show, already displayed and not queued
    		// to hide, or still animating in show-and-hide-together mode.
    		if (toShowWndList.Contains(wnd))
    		{
    			return;
    		}
    		else if (showedWndList.Contains(wnd) && (toHideWndList.Contains(wnd) == false))
    		{
    			return;
    		}
    		else if(wnd.IsAnimatePlaying && isShowHideTogether)
    		{
    			return;
    		}
    		
    		wnd.IsAnimated = isAnimated;
    		// Reverse playback is used only when isNeedReverseAnims is enabled on the manager.
    		wnd.IsReverse = isReverse && isNeedReverseAnims;
    		
    		toShowWndList.Add(wnd);
    		currWindowLayer += offWindowLayer;
    		
    		// The fade-in restarts when the shadow is off or currently fading out. The shadow is
    		// placed one unit past windowLayer on z.
    		if (showShadow && shadow != null && (!shadow.activeSelf || isHidinfStarted))
    		{
    			StartCoroutine("ShadowShowing");
    			shadow.transform.position = new Vector3(0, 0, windowLayer + 1.0f);
    		}
    		else if (!showShadow && shadow != null)
    		{
    			StartCoroutine("ShadowHiding");
    		}
    	}
    	
    	public void ShowWnd(string wndName, bool isAnimated = true, bool isReverse = false, bool showShadow = true)
    	{
    		if (allWindows.ContainsKey(wndName))
    		{
    			ShowWnd(allWindows[wndName], isAnimated, isReverse, showShadow); 
    		}
    		else
    		{
    			Debug.Log("Cant find window with name " + wndName);	
    		}
    	}
    	
    	public void HideWnd(wqWindow wnd, bool isAnimated = true, bool isReverse = false)
    	{
    		currentWindow = null;
    		// A window that is only queued to show is dropped from that queue and its reserved z
    		// is released. A window neither queued nor displayed, or one still animating, is
    		// ignored.
    		if (toHideWndList.Contains(wnd))
    		{
    			return;
    		}
    		else if (showedWndList.Contains(wnd) == false)
    		{
    			if (toShowWndList.Contains(wnd))
    			{
    				toShowWndList.Remove(wnd);
    				currWindowLayer -= offWindowLayer;
    			}
    			return;
    		}
    		else if (wnd.IsAnimatePlaying)
    		{
    			return;
    		}
    		
    		wnd.IsAnimated = isAnimated;
    		wnd.IsReverse = isReverse && isNeedReverseAnims;
    		
    		showedWndList.Remove(wnd);
    		toHideWndList.Add(wnd);
    	}
    	
    	public void HideWnd(string wndName, bool isAnimated = true, bool isReverse = false)
    	{
    		if (allWindows.ContainsKey(wndName))
    		{
    			HideWnd(allWindows[wndName], isAnimated, isReverse); 
    		}
    	}
    	
    	public void HideAll(bool isAnimated = true)
    	{
    		// Releases the z of every pending show at once. Example with the defaults: two pending
    		// shows leave currWindowLayer at 880, and this restores it to 900.
    		currWindowLayer -= offWindowLayer * toShowWndList.Count;
    		toShowWndList.Clear();
    		
    		foreach (wqWindow wnd in showedWndList)
    		{
    			// Only IsAnimated is reset here; each window keeps its previous IsReverse.
    			wnd.IsAnimated = isAnimated;
    			toHideWndList.Add(wnd);
    		}
    		
    		showedWndList.Clear();
    	}
    	
    	/// <summary>
    	/// Chooses direction from the order of the windows array. Moving to a later window hides
    	/// the top displayed one and shows the new one forward, while an earlier or equal one plays
    	/// both reversed. Because indices start at 0, the reverse branch is reached only while a
    	/// window is displayed. The window must be registered, or the index lookup throws.
    	/// </summary>
    	public void ChangeWndTo(wqWindow wnd, bool isAnimatedHide = true, bool isAnimatedShow = true, bool showShadow = true)
    	{
    		int showedIndex = -1;
    		int newIndex = -1;
    		
    		if (showedWndList.Count > 0)
    		{
    			showedIndex = allWindowsIndex[showedWndList[showedWndList.Count - 1]];
    		}
    		
    		newIndex = allWindowsIndex[wnd];
    		
    		if (newIndex > showedIndex)
    		{
    			if (showedIndex != -1)
    			{
    				HideWnd(showedWndList[showedWndList.Count - 1], isAnimatedHide);
    			}
    			
    			ShowWnd(wnd, isAnimatedShow, false, showShadow);
    		}
    		else
    		{
    			HideWnd(showedWndList[showedWndList.Count - 1], isAnimatedHide, true);
    			ShowWnd(wnd, isAnimatedShow, true, showShadow);
    		}
    	}
    	
    	public void ChangeWndTo(string wndName, bool isAnimatedHide = true, bool isAnimatedShow = true, bool showShadow = true)
    	{
    		if (allWindows.ContainsKey(wndName))
    		{
    			ChangeWndTo(allWindows[wndName], isAnimatedHide, isAnimatedShow, showShadow);
    		}
    	}
    	
    	/// <summary>
    	/// Raises the shadow sprite's alpha by shadowEffectSpeed per second until it reaches
    	/// maxShadowAlpha; from 0 that takes 0.4 / 2 = 0.2 seconds. Mathf.Min lands exactly on the
    	/// limit, so the equality test ends the loop.
    	/// </summary>
    	private IEnumerator ShadowShowing()
    	{
    		shadow.SetActive(true);
    		StopCoroutine("ShadowHiding");
    		isHidinfStarted = false;
    		shadowSprite = shadow.GetComponent<tk2dBaseSprite>();
    		currShadowColor = shadowSprite.color;
    		while (currShadowColor.a != maxShadowAlpha)
    		{
    			currShadowColor.a = Mathf.Min(currShadowColor.a + shadowEffectSpeed * Time.deltaTime, maxShadowAlpha);
    			shadowSprite.color = currShadowColor;
    			yield return 0;
    		}
    	}
    	
    	private IEnumerator ShadowHiding()
    	{
    		// Returns at once if a fade-out is already running, so the per-frame calls from Update
    		// do not stack.
    		if (isHidinfStarted)
    		{
    			yield break;
    		}
    		
    		isHidinfStarted = true;
    		StopCoroutine("ShadowShowing");
    		shadowSprite = shadow.GetComponent<tk2dBaseSprite>();
    		currShadowColor = shadowSprite.color;
    		while (currShadowColor.a != minShadowAlpha)
    		{
    			currShadowColor.a = Mathf.Max(currShadowColor.a - shadowEffectSpeed * Time.deltaTime, minShadowAlpha);
    			shadowSprite.color = currShadowColor;
    			yield return 0;
    		}
    		
    		// The shadow is deactivated only after alpha reaches zero, at the same rate as the
    		// fade-in.
    		shadow.SetActive(false);
    		isHidinfStarted = false;
    	}
    	#endregion
    }
}
