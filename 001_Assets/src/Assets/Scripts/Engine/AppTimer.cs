/*
 * Keeps an app-wide game clock and two separate time scales, one for game logic and one for GUI,
 * each applied to Unity's frame delta. Other code reads gameDTime to advance its own timers, so
 * setting gameTimeScale to 0 stalls those timers. The change event fires only when the new scale
 * differs approximately from the old one, so setting the same value again stays silent.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
    public class AppTimer : wqGlobalSingletonBehaviour<AppTimer>
    {
        private float _guiTimeScale;
        private float _gameTimeScale;
        
        public event Action<float> event_GameTimeScaleChanged;
        
        public float gameTime;

        public float gameDTime
        {
            // Example: deltaTime 0.02 with scale 0.5 gives 0.01 seconds of game time this frame.
            get { return Time.deltaTime * _gameTimeScale; }
        }

        public float guiDTime
        {
            get { return Time.deltaTime * _guiTimeScale; }
        }

        public float guiTimeScale
        {
            get { return _guiTimeScale; }
            set { _guiTimeScale = value;}
        }

        public float gameTimeScale
        {
            get { return _gameTimeScale; }
            set
            {
                if (!Mathf.Approximately(_gameTimeScale, value))
                {
                    _gameTimeScale = value;
                    if (event_GameTimeScaleChanged != null)
                        event_GameTimeScaleChanged(value);
                }
            }
        }
        
        public override void DoAwake()
        {
            base.DoAwake();
            _gameTimeScale = 1f;
            _guiTimeScale = 1f;
            
            // The clock starts from Unity's time at Awake and then advances only by scaled deltas,
            // so it falls behind real time whenever the scale is below 1.
            gameTime = Time.time;
        }

        public void RollBackTime(float time)
        {
            gameTime -= time;
        }
        
        private void Update()
        {
            gameTime += gameDTime;
        }
    }
}
