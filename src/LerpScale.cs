using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each frame eases localScale toward setScale after being reset to originScale on enable.
/// </summary>
public class LerpScale : MonoBehaviour
{
    // ---------- Initial default Setting ---------- 
    [SerializeField]    public float lerpSpeed;
    public Vector3 setScale = new Vector3(1, 1, 1);
    public Vector3 originScale;

    // ---------- timed run: progress (0-1) over _lerpTime seconds since the last enable ----------
    [System.Serializable] public struct LerpProgress { public float prog; }
    public LerpProgress _pos;
    public float _lerpTime = 1f;
    public float _timeStarted;
    public bool _ranOnce;

    // ---------- apply origin scale on enable ---------- 
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()  {   Apply_OriginScale();    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Apply_OriginScale()
    {
        // Restoring the start scale on every enable lets a pooled object replay the scale-in each
        // time it is reused.
        this.transform.localScale = originScale;
        _timeStarted = Time.time;
        _pos.prog = 0f;
    }

    // ---------- set a new target scale to ease toward ---------- 
    public void AdjustScale(Vector3 _newScale)  {   setScale = _newScale;   }

    // ---------- lerp scale ---------- 
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Lerp with speed times deltaTime closes that fraction of the gap per frame, e.g. speed 5
        // at 0.02 s moves 10% of the way.
        transform.localScale = Vector3.Lerp(transform.localScale, setScale, lerpSpeed * Time.deltaTime);
    }

    // ---------- timed run progress; _ranOnce once it has reached its end ----------
    public void LateUpdate()
    {
        if (_ranOnce) return;
        _pos.prog = _lerpTime > 0f ? Mathf.Clamp01((Time.time - _timeStarted) / _lerpTime) : 1f;
        _ranOnce = _pos.prog >= 1f;
    }
}
