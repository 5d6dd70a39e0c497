using UnityEngine;

/// <summary>
/// The main menu's CRT glitch screen effect; the menu turns it on at start. The engine stand-in
/// draws nothing, so only its enabled state is kept.
/// </summary>
public class Crt_GlitchThree : MonoBehaviour
{
}
