using UnityEngine;

public partial class LoadSceneManager
{
    // While the load screen fades in, the cursor effect's body moves towards the cone effect at
    // _loadCursorSpeed, once interaction is allowed.
    public void LoadCursor_MoveToPosition()
    {
        if (!_loadInteractionBuffer || _loadCursorRb == null)
            return;

        Vector3 _target = _loadConeEffectObject.transform.position;
        _loadCursorRb.transform.position = Vector3.MoveTowards(_loadCursorRb.transform.position, _target, _loadCursorSpeed * Time.deltaTime);
    }
}
