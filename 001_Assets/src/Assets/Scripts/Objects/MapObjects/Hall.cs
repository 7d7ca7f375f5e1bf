/*
 * Runs a market building that trades one resource for another. Init decodes both sides of the
 * trade from additionalInfo and fills in the panel labels and icons. It also starts each light
 * blinking at random intervals. ShowInfoPanel colours each amount by comparing it with what the
 * player has before showing the panel.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class WorldSprite
    {
        public tk2dSpriteCollectionData collection;
        public int worldId;
    }

    public class Hall : BaseBuilding
    {
        /// <summary>
        /// A light's state lasts between 5 and 15 seconds before it toggles again.
        /// </summary>
        private const float MinTimeToToggleLight = 5f;
        private const float MaxTimeToToggleLight = 15f;
        public tk2dTextMesh lbl_title;
        public GameIconView icon_from;
        public tk2dTextMesh lbl_from;
        public GameIconView icon_to;
        public tk2dTextMesh lbl_to;
        public List<GameObject> lights;
        public ResourcesAmount res_from;
        public ResourcesAmount res_to;
        public ResourceType type_from;
        public ResourceType type_to;
        public GameObject tradePanel;
        public Color enoughColor;
        public Color notEnoughColor;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            // Each light starts on or off with equal chance, so the lights do not blink together.
            this.lights.ForEach(a => this.ToggleLight(a, UnityEngine.Random.value < 0.5f));
            // Each value packs type × 1000 + amount, e.g. 3025 decodes as resource type 3, amount
            // 25; amounts therefore stay below 1000.
            this.type_from = (ResourceType)(base.additionalInfo_1 / 0x3e8);
            int amountFrom = base.additionalInfo_1 % 0x3e8;
            this.type_to = (ResourceType)(base.additionalInfo_2 / 0x3e8);
            int amountTo = base.additionalInfo_2 % 0x3e8;
            this.lbl_title.text = LocalizationManager.GetLocalizedString("game_hnt_market");
            this.lbl_title.Commit();
            this.icon_from.SetIcon(this.type_from);
            this.lbl_from.text = amountFrom.ToString();
            this.lbl_from.Commit();
            this.res_from = new ResourcesAmount();
            this.res_from[this.type_from] = amountFrom;
            this.icon_to.SetIcon(this.type_to);
            this.lbl_to.text = amountTo.ToString();
            this.lbl_to.Commit();
            this.res_to = new ResourcesAmount();
            this.res_to[this.type_to] = amountTo;
        }

        private void ToggleLight(GameObject light, bool isEnabled)
        {
            if (!(light == null))
            {
                light.SetActive(isEnabled);
                // Each call schedules the next one with the opposite state, so a light keeps
                // toggling until it becomes null.
                Schedule.Action(() => this.ToggleLight(light, !isEnabled), UnityEngine.Random.Range(MinTimeToToggleLight, MaxTimeToToggleLight), true);
            }
        }

        public void ShowInfoPanel()
        {
            // Each label uses enoughColor when the player's stock meets the amount on that side,
            // otherwise notEnoughColor.
            this.lbl_from.color = Player.I.ResourcesHave[this.type_from] >= this.res_from[this.type_from] ? this.enoughColor : this.notEnoughColor;
            this.lbl_to.color = Player.I.ResourcesHave[this.type_to] >= this.res_to[this.type_to] ? this.enoughColor : this.notEnoughColor;
            this.tradePanel.SetActive(true);
        }

        public void HideInfoPanel()
        {
            this.tradePanel.SetActive(false);
        }
    }
}
