/*
 * Pulses a fog sprite's alpha and scale by sampling two shared custom clips taken from
 * ObjectsManager. Each property has its own time cursor that runs forward to the clip's end and
 * then back to zero, over and over.
 */
using UnityEngine;

namespace TimeManagerEngine
{
public class FogAnimation : MonoBehaviour
{
    public tk2dBaseSprite sprite;

    [SerializeField, Tooltip("x -- curTime\ny -- sign\nz -- time scale")]
    private Vector3 alphaTimeInfo;
    [SerializeField, Tooltip("x -- curTime\ny -- sign\nz -- time scale")]
    private Vector3 scaleTimeInfo;

    private wqCustomClip clip_alpha;
    private wqCustomClip clip_scale;

    private void OnEnable() {
        clip_alpha = wqLocalSingletonBehaviour<ObjectsManager>.I.clip_fog_alpha;
        clip_scale = wqLocalSingletonBehaviour<ObjectsManager>.I.clip_fog_scale;

        ResetTimeInfo(ref alphaTimeInfo);
        ResetTimeInfo(ref scaleTimeInfo);

        if (sprite == null) {
            sprite = GetComponent<tk2dBaseSprite>();

            if (sprite == null)
            {
                // Without a sprite the component disables itself, so Update never touches a null
                // sprite.
                enabled = false;
                return;
            }
        }
    }

    void OnDisable() {
    }

    void Update() {
        if (clip_alpha != null) {
            sprite.alpha = clip_alpha.GetAlphaValue(alphaTimeInfo.x);
            IncCurTime(ref alphaTimeInfo, clip_alpha);
        }
        if (clip_scale != null) {
            sprite.scale = clip_scale.GetScale(scaleTimeInfo.x);
            IncCurTime(ref scaleTimeInfo, clip_scale);
        }
    }

    void IncCurTime(ref Vector3 timeInfo, wqCustomClip clip) {
        // Turning back to forward: a cursor that ran below zero is clamped to 0 and its direction
        // set to +1. At the clip's end it is clamped to MaxAnimTime and its direction set to -1.
        if (timeInfo.x < 0) {
            timeInfo.x = 0;
            timeInfo.y = 1;
        }

        if (clip.IsAnimFinished(timeInfo.x)) {
            timeInfo.x = clip.MaxAnimTime;
            timeInfo.y = -1;
        }

        // Example: with scale 2 and a 0.1 s frame, moving forward advances the time by 0.2 per
        // frame and moving back reduces it by 0.2.
        timeInfo.x += Time.deltaTime * timeInfo.z * timeInfo.y;
    }

    void ResetTimeInfo(ref Vector3 timeInfo) {
        timeInfo.x = 0f;
        timeInfo.y = 1f;
        // A zero scale from the inspector would freeze the cursor, so it is replaced by 1.
        if (Mathf.Approximately(timeInfo.z, 0)) {
            timeInfo.z = 1;
        }
    }
}
}
