/*
 * Moves and zooms a tk2d camera from player input every frame. OnEnable subscribes DoUpdate to the
 * UniRx per-frame stream. DoUpdate sends input either to touch handling, where one finger pans and
 * two fingers pinch-zoom, or to mouse handling, where a left-button drag pans and the scroll wheel
 * zooms. PanCamera and ZoomCamera share lastPanPosition, clamp the result through GetMaxOffset and
 * restore the z captured in Awake. Showing a tutorial resets zoom and position through the
 * TutorialsManager event.
 */
using UniRx;
using UnityEngine;
using TimeManagerEngine;

namespace GnomesGarden.Utils
{
    public sealed class CameraHandler : MonoBehaviour 
    {
        #region FIELDS: PRIVATE (SERIALIZED)

        [SerializeField]
        private Camera mainCamera;

        [SerializeField]
        private tk2dCamera tk2DCamera;

        /// <summary>
        /// World units of camera movement for a drag across the full viewport width or height; see
        /// PanCamera for a worked example.
        /// </summary>
        [SerializeField]
        private float panSpeed = 650f;

        /// <summary>
        /// Divisor for how far a zoom-in step pulls the camera toward the zoom point; larger values
        /// pull less.
        /// </summary>
        [SerializeField]
        private float panSpeedOnZoom = 30f;

        /// <summary>
        /// Fixed ZoomFactor change for each pinch step, however much the finger distance changed.
        /// </summary>
        [SerializeField]
        private float zoomSpeedTouch = 0.01f;

        /// <summary>
        /// ZoomFactor change for each frame in which the scroll wheel moves.
        /// </summary>
        [SerializeField]
        private float zoomSpeedMouse = 0.05f;

        /// <summary>
        /// Lower and upper ZoomFactor limits, read as index 0 and index 1.
        /// </summary>
        [SerializeField]
        private float[] zoomBounds = new float[2] { 1f, 2f };

        #endregion FIELDS: PRIVATE (SERIALIZED)

        #region FIELDS: PRIVATE (CACHED)

        /// <summary>
        /// Screen position of the last pan sample; during a pinch it also holds the finger midpoint
        /// that zoom steps move toward.
        /// </summary>
        private Vector3 lastPanPosition;
        private float startZOffset;

        /// <summary>
        /// Finger positions from the previous pinch frame, compared with the current ones to tell
        /// pinching in from pinching out.
        /// </summary>
        private Vector2[] lastZoomPositions;
        /// <summary>
        /// Only moves of this finger pan the camera.
        /// </summary>
        private int panFingerId;
        /// <summary>
        /// The first two-finger frame only records positions. Any frame with other than two touches
        /// resets this, so the next pinch starts fresh.
        /// </summary>
        private bool wasZoomingLastFrame;

        #endregion FIELDS: PRIVATE (CACHED)

        #region FIELDS: PRIVATE (CONST)

        private const string MOUSE_AXES_NAME = "Mouse ScrollWheel";

        #endregion FIELDS: PRIVATE (CONST)

        #region FIELDS: PRIVATE (CACHED, REACTIVE)

        private System.IDisposable updater;

        #endregion FIELDS: PRIVATE (CACHED, REACTIVE)
        
        #region METHODS: PRIVATE (MonoBehaviour)


        /// <inheritdoc />
        private void Awake()
        {
            // Z is captured once and written back after every move, so panning and zooming never
            // change depth.
            startZOffset = transform.position.z;
        }

        /// <inheritdoc />
        private void OnEnable()
        {
            // Disposes any earlier subscription so that re-enabling does not leave two per-frame
            // handlers running.
            if (updater != null)
                updater.Dispose();
                
            updater = Observable.EveryGameObjectUpdate().Subscribe(_ => 
                {
                    DoUpdate();
                });
        
            TutorialsManager.I.TutorialShowen += OnTutorialWindowShow;    
        }

        /// <inheritdoc />
        private void OnDisable()
        {
            if (updater != null)
                updater.Dispose();

            if (TutorialsManager.Inited)
                TutorialsManager.I.TutorialShowen -= OnTutorialWindowShow;
        }

        /// <inheritDoc />
        private void OnDestroy()
        {
            if(updater != null)
            {
                updater.Dispose();
            }
        }

        #endregion METHODS: PRIVATE (MonoBehaviour)

        #region METHODS: PRIVATE

