/*
 * Unity component with empty Start and Update, so it does nothing at runtime.
 */
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioMixerManager : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
