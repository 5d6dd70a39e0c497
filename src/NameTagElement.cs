/*
 * Decides each frame whether this name tag shows and turns it toward the main player. A tag can
 * show only when the player's map instance is absent or has override visuals off and the owner is
 * within range. Once an instance holds more than one peer, the owner must also have no Player
 * component. Within those limits, _enableNameTag chooses shown or hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameTagElement : MonoBehaviour {

	[Header("In-Game Nametag Element")]
	public Text _nicknameText;
	public GameObject _nameTagObject;

	[SerializeField]
	public Transform _nameTagScaleObject;

	[SerializeField]
	public float _distanceToShowTag;

	[SerializeField]
	public float _distanceToScaleTag;

	[SerializeField]
	public bool _distanceDisableNameTag;

	public bool _enableNameTag;

	// Update
	public void Update () {

		if ( Player._mainPlayer._playerMapInstance == null || ( Player._mainPlayer._playerMapInstance != null && Player._mainPlayer._playerMapInstance._useOverrideVisuals == false ) ) {

			if (this._distanceDisableNameTag == false) {

				// The show distance grows with the main player's level. With _distanceToShowTag 10
				// and level 25 the limit is 10 + 2.5 = 12.5 units; float division keeps the
				// fraction.
				if ( Vector3.Distance ( Player._mainPlayer.transform.position, transform.position ) < 
					( ( float ) _distanceToShowTag + ( float ) Player._mainPlayer._pStats._currentLevel / 10 ) ) {

					if ( Player._mainPlayer._playerMapInstance == null || ( Player._mainPlayer._playerMapInstance != null && Player._mainPlayer._playerMapInstance._useOverrideVisuals != true ) ) {

						if ( Player._mainPlayer._playerMapInstance == null || Player._mainPlayer._playerMapInstance._peersInInstance.Count == 1 || ( Player._mainPlayer._playerMapInstance._peersInInstance.Count > 1 && 
							transform.GetComponent<Player> () == null ) ) {
							
							if ( this._enableNameTag == true && this._nameTagObject.activeInHierarchy == false ) {

								this._nameTagObject.SetActive ( true );

							} else if ( this._enableNameTag == false && this._nameTagObject.activeInHierarchy == true ) {

								this._nameTagObject.SetActive ( false );
							}
							
							// LookAt and the 180-degree turn are used only to read angles. The old
							// rotation is put back, the Slerp with t = 1 sets the rotation
							// straight to those x and y angles with zero roll, and a second
							// 180-degree turn reverses the first.
							var oldLocalRot = this.transform.localRotation;

							this.transform.LookAt ( Player._mainPlayer.transform.position );
							this.transform.Rotate ( 0.0f, 180.0f, 0.0f );

							Vector3 _setRotation = new Vector3 ( this.transform.localEulerAngles.x, transform.localEulerAngles.y, 0.0f );

							this.transform.localRotation = oldLocalRot;
							this.transform.rotation = Quaternion.Slerp ( transform.rotation, Quaternion.Euler ( _setRotation ), 1.0f );
							this.transform.Rotate ( 0.0f, 180.0f, 0.0f );

							// Position and scale are forced every frame, so other changes to them
							// are overwritten while the tag is in range.
							this.gameObject.transform.localPosition = new Vector3 ( 0, 0.25f, 0 );

							this._nameTagScaleObject.localScale = new Vector3 ( _distanceToScaleTag, 
								_distanceToScaleTag, _distanceToScaleTag );
						
						} else {

							if ( this._enableNameTag == false && this._nameTagObject.activeInHierarchy == true ) {

								this._nameTagObject.SetActive ( false );
							}
						}
					
					} else {

						if ( this._enableNameTag == false && this._nameTagObject.activeInHierarchy == true ) {

							this._nameTagObject.SetActive ( false );
						}
					}
				
				} else {

					// Out of range, the tag is hidden whatever _enableNameTag says.
					this._nameTagObject.SetActive ( false );
				}
			}

		} else {
			
			if ( this._enableNameTag == false && this._nameTagObject.activeInHierarchy == true ) {

				this._nameTagObject.SetActive ( false );
			}
		}
	}
}
