/*
 * Plays a hover clip on pointer enter and a click clip on pointer click, each only while the
 * sibling Button is interactable, through the one AudioSource that RequireComponent puts on the
 * object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
public class ButtonSound : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler {

	public Button _button;

	public AudioClip _hoverSoundClip;
	public AudioClip _clickSoundClip;

	public AudioSource _aSrc;
	// Initialize
	public void Awake () {

		this._button = this.gameObject.GetComponent<Button> ();
	}

	public void Start () {

		this._aSrc = this.gameObject.GetComponent<AudioSource> ();
	}

	public void OnPointerEnter (PointerEventData eventData) {

		if( this._button.interactable == true ) {

			this._aSrc.clip = this._hoverSoundClip;
			this._aSrc.Play ();
		}
		
	}

	public void OnPointerClick (PointerEventData eventData) {

		if( this._button.interactable == true ) {
			
			// Swapping the clip on the one shared source cuts off whatever it was playing, so a
			// click interrupts a hover sound still in progress.
			this._aSrc.clip = this._clickSoundClip;
			this._aSrc.Play ();
		}
	}
}
