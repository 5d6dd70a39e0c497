/*
 * Shows an error message in a fading canvas group. Init_ErrorPrompt plays a sound and sets the
 * text. Update sees the text is non-empty, fades the group in and starts a coroutine that calls
 * DisableErrorText after _errorPromptStayTime. Once the text is empty again, Update stops that
 * coroutine, clears isFadingPrompt and fades the group out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class ErrorPromptTextManager : MonoBehaviour {

	public static ErrorPromptTextManager current;

	[Header("Error Prompt UI Params")]
	[SerializeField]
	public CanvasGroup errorPromptGroup;

	[SerializeField]
	public Text errorPromptText;

	[SerializeField]
	public float errorPromptFadeTime;

	[SerializeField]
	public float _errorPromptStayTime;

	[SerializeField]
	public AudioSource _errorSoundASrc;

	public bool isFadingPrompt;

	// Initialize
	public void Start () {

		current = this;

		this.DisableErrorText ();
	}

	public void Init_ErrorPrompt ( string text ) {

		this._errorSoundASrc.Play ();
		this.errorPromptText.text = text;
	}

	// Update
	public void Update () {

		if (this.errorPromptText.text != "") {

			// isFadingPrompt keeps the coroutine and the fade-in from restarting every frame. A
			// new message set while one is showing does not restart the stay timer.
			if (isFadingPrompt == false) {

				StartCoroutine( "TextDisplayTime" );
				isFadingPrompt = true;

				if ( this.errorPromptGroup != null ) {
					this.errorPromptGroup.LeanAlpha (1.0f, this.errorPromptFadeTime).setEase (LeanTweenType.easeInOutCubic);
				}
			}

		} else {

			StopCoroutine ("TextDisplayTime");
			this.isFadingPrompt = false;

			if ( this.errorPromptGroup != null ) {
				this.errorPromptGroup.LeanAlpha (0.0f, this.errorPromptFadeTime).setEase (LeanTweenType.easeInOutCubic);
			}
		}
		
	}
	// Text display time buffer coroutine w/ fade
	public IEnumerator TextDisplayTime () {
		yield return new WaitForSeconds( this._errorPromptStayTime );
		this.DisableErrorText();
	}
}
