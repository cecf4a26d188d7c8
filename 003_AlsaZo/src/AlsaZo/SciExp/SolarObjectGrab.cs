/*
 * Shows the SolarInfo text of whatever this hand is grabbing, floating near the pointer ray's end.
 * Grab updates from the static RXInteractionSystem event set the text and a timestamp, and Update
 * shows the label while updates keep arriving and hides it 0.2 s after they stop.
 */
using UnityEngine;
using Ximmerse.RxVRInteraction;

using TMPro;

namespace AlsaZo.SciExp
{
    [RequireComponent(typeof(PlayerHand))]
    public class SolarObjectGrab : MonoBehaviour
    {
        public TextMeshPro text;
        private PlayerHand hand;
        private float prevUpdateTime;

        public PointerRayRenderer rayRenderer;
        private void Awake()
        {
            // The event is static, so the handler stays subscribed until OnDestroy removes it.
            RXInteractionSystem.OnGrabUpdateEvent += RXInteractionSystem_OnGrabUpdateEvent;
            this.hand = this.GetComponent<PlayerHand>();
        }

        private void OnDestroy()
        {
            RXInteractionSystem.OnGrabUpdateEvent -= RXInteractionSystem_OnGrabUpdateEvent;
        }

        private void RXInteractionSystem_OnGrabUpdateEvent(PlayerHand grabbingHand, I_Grabable grabable)
        {
            // Ignores grabs by other hands and grabables that are not Components, since the name
            // is read from a GameObject.
            if (grabable != null && grabable is Component && hand == grabbingHand)
            {
                GameObject go = ((Component)grabable).gameObject;
                UpdateName(go);
            }
        }

        private void UpdateName(GameObject go)
        {
            text.text = go.GetComponent<SolarInfo>().Info;
            prevUpdateTime = Time.time;
        }

        private void Update()
        {
            // More than 0.2 s since the last grab update hides and clears the label.
            if (text.gameObject.activeSelf && Time.time - this.prevUpdateTime > 0.2f)
            {
                text.gameObject.SetActive(false);
                text.text = string.Empty;
            }
            else if (!text.gameObject.activeSelf && Time.time - this.prevUpdateTime <= 0.2f)
            {
                // The label is placed only when it is shown, 0.275 above the ray's end point and
                // 0.05 back toward the ray origin, and it is not moved again while it stays
                // visible.
                text.transform.position = this.rayRenderer.EndPoint + (Vector3.up * 0.075f + Vector3.up * 0.2f) + (this.rayRenderer.RaycastDirection * -1) * 0.05f;
                text.gameObject.SetActive(true);
            }
        }
    }
}
