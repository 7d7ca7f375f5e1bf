/*
 * Every 15 seconds of accumulated frame time, Update drops null entries from the registered list,
 * keeps the objects whose ShouldBeHighlighted returns true and calls Highlight on each of them
 * through Do.
 */
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
public class ObjectsHighlighter : MonoBehaviour 
{
	[SerializeField]
	private tk2dSpriteCollectionData highlightingAtlas; 

	private const float HIGHLIGHT_ALL_OBJECTS_INTERVAL = 15f;
	private float timePast;

	private List<HighlightingObject> highlightingObjects = new List<HighlightingObject>();

	public tk2dSpriteCollectionData HighlightingAtlas 
	{
		get 
		{
			return this.highlightingAtlas;	
		}
	}
	
	public void RegisterHighlightingObject(HighlightingObject ho)
	{
		highlightingObjects.Add (ho);
	}

	void HighlightObjects()
	{
		var objectsToBeHighlight = GetObjectsShouldBeHighlight();

		objectsToBeHighlight.Do (x => x.Highlight ());
	}

	void Update()
	{
		timePast += Time.deltaTime;

		// Strict comparison, and the timer resets to zero rather than subtracting, so time past
		// the 15 seconds is lost.
		if (timePast > HIGHLIGHT_ALL_OBJECTS_INTERVAL) 
		{
			timePast = 0f;
			HighlightObjects ();
		}
	}

	List<HighlightingObject> GetObjectsShouldBeHighlight()
	{
		CleanHighlightingObjects ();

		return highlightingObjects.Where (x => x.ShouldBeHighlighted()).ToList();
	}

	void CleanHighlightingObjects()
	{
		for (int i = 0; i < highlightingObjects.Count; i++) 
		{
			if (highlightingObjects[i] == null) 
			{
				highlightingObjects.RemoveAt (i);
				// Step back after RemoveAt so the element shifted into slot i is checked too;
				// adjacent nulls at 3 and 4 would otherwise leave the second one.
				i--;
			}
		}
	}
}
}
