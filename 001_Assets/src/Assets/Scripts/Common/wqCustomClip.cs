/*
 * Holds up to ten inspector-edited curves that describe a window transition as offsets over time:
 * three for position, three for scale, three for Euler angles and one for alpha. Awake scans every
 * curve once and stores the latest final-key time, which later marks the end of the clip. A caller
 * samples the clip each frame with GetPosition, GetScale, GetEulerAngles and GetAlphaValue at a
 * growing time, and stops when IsAnimFinished turns true. A curve that is null or has no keys
 * contributes nothing: its vector component stays 0, and alpha falls back to fully opaque.
 */
using UnityEngine;
namespace TimeManagerEngine
{
    public class wqCustomClip : MonoBehaviour {
        #region fields
        [SerializeField]
        private AnimationCurve positionX;
        [SerializeField]
        private AnimationCurve positionY;
        [SerializeField]
        private AnimationCurve positionZ;
        [SerializeField]
        private AnimationCurve scaleX;
        [SerializeField]
        private AnimationCurve scaleY;
        [SerializeField]
        private AnimationCurve scaleZ;
        [SerializeField]
        private AnimationCurve eulerAngleX;
        [SerializeField]
        private AnimationCurve eulerAngleY;
        [SerializeField]
        private AnimationCurve eulerAngleZ;
        [SerializeField]
        private AnimationCurve alphaValue;
        /// <summary>
        /// Largest end time of any curve, filled in by Awake. It stays 0 until then, so a clip
        /// queried before Awake counts as finished at once.
        /// </summary>
        private float maxAnimTime;
        #endregion
        
        #region properties
        public float MaxAnimTime
        {
            get { return maxAnimTime; }
        }
        
        public AnimationCurve PositionX
        {
            get { return positionX; }
            set { positionX = value; }
        }
        
        public AnimationCurve PositionY
        {
            get { return positionY; }
            set { positionY = value; }
        }
        
        public AnimationCurve PositionZ
        {
            get { return positionZ; }
            set { positionZ = value; }
        }
        
        public AnimationCurve ScaleX
        {
            get { return scaleX; }
            set { scaleX = value; }
        }
        
        public AnimationCurve ScaleY
        {
            get { return scaleY; }
            set { scaleY = value; }
        }
        
        public AnimationCurve ScaleZ
        {
            get { return scaleZ; }
            set { scaleZ = value; }
        }
        
        public AnimationCurve EulerAngleX
        {
            get { return eulerAngleX; }
            set { eulerAngleX = value; }
        }
        
        public AnimationCurve EulerAngleY
        {
            get { return eulerAngleY; }
            set { eulerAngleY = value; }
        }
        
        public AnimationCurve EulerAngleZ
        {
            get { return eulerAngleZ; }
            set { eulerAngleZ = value; }
        }
        
        public AnimationCurve AlphaValue
        {
            get { return alphaValue; }
            set { alphaValue = value; }
        }
        #endregion
        
        #region methods
        /// <summary>
        /// Uses each curve's last key because Unity keeps AnimationCurve keys sorted by time, so
        /// the last key marks the curve's end. Example: positionX ends at 0.5 and alphaValue at
        /// 0.8, with the others empty, so maxAnimTime becomes 0.8. Curves assigned later through
        /// the setters do not update this value.
        /// </summary>
        private void Awake()
        {
            if ((positionX != null) && (positionX.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, positionX.keys[positionX.keys.Length - 1].time);
            }
            if ((positionY != null) && (positionY.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, positionY.keys[positionY.keys.Length - 1].time);
            }
            if ((positionZ != null) && (positionZ.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, positionZ.keys[positionZ.keys.Length - 1].time);
            }
            if ((scaleX != null) && (scaleX.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, scaleX.keys[scaleX.keys.Length - 1].time);
            }
            if ((scaleY != null) && (scaleY.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, scaleY.keys[scaleY.keys.Length - 1].time);
            }
            if ((scaleZ != null) && (scaleZ.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, scaleZ.keys[scaleZ.keys.Length - 1].time);
            }
            if ((eulerAngleX != null) && (eulerAngleX.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, eulerAngleX.keys[eulerAngleX.keys.Length - 1].time);
            }
            if ((eulerAngleY != null) && (eulerAngleY.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, eulerAngleY.keys[eulerAngleY.keys.Length - 1].time);
            }
            if ((eulerAngleZ != null) && (eulerAngleZ.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, eulerAngleZ.keys[eulerAngleZ.keys.Length - 1].time);
            }
            if ((alphaValue != null) && (alphaValue.keys.Length > 0))
            {
                maxAnimTime = Mathf.Max(maxAnimTime, alphaValue.keys[alphaValue.keys.Length - 1].time);
            }
        }
        
