/*
 * Makes a character blink at random intervals by driving the first blend shape of the eye mesh
 * from 0 to 100 and back.
 */
using UnityEngine;

public class CharacterBlink : MonoBehaviour
{
    [SerializeField] public SkinnedMeshRenderer _eyeRender;

    public float _blinkBuffer;

    public void Update()
    {
        if(_blinkBuffer <= 0 && Application.isPlaying)
        {
            // Integer Random.Range excludes its maximum, so blinks come 3 to 10 whole seconds
            // apart.
            _blinkBuffer = Random.Range(3, 11);
            LeanTween.delayedCall(0.15f, () => { BlinkEffect(); });
        }
        else 
        { 
            _blinkBuffer -= Time.deltaTime * 1; 
        }
    }

    public void BlinkEffect()
    {
        // Each half takes 0.15 s, so a blink closes and opens in 0.3 s, starting 0.15 s after its
        // timer runs out.
        LeanTween.value(_eyeRender.gameObject, 0, 100, 0.15f).setOnUpdate((float sigma) =>
        {
            _eyeRender.SetBlendShapeWeight(0, sigma);
        }).setEaseOutQuint().setOnComplete(() => {
            LeanTween.value(_eyeRender.gameObject, 100, 0, 0.15f).setOnUpdate((float blend) =>
            {
                _eyeRender.SetBlendShapeWeight(0, blend);
            }).setEaseOutQuint();
        });
    }
}
