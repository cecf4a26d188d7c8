using UnityEngine;
using UnityEngine.EventSystems;

namespace AlsaZo.UI
{
    /// <summary>
    /// Event audio.
    /// </summary>
    public class EventAudio : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
	    /// <summary>
	    /// The audio button down.
	    /// </summary>
	    public AudioClip audioButtonDown;
	    /// <summary>
	    /// The audio button up.
	    /// </summary>
	    public AudioClip audioButtonUp;
	    /// <summary>
	    /// The audio button click.
	    /// </summary>
	    public AudioClip audioButtonClick;
	    /// <summary>
	    /// The audio button enter.
	    /// </summary>
	    public AudioClip audioButtonEnter;
	    /// <summary>
	    /// The audio button exit.
	    /// </summary>
	    public AudioClip audioButtonExit;

	    /// <summary>
	    /// The audio source.
	    /// </summary>
	    public AudioSource audioSource;

	    /// <summary>
	    /// Start this instance.
	    /// </summary>
	    private void Start () {
        }
	

	    /// <summary>
	    /// Raises the pointer click event.
	    /// </summary>
	    /// <param name="eventData">Event data.</param>
	    public void OnPointerClick (PointerEventData eventData) {
		    // A disabled component stays silent even if the event system still calls this handler.
		    if (!enabled)
			    return;

		    // A missing clip means no sound for this event, not an error.
		    if (audioButtonClick != null)
			    PlayAudio(audioButtonClick);
	    }

	    /// <summary>
	    /// Raises the pointer down event.
	    /// </summary>
	    /// <param name="eventData">Event data.</param>
	    public void OnPointerDown (PointerEventData eventData) {
		    // Same enabled check as for clicks, so press sounds follow the component's state.
		    if (!enabled)
			    return;

		    if (audioButtonDown!=null)
			    PlayAudio (audioButtonDown);

	    }

	    /// <summary>
	    /// Raises the pointer up event.
	    /// </summary>
	    /// <param name="eventData">Event data.</param>
	    public void OnPointerUp (PointerEventData eventData) {
		    if (!enabled)
			    return;

		    if (audioButtonUp!=null)
			    PlayAudio (audioButtonUp);
	    }

	    /// <summary>
	    /// Plaies the audio.
	    /// </summary>
	    /// <param name="clip">Clip.</param>
	    void PlayAudio (AudioClip clip) {
		    // The Unity object check also treats a destroyed source as missing. Without a usable
		    // source, the clip is played at this object's position through a temporary source
		    // created by Unity.
		    if (audioSource && audioSource.enabled)
			    audioSource.PlayOneShot (clip);
		    else
			    AudioSource.PlayClipAtPoint (clip, transform.position);
	    }

	    /// <summary>
	    /// Raises the pointer enter event.
	    /// </summary>
	    /// <param name="eventData">Event data.</param>
	    public void OnPointerEnter (PointerEventData eventData) {
		    // Hover sounds also respect the enabled flag and an unassigned clip.
		    if (!enabled)
			    return;

		    if (audioButtonEnter!=null)
			    PlayAudio (audioButtonEnter);
	    }

	    /// <summary>
	    /// Raises the pointer exit event.
	    /// </summary>
	    /// <param name="eventData">Event data.</param>
	    public void OnPointerExit (PointerEventData eventData) {
		    if (!enabled)
			    return;

		    if (audioButtonExit!=null)
			    PlayAudio (audioButtonExit);
	    }



    }
}
