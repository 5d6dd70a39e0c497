/*
 * The client-side display half of the partial class. Two routines meant to be called repeatedly
 * keep the name tag and health bar in step with the StatusEntity. An event routine adds or removes
 * one icon per condition tag in a container and spawns that condition's particle.
 */
using Mirror;
using UnityEngine;

public partial class StatusEntityGUI
{
    [Header("Applied Conditions")]
    public Transform _conditionIconContainer;
    public GameObject _conditionIconPrefab;

    /// <summary>Shows the name tag with the level display while the entity is alive.</summary>
    [ClientCallback]
    public void Client_NameTagDisplay()
    {
        if (_nameTagElement == null || _statusEntity == null) return;
        // _lvlDisp is rebuilt on every call, so a level change shows up on the next call.
        _lvlDisp = "Lv. " + _statusEntity.currentLvlDisp;
        _nameTagElement.gameObject.SetActive(_statusEntity._currentHealth > 0);
    }

    /// <summary>Eases the health bar toward current over maximum health.</summary>
    [ClientCallback]
    public void Client_HealthbarDisplay()
    {
        // Looked up on this object the first time it is needed, then reused.
        if (_statusEntity == null) _statusEntity = GetComponent<StatusEntity>();
        if (_statusEntity == null || _healthBarFill == null) return;
        // The maximum comes from the player stats when there are any, otherwise from the stat
        // struct with a floor of 1. Example: 30 of 120 health gives a target fill of 0.25.
        float _max = _statusEntity._pStats != null ? _statusEntity._pStats.Stat_Health : Mathf.Max(1, _statusEntity._statStruct._maxHealth);
        _healthFillAmount = Mathf.Clamp01(_statusEntity._currentHealth / Mathf.Max(1f, _max));
        // Lerp clamps its factor to 1. At 60 frames per second, 12 × dt is 0.2, so the bar closes
        // a fifth of the gap each frame. At 12 frames per second or fewer it jumps straight to the
        // target.
        _healthBarFill.fillAmount = Mathf.Lerp(_healthBarFill.fillAmount, _healthFillAmount, 12f * Time.deltaTime);
        if (_healthBarObject != null) _healthBarObject.SetActive(_statusEntity._currentHealth > 0);
    }

    /// <summary>
    /// Adds (or removes) the icon of an applied condition, shown for its duration, and plays its
    /// particle at the entity.
    /// </summary>
    [ClientCallback]
    public void Client_UpdateAppliedConditionIcon(bool _isAdded, DamageStructCondition _conditionParams, int _priority, string _tag, float _duration,
        GameObject _particlePrefab, Vector3 _particleToXYZ, bool _storeParentTransform)
    {
        if (_conditionIconContainer != null)
        {
            // Icons are named after their tag and found among the container's direct children, so
            // each tag has at most one icon.
            Transform _existing = _conditionIconContainer.Find(_tag);
            if (!_isAdded)
            {
                // A removal returns here, so no particle is spawned for it.
                if (_existing != null) Destroy(_existing.gameObject);
                return;
            }
            // If an icon for the tag already exists, no new one is made and its timed destroy is
            // not extended, but the particle below still spawns.
            if (_existing == null && _conditionIconPrefab != null)
            {
                GameObject _icon = Instantiate(_conditionIconPrefab, _conditionIconContainer);
                _icon.name = _tag;
                // The new icon already counts as a child, so the clamp always gives a valid index.
                // Example: priority 5 with 3 children gives index 2, the last position.
                _icon.transform.SetSiblingIndex(Mathf.Clamp(_priority, 0, _conditionIconContainer.childCount - 1));
                // A duration of 0 or less leaves the icon until a removal call for its tag.
                if (_duration > 0f) Destroy(_icon, _duration);
            }
        }
        if (_isAdded && _particlePrefab != null)
        {
            GameObject _particle = Instantiate(_particlePrefab, transform.position + _particleToXYZ, Quaternion.identity);
            // SetParent keeps the particle's world position, so it then follows the entity from
            // where it spawned.
            if (_storeParentTransform) _particle.transform.SetParent(transform);
            if (_duration > 0f) Destroy(_particle, _duration);
        }
    }
}