        /// <summary>
        /// Returns an offset rather than an absolute position. Axes without a usable curve stay 0,
        /// so adding the result to a base position leaves those axes unchanged.
        /// </summary>
        public Vector3 GetPosition(float animTime)
        {
            Vector3 position = Vector3.zero;
            if ((positionX != null) && (positionX.keys.Length > 0))
            {
                position.x = positionX.Evaluate(animTime);
            }
            if ((positionY != null) && (positionY.keys.Length > 0))
            {
                position.y = positionY.Evaluate(animTime);
            }
            if ((positionZ != null) && (positionZ.keys.Length > 0))
            {
                position.z = positionZ.Evaluate(animTime);
            }
            return position;
        }
        
        /// <summary>
        /// As with GetPosition, a missing axis comes back as 0. Once the result is added to a base
        /// scale, that means no change, not a scale of zero.
        /// </summary>
        public Vector3 GetScale(float animTime)
        {
            Vector3 scale = Vector3.zero;
            if ((scaleX != null) && (scaleX.keys.Length > 0))
            {
                scale.x = scaleX.Evaluate(animTime);
            }
            if ((scaleY != null) && (scaleY.keys.Length > 0))
            {
                scale.y = scaleY.Evaluate(animTime);
            }
            if ((scaleZ != null) && (scaleZ.keys.Length > 0))
            {
                scale.z = scaleZ.Evaluate(animTime);
            }
            return scale;
        }
        
        public Vector3 GetEulerAngles(float animTime)
        {
            Vector3 eulerAngles = Vector3.zero;
            if ((eulerAngleX != null) && (eulerAngleX.keys.Length > 0))
            {
                eulerAngles.x = eulerAngleX.Evaluate(animTime);
            }
            if ((eulerAngleY != null) && (eulerAngleY.keys.Length > 0))
            {
                eulerAngles.y = eulerAngleY.Evaluate(animTime);
            }
            if ((eulerAngleZ != null) && (eulerAngleZ.keys.Length > 0))
            {
                eulerAngles.z = eulerAngleZ.Evaluate(animTime);
            }
            return eulerAngles;
        }
        
        /// <summary>
        /// Clamps the sampled alpha into 0..1, so curve overshoot cannot produce an invalid
        /// opacity. Example: a curve value of 1.2 yields 1.0. With no alpha curve it returns 1,
        /// meaning fully opaque.
        /// </summary>
        public float GetAlphaValue(float animTime)
        {
            if ((alphaValue != null) && (alphaValue.keys.Length > 0))
            {
                return Mathf.Clamp(alphaValue.Evaluate(animTime), 0.0f, 1.0f);
            }
            return 1.0f;
        }
        
        /// <summary>
        /// Uses &gt;= so the frame that reaches or passes the end time is the last one. With no
        /// usable curves maxAnimTime is 0, so this is true for any non-negative time.
        /// </summary>
        public bool IsAnimFinished(float animTime)
        {
            return (animTime >= maxAnimTime); 
        }
        #endregion
    }
}
