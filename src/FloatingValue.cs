/*
 * Pooled number popup that follows a target object. OnEnable restores its timers from the set
 * values, and Update keeps it just above _setFollowObject, drifting it upward with a decaying
 * speed while _displayTimer runs, then restores normal scale. Once _returnToPoolTime expires it
 * passes itself back to GameManager. The Set_*ValueDisplay methods choose a gradient preset, sine
 * radius and _dirNum for each kind of value.
 */
using UnityEngine;
using TMPro;

public partial class FloatingValue : MonoBehaviour {

	public int _value;

	public float _returnToPoolTime;

	public float _displayTimer;

	public float _floatTextGravity = 8.0f;

	[SerializeField]
	public float _returnToPoolTimeSet = 2.0f;

	[SerializeField]
	public float _displayTimerSet = 1.0f;

	public float _speedTimeSet;

	[Header("Transforms")]
	[SerializeField]
	public Transform _setNumberContainer;
	public Transform _setFollowObject;

	public LerpScale _lerpScaler;

	[Header("Speed Values")]
	public float _floatTextSpeed;
	public float _speedTime = 0.333f;

	[Header("Float Value Display")]
	public TextMeshPro _textMesh;

	public GameObject _floatValueBackdropObject;

	public TMP_ColorGradient[] _floatGradients;

	[Header("Sine Rotation")]
	[SerializeField]
	public float _sineRotationRadius;

	[SerializeField]
	public float _sineOriginRadius;

	[SerializeField]
	public float _sineRotationSpeed;

	public float _currentSineRotationSpeed;

	[Header("Audio")]
	[SerializeField]
	public AudioSource _aSrc_expPickup;

	public int _dirNum;
	[SerializeField]
	public float _upwardsSpeed;

	public bool _playExpGainSound;

	// Initialize
	public void Awake () {

		// Captures the inspector speed time once, so Reset_FloatValueParams can restore it on
		// every reuse from the pool.
		this._speedTimeSet = this._speedTime;
	}

	public void OnEnable () {
		
		this.Reset_FloatValueParams ();
	}

	// Reset all parameters on enable (from pooling)
	public void Reset_FloatValueParams () {

		this._returnToPoolTime 		= this._returnToPoolTimeSet;
		this._displayTimer 			= this._displayTimerSet;
		this._speedTime 			= this._speedTimeSet;
		this._lerpScaler.enabled = true;

		this._playExpGainSound = false;
	}

	// Update
	public void Update () {

		this.transform.position = new Vector3 (this._setFollowObject.position.x, 
			(this._setFollowObject.position.y + 0.3f), this._setFollowObject.position.z);

		if (_displayTimer > 0) {

			this.RotateTextAround ();

			// Each frame moves the speed a fraction deltaTime*8 of the way to zero. At 60 fps that
			// is about 13%, so a speed of 3 falls to about 2.6 after one frame.
			this._floatTextSpeed = Mathf.Lerp ( this._floatTextSpeed, 0, ( Time.deltaTime * this._floatTextGravity ) );
			transform.Translate (Vector3.up * _floatTextSpeed * Time.deltaTime, Space.World);

			this._displayTimer -= Time.deltaTime;

		} else {

			// Revert size
			_lerpScaler.enabled = false;
			// When display time runs out, the scale tween is switched off and the container snaps
			// back to unit size. This undoes the larger scale set by the Exp and Emphasized
			// displays.
			this._setNumberContainer.localScale = new Vector3 ( 1.0f, 1.0f, 1.0f );
		}

		if (_returnToPoolTime > 0) {

			this._returnToPoolTime -= Time.deltaTime;

		} else {

			GameManager._current.ReturnFloatingValueObject ( gameObject );
		}
	}

	/// -------------------- Value Color Gradients --------------------

	# region

	public void Set_ExpValueDisplay () {

		this._setNumberContainer.localScale = new Vector3 ( 1.33f, 1.33f, 1.33f );

		// The gradient indices 9, 8, 6 and 4 used here and below require _floatGradients to hold
		// at least ten entries.
		this._textMesh.colorGradientPreset = this._floatGradients[ 9 ];
		// Turning the backdrop off and on again re-fires its OnDisable and OnEnable callbacks each
		// time a display style is chosen.
		this._floatValueBackdropObject.SetActive ( false );
		this._floatValueBackdropObject.SetActive ( true );

		this._sineRotationRadius = 0.067f;
		this._dirNum = 0;

		// The pickup sound plays only if _playExpGainSound was set after the last reset, because
		// Reset_FloatValueParams clears it on every enable.
		if (this._playExpGainSound == true) {
			this._aSrc_expPickup.Play ();
		}
	}

	public void Set_EmphasizedValueDisplay () {

		this._setNumberContainer.localScale = new Vector3 ( 1.2f, 1.2f, 1.2f );

		this._textMesh.colorGradientPreset = this._floatGradients[ 8 ];
		this._floatValueBackdropObject.SetActive ( false );
		this._floatValueBackdropObject.SetActive ( true );

		this._sineRotationRadius = 0.024f;
		this._dirNum = 1;
	}

	public void Set_StandardValueDisplay () {

		this._textMesh.colorGradientPreset = this._floatGradients[ 6 ];
		this._floatValueBackdropObject.SetActive ( false );
		this._floatValueBackdropObject.SetActive ( true );

		this._sineRotationRadius = 0.024f;
		this._dirNum = 0;
	}

	public void Set_AltValueDisplay () {

		this._textMesh.colorGradientPreset = this._floatGradients[ 4 ];
		this._floatValueBackdropObject.SetActive ( false );
		this._floatValueBackdropObject.SetActive ( true );

		this._sineRotationRadius = 0.024f;
		this._dirNum = 0;
	}

	# endregion
}
