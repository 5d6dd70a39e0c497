using UnityEngine;

/// <summary>
/// Animates a UI panel between two states chosen by isEnabled: positional and scale types use
/// rectValue[0] when off and rectValue[1] when on.
/// </summary>
public class MenuElement : MonoBehaviour {
	
	public bool     isEnabled;

	public RectTransform menuRect;

	[SerializeField]
	public Vector2[] rectValue;

	[SerializeField]
	public float lerpSpeed;

	[SerializeField]
	public CanvasGroup _canvasGroup;

	[SerializeField]
	public bool _startDisabledOnEnable 			= false;

	// A tab whose last panel sorts above the base canvas while the tab is active.
	public bool _baseCanvasBoost;

	// Fade timer of notice elements: set to 1 when the element opens, eased back to 0 by its owner.
	public float _pWorldTimer;

	public enum LerpType {
		Positional,
		Scale,
		Fade
	}
	[SerializeField]
	public LerpType lerpType;

	// Enable Easing / Animation for MTEF
	public void EnableElement ( bool isTrue ) {

		if ( isTrue == false ) {

			this.isEnabled = false;

			if ( this._canvasGroup != null ) {
				this._canvasGroup.interactable = false;
			}

			// Both branches move the panel to the end of the sibling list, so it draws on top of
			// its siblings.
			menuRect.SetAsLastSibling ();

		} else if ( isTrue == true ) {

			if ( this.isEnabled == false ) {
				this._pWorldTimer = 1;
			}

			this.isEnabled = true;

			if ( this._canvasGroup != null ) {
				this._canvasGroup.interactable = true;
			}

			menuRect.SetAsLastSibling ();
		}
	}

	public void Toggle_Element () {
		this.EnableElement ( !this.isEnabled );
	}

	public void Start () {

		// A panel that starts fully visible is treated as enabled; this needs _canvasGroup to be
		// assigned.
		if ( this._canvasGroup.alpha == 1 ) {
			
			this.EnableElement ( true );
		}

		if ( this._startDisabledOnEnable == true ) {

			this.Init_StartElement ();
		}
	}

	public void OnEnable () {

		if ( this._canvasGroup.alpha == 1 ) {
			
			this.EnableElement ( true );
		}
	}

	// Handles startup disabling of UI canvas element.
	public void Init_StartElement () {

		// The alpha is set before the null check, so that check cannot stop a null exception here.
		this._canvasGroup.alpha = 0;
		this.isEnabled = false;
		if ( this._canvasGroup != null ) {
			this._canvasGroup.interactable = false;
		}
	}

	// Lerp Ease
	public void LateUpdate () {

		if (lerpType == LerpType.Positional) {
			menuRect.anchoredPosition = Vector2.Lerp (menuRect.anchoredPosition, rectValue [Mathf.RoundToInt (System.Convert.ToSingle (this.isEnabled))], lerpSpeed * Time.deltaTime);
		}

		if (lerpType == LerpType.Scale) {
			menuRect.localScale = Vector2.Lerp (menuRect.localScale, rectValue [Mathf.RoundToInt (System.Convert.ToSingle (this.isEnabled))], lerpSpeed * Time.deltaTime);
		}

		if (lerpType == LerpType.Fade) {
			// The Fade type starts a 0.1 s tween every frame instead of a lerp.
			this._canvasGroup.LeanAlpha ( System.Convert.ToSingle (this.isEnabled), 0.10f).setEase(LeanTweenType.easeInOutCubic).setIgnoreTimeScale( true );
		}
	}
}