        private void DoUpdate()
        {
            // On WebGL, mouse handling is used even when touch is reported as supported.
            if (Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
                HandleTouch();
            else
                HandleMouse();
        }

        private void HandleTouch()
        {
            switch (Input.touchCount)
            {
                case 1: // Pan
                    {
                        wasZoomingLastFrame = false;
                        var touch = Input.GetTouch(0);
                        if (touch.phase == TouchPhase.Began)
                        {
                            lastPanPosition = touch.position;
                            panFingerId = touch.fingerId;
                        }
                        else if (touch.fingerId == panFingerId && touch.phase == TouchPhase.Moved)
                        {
                            PanCamera(touch.position);
                        }
                        break;
                    }
                case 2: // Zoom
                    {
                        var currentTouches = new[] { Input.GetTouch(0).position, Input.GetTouch(1).position };
                        if (!wasZoomingLastFrame)
                        {
                            lastZoomPositions = currentTouches;
                            // The midpoint of the two fingers at the start of the pinch is the
                            // zoom focus for the whole pinch.
                            lastPanPosition = (lastZoomPositions[0] + lastZoomPositions[1]) * 0.5f;
                            wasZoomingLastFrame = true;
                        }
                        else
                        {
                            // Zoom
                            var oldDist = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);
                            var newDist = Vector2.Distance(currentTouches[0], currentTouches[1]);
                            lastZoomPositions = currentTouches;

                            // Distance changes of 2 pixels or less are ignored. Pinching in
                            // shrinks the distance and passes +1, which zooms out.
                            if (System.Math.Abs(newDist - oldDist) > 2f)
                                ZoomCamera(mainCamera.ScreenToWorldPoint(lastPanPosition), newDist < oldDist ? 1f : -1f, zoomSpeedTouch);
                        }
                        break;
                    }
                default:
                    wasZoomingLastFrame = false;
                    break;
            }
        }

        private void HandleMouse()
        {
            // On mouse down, capture it's position.
            // Otherwise, if the mouse is still down, pan the camera.
            if (Input.GetMouseButtonDown(0))
            {
                lastPanPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0))
            {
                PanCamera(Input.mousePosition);
            }

            // Check for scrolling to zoom the camera
            var scroll = -Input.GetAxis(MOUSE_AXES_NAME);
            if (scroll != 0f)
            {
                ZoomCamera(mainCamera.ScreenToWorldPoint(Input.mousePosition), (scroll > 0f ? 1f : -1f), zoomSpeedMouse);
            }
        }

        private void PanCamera(Vector3 targetPosition)
        {
            // The screen delta is converted to viewport fractions and scaled by panSpeed.
            // Subtracting the new position from the old one moves the camera against the drag, so
            // the scene follows the pointer. Example: on a full-screen camera 1000 px wide, a 100
            // px drag to the right gives about -0.1 × 650 = -65 units in x.
            var delta = mainCamera.ScreenToViewportPoint(lastPanPosition - targetPosition);
            var move = new Vector3(delta.x * panSpeed, delta.y * panSpeed, 0);

            transform.Translate(move, Space.World);
            var newPos = transform.position;
            var maxOffset = GetMaxOffset();
            newPos.x = Mathf.Clamp(transform.position.x, -maxOffset.x, maxOffset.x);
            newPos.y = Mathf.Clamp(transform.position.y, -maxOffset.y, maxOffset.y);
            newPos.z = startZOffset;

            transform.position = newPos;
            
            // Stores this sample so the next frame pans only by the new movement.
            lastPanPosition = targetPosition;
        }

        private void ZoomCamera(Vector3 zoomTowards, float amount, float speed)
        {
            var prevZoom = tk2DCamera.ZoomFactor;
            // A positive amount lowers ZoomFactor (zoom out) and a negative one raises it (zoom
            // in), clamped to zoomBounds.
            tk2DCamera.ZoomFactor = Mathf.Clamp(tk2DCamera.ZoomFactor - amount * speed, zoomBounds[0], zoomBounds[1]);

            // Used only when zooming in, when it is negative; the camera then moves that fraction
            // of the way toward zoomTowards. Example: ZoomFactor 1.5, amount -1 and panSpeedOnZoom
            // 30 give -1/45, about 2.2% of the way. Zooming out only reclamps, which draws the
            // view back in as the allowed offset shrinks.
            var zoomAmount = 1f / (tk2DCamera.ZoomFactor * amount * panSpeedOnZoom);
            var newPos = transform.position;
            if(amount < 0)
            {
                newPos = transform.position + (transform.position - zoomTowards) * zoomAmount;
            }

            var maxOffset = GetMaxOffset();
            newPos.x = Mathf.Clamp(newPos.x, -maxOffset.x, maxOffset.x);
            newPos.y = Mathf.Clamp(newPos.y, -maxOffset.y, maxOffset.y);
            newPos.z = startZOffset;

            transform.position = newPos;
        }

        private void OnTutorialWindowShow()
        {
            // Returns to zoom 1 at the origin, where GetMaxOffset allows no panning.
            tk2DCamera.ZoomFactor = 1f;
            var pos = Vector3.zero;
            pos.z = startZOffset;
            tk2DCamera.transform.position = pos;
        }

        private Vector2 GetMaxOffset()
        {
            Vector2 res = Vector2.zero;
            // At zoom 1 or below, no offset is allowed, so the camera is pinned to the origin on x
            // and y.
            if (tk2DCamera.ZoomFactor <= 1f)
                return res;

            // Half the native size minus half the visible size. Example: native width 1024 at
            // ZoomFactor 2 gives 512 - 256 = 256 units on either side of the origin.
            res.x = tk2DCamera.NativeResolution.x / 2f - (tk2DCamera.NativeResolution.x / (2 * tk2DCamera.ZoomFactor));
            res.y = tk2DCamera.NativeResolution.y / 2f - (tk2DCamera.NativeResolution.y / (2 * tk2DCamera.ZoomFactor));

            return res;
        }

        #endregion METHODS: PRIVATE

    }
}
