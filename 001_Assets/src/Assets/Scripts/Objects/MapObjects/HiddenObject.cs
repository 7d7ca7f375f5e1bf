/*
 * A hidden object the player can pick. Init chooses its sprite from hiddenSprites by
 * additionalInfo_1, and OnEnable subscribes to the tk2d click. A click unsubscribes, reports the
 * pickup to GameLogicManager, plays a sound and the animator, turns the timer back by 30 seconds,
 * shows the first child and destroys the object 1.5 seconds later.
 */
using UnityEngine;
using TimeManagerEngine;
using System.Collections.Generic;
using Objects.MapObjects;

public class HiddenObject : BaseObject, IClickableObject
{
    [SerializeField]
    private Animator anim;
    [SerializeField]
    float _timeTravellingScale = 10.0f; //Hide-n-seek timemachine speed up

    [SerializeField]
    List<HiddenSprite> hiddenSprites = new List<HiddenSprite>();

    public override void Init(TimeManagerEngine.ObjectType objType)
    {
        base.Init(objType);

        // An entry whose index equals additionalInfo_1 must exist; otherwise Find returns null and
        // reading spriteName throws.
        spriteObject.SetSprite(hiddenSprites.Find(p => p.index == additionalInfo_1).spriteName);
    }

    void OnEnable()
    {
        if (uiItem == null)
        {
            uiItem = GetComponent<tk2dUIItem>();
        }

        uiItem.OnClick += HandleOnClick;
    }

    public void SimulateClick()
    {
        HandleOnClick();
    }

    public void HandleOnClick()
    {
        // Unsubscribing first means further clicks during the 1.5-second destroy delay do not
        // count a second pickup.
        uiItem.OnClick -= HandleOnClick;
        wqLocalSingletonBehaviour<GameLogicManager>.I.Pick_HiddenObject();
        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_resources_picked);
        anim.enabled = true;
        TimerPanel.Instance.RevertTime(30f);
        transform.GetChild(0).gameObject.SetActive(true);
        Destroy(gameObject, 1.5f);
    }
}
