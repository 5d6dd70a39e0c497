/*
 * Drives a slime boss with two modes set by her arena. Outside a running arena,
 * Behavior_OnFixedUpdate sends her each fixed frame to the SlimeDivaPosition nearest her aggro
 * target; inside one, she stands still while Behavior_OnUpdate fires an attack every
 * _bufferBeforeNextPosition seconds, cycling ground spike, orb and bullet volley. That cycle waits
 * for SlimeDiva_InitBehavior, started on server spawn, to set _initBehavior three seconds in, and
 * it does so only if the arena is running at spawn. Projectiles she makes are stamped with her
 * object and level.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy type that contains special behaviors and unique interactions.
/// </summary>
public class CreepBehavior_slimeDiva : CreepBehavior
{
    [Header("Slime Diva Behavior")]
    [SerializeField] public float _bufferBeforeNextPosition;
    public bool _initBehavior = false;
    public float _currentAttackBuffer;
    public int _currentAttack;

    [Header("AOE Slime Spike")]
    [SerializeField] public GameObject _aoeAttackObject;

    [Header("Slime Orb")]
    [SerializeField] public GameObject _slimeOrbPrefab;
    [SerializeField] public Transform _slimeOrbSpawnpoint;

    [Header("Tit Bullets")]
    [SerializeField] public GameObject _titBulletPrefab;
    [SerializeField] public Transform _titBulletShooter_L;
    [SerializeField] public Transform _titBulletShooter_R;
    [SerializeField] public float _titBulletRate;
    [SerializeField] public int _titBulletAmount;

    [Header("Audio")]
    [SerializeField] public AudioSource _tittyBulletAsrc;
    [SerializeField] public AudioClip _laughClip;    
    [SerializeField] public AudioClip _aoeAttackClip;

    //==========================================================
    //                   BEHAVIOR
    //==========================================================

    public override void Behavior_OnFixedUpdate()
    {
        if (_baseCreep._isDead) return;

        if (_baseCreep != null)
        {
            if (_currentCreepBehaviorState == CreepBehaviorState.engage)
            {
                // An arena that is absent or not enabled lets her move between positions; a
                // running arena zeroes her velocity instead.
                if (!(_baseCreep._parentCreepSpawner._creepArena && _baseCreep._parentCreepSpawner._creepArena._arenaEnabled))
                {
                    if (_baseCreep._aggroedNetObj != null)
                    {
                        Vector3 vectorPos = Vector3.zero;
                        // A position only counts if it is within 999 units of the target; if none
                        // is, the destination stays Vector3.zero.
                        float snDist = 999f;

                        foreach (SlimeDivaPosition glob in FindObjectsOfType<SlimeDivaPosition>())
                        {
                            if (Vector3.Distance(glob.transform.position, _baseCreep._aggroedNetObj.transform.position) < snDist)
                            {
                                vectorPos = glob.transform.position;
                                snDist = Vector3.Distance(glob.transform.position, _baseCreep._aggroedNetObj.transform.position);
                            }

                            // Draws a scene-view line for each candidate checked, from her to the
                            // best position found so far.
                            Debug.DrawLine(transform.position, vectorPos, Color.magenta);
                        }
                        _baseCreep._pathFindCtrl._navigator.SetDestination(vectorPos);                        
                    }
                    else
                    {
                        // With no target she holds her current spot.
                        _baseCreep._pathFindCtrl._navigator.SetDestination(transform.position);
                    }
                }
                else
                {
                    _baseCreep._creepRB.velocity = Vector3.zero;
                }
            }
        }
    }

        /// <summary>
        /// On server entity spawn.
        /// </summary>
    public override void Server_Behavior_OnSpawn()
    {
        base.Server_Behavior_OnSpawn();
        StartCoroutine(SlimeDiva_InitBehavior());
    }

    public override void Behavior_OnHurt()
    {
        base.Behavior_OnHurt();
    }

    public override void Behavior_OnUpdate()
    {
        base.Behavior_OnUpdate();

        // Once her boss behaviour has begun, engaged with a target, she attacks each
        // _bufferBeforeNextPosition seconds, going through her ground spike, orb and bullets in turn.
        if (!_initBehavior || _baseCreep._isDead || _currentCreepBehaviorState != CreepBehaviorState.engage || _baseCreep._aggroedNetObj == null) return;
        // Example: with a buffer of 3 s at 60 frames per second the timer passes 3 after about 180
        // frames; it then restarts from 0, dropping any overshoot.
        if ((_currentAttackBuffer += Time.deltaTime) < _bufferBeforeNextPosition) return;
        _currentAttackBuffer = 0;
        // The post-increment picks the attack from the old count: 0 spike, 1 orb, 2 bullets, 3
        // spike again.
        switch (_currentAttack++ % 3)
        {
            case 0: Init_AoeAttackSwing(); break;
            case 1: SlimeDiva_OrbAttack(); break;
            case 2: SlimeDiva_TitBulletAttack(); break;
        }
    }

    public override void Reset_Behavior()
    {
        // Clearing the timer and count makes the next cycle open with the spike after a full
        // buffer.
        _initBehavior = false;
        (_currentAttackBuffer, _currentAttack) = (0, 0);
        base.Reset_Behavior();
    }

    public IEnumerator SlimeDiva_InitBehavior()
    {
        // Outside a running arena the coroutine ends here and the attack cycle never starts.
        if (!(_baseCreep._parentCreepSpawner._creepArena && _baseCreep._parentCreepSpawner._creepArena._arenaEnabled)) yield break;

        yield return new WaitForSeconds(3f);
        _initBehavior = true;
        _baseCreep._creepAnim.speed = 1;

    }

    //==========================================================
    //                   MELEE BEHAVIOR
    //==========================================================

    /// <summary>
    /// Slime Diva AOE attack sequence.
    /// </summary>
    public void Init_AoeAttackSwing()
    {
        // Only sets the animator trigger; the spike itself is made by SlimeDiva_AoeAttack.
        _baseCreep._creepAnim.SetTrigger("Attack_AOE");
    }

    /// <summary>
    /// Slime Divas ground spike attack.
    /// </summary>
    public void SlimeDiva_AoeAttack()
    {
        // The spike appears at the target's position at the moment of the call, with no parent.
        Instantiate(_aoeAttackObject, _baseCreep._aggroedNetObj.transform.position, Quaternion.identity, null);
        AudioSource.PlayClipAtPoint(_aoeAttackClip, transform.position, 0.75f);
    }

    /// <summary>
    /// Slime divas orb attack.
    /// </summary>
    public void SlimeDiva_OrbAttack()
    {
        // No orb without a prefab and a target; the orb spawns unrotated at the spawn point.
        if (_slimeOrbPrefab && _baseCreep._aggroedNetObj)
        {
            GameObject orb = Instantiate(_slimeOrbPrefab, _slimeOrbSpawnpoint.transform.position, Quaternion.identity, null);

            // Stamping the creator object and level lets the projectile know where it came from.
            if (orb.GetComponentInChildren<ProjectileObject>()) orb.GetComponentInChildren<ProjectileObject>()._creatorObject = this.gameObject;
            if (orb.GetComponentInChildren<ProjectileObject>()) orb.GetComponentInChildren<ProjectileObject>()._creatorLevel = _baseCreep._creepLevel;
        }
    }

    /// <summary>
    /// Slime divas Tit Bullet attack.
    /// </summary>
    public void SlimeDiva_TitBulletAttack()
    {
        StartCoroutine(TitBullet_Shoot());        
    }

    /// <summary>
    /// Shoots Tit Bullets in order from left to right. Sets the Tit Bullet objects on the server.
    /// </summary>
    public IEnumerator TitBullet_Shoot()
    {
        AudioSource.PlayClipAtPoint(_laughClip, transform.position, 0.25f);

        // The laugh loops on a fully 3D source with linear falloff to 10 units for the whole
        // volley.
        _tittyBulletAsrc.clip = _laughClip;
        _tittyBulletAsrc.loop = true;
        _tittyBulletAsrc.maxDistance = 10f;
        _tittyBulletAsrc.rolloffMode = AudioRolloffMode.Linear;
        _tittyBulletAsrc.spatialBlend = 1;

        _tittyBulletAsrc.Play();

        // Each round fires left, waits half the rate, fires right and waits again: with amount 5
        // and rate 0.4 that is 10 bullets over 2 s, then 2 s more before the laugh stops, about 4
        // s in all.
        for (int i = 0; i < _titBulletAmount; i++)
        {
            if (_titBulletPrefab && _titBulletShooter_L)
            {
                GameObject bullet = Instantiate(_titBulletPrefab, _titBulletShooter_L.transform.position, _titBulletShooter_L.transform.rotation);

                if (bullet.GetComponentInChildren<ProjectileObject>()) bullet.GetComponentInChildren<ProjectileObject>()._creatorObject = this.gameObject;
                if (bullet.GetComponentInChildren<ProjectileObject>()) bullet.GetComponentInChildren<ProjectileObject>()._creatorLevel = _baseCreep._creepLevel;

                // Each bullet is handed to ServerParameters.SetAttackBullets once its creator
                // fields are set.
                ServerParameters.SetAttackBullets(bullet);
            }

            yield return new WaitForSeconds(_titBulletRate / 2);

            if (_titBulletPrefab && _titBulletShooter_R)
            {
                GameObject bullet = Instantiate(_titBulletPrefab, _titBulletShooter_R.transform.position, _titBulletShooter_R.transform.rotation);

                if (bullet.GetComponentInChildren<ProjectileObject>()) bullet.GetComponentInChildren<ProjectileObject>()._creatorObject = this.gameObject;
                if (bullet.GetComponentInChildren<ProjectileObject>()) bullet.GetComponentInChildren<ProjectileObject>()._creatorLevel = _baseCreep._creepLevel;

                ServerParameters.SetAttackBullets(bullet);
            }

            yield return new WaitForSeconds(_titBulletRate / 2);
        }

        yield return new WaitForSeconds(2f);

        _tittyBulletAsrc.Stop();
        AudioSource.PlayClipAtPoint(_laughClip, transform.position, 0.25f);    
    }
}
