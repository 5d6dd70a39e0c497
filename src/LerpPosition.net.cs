using UnityEngine;

public partial class LerpPosition : MonoBehaviour
{
    // Whether the move sounds currently treat the object as travelling.
    public bool _audioMoving;

    /// <summary>Raises the object: heads for the last position point.</summary>
    public void Init_Rise()
    {
        if (_positionIndex == null || _positionIndex.Count == 0)
            return;
        CurrentIndex = _positionIndex.Count - 1;
        _isMoving = true;
    }

    /// <summary>Lowers the object back to its starting point.</summary>
    public void Init_Lower()
    {
        if (_positionIndex == null || _positionIndex.Count == 0)
            return;
        CurrentIndex = Mathf.Clamp(_startingIndex, 0, _positionIndex.Count - 1);
        _isMoving = true;
    }

    /// <summary>
    /// Plays the begin clip and the move loop when the object sets off toward its point, and stops
    /// the loop with the end clip once it arrives.
    /// </summary>
    public void Handle_AudioSource()
    {
        if (_aSrc == null || _positionIndex == null || _positionIndex.Count == 0)
            return;

        bool _travelling = (transform.position - _positionIndex[_currentIndex].position).sqrMagnitude > 0.0025f;
        if (_travelling && !_audioMoving)
        {
            if (_beginMove != null)
                _aSrc.PlayOneShot(_beginMove);
            if (_moveLoop != null)
            {
                _aSrc.clip = _moveLoop;
                _aSrc.loop = true;
                _aSrc.Play();
            }
        }
        else if (!_travelling && _audioMoving)
        {
            _aSrc.Stop();
            if (_endMove != null)
                _aSrc.PlayOneShot(_endMove);
            _isMoving = false;
        }
        _audioMoving = _travelling;
    }
}
