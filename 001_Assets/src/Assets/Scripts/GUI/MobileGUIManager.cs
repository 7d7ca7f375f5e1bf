/*
 * Serializable helper whose Init, when called, sets the upper-center camera anchor's pixel offset
 * to (0, 175).
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
    [Serializable]
    public class MobileGUIManager
    {
        private const float OffsetY = 175;
        [SerializeField]
        private tk2dCameraAnchor _anchorUpperCenter;

        public void Init()
        {
            _anchorUpperCenter.AnchorOffsetPixels = new Vector2(0, OffsetY);
        }
    }
}
