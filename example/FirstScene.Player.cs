using UnityEngine;

/// <summary>The player's area of the first scene: its moves, climbing, combat and the prompts it reaches.</summary>
public static partial class FirstScene
{
    static partial void Player_Player(GameObject go)
    {
        // Its model's animator, which its combat drives, plays the player's clips.
        var animator = go.GetComponent<PlayerCombat>()._pAnimator = go.GetComponent<PlayerVisual>()._visualAnimator;
        animator.runtimeAnimatorController = _assets._playerAnimator;
        // Walks at the haste speed, dashes for a fifth of a second and jumps; gravity pulls it to the ground.
        var move = go.GetComponent<PlayerMove>();
        move._movSpeed = 12f;
        move.gravityScale = move.defaultGravScale = move._gravMultiply = 1f;
        (move.dashSpeed, move.dashTime, move.dashCoolDown) = (30f, 0.2f, 0.5f);
        (move._standardJumpForce, move._underwaterJumpForce, move._maxJumps) = (12f, 8f, 2);
        // Climbs ropes and ladders (their triggers) at 4 units a second.
        var climb = go.AddComponent<PlayerClimbing>();
        // The rope and the ledge's ground are those it touches at run time.
        SceneFill.Leave<PlayerClimbing>(nameof(PlayerClimbing._ropeParent), nameof(PlayerClimbing._parentGroundTypeObject));
        (climb._climbSpeed, climb._turnSpeed) = (4f, 10f);
        // A new character starts with 100 health, 50 mana and 100 stamina (the stats its character file sends).
        var stats = go.GetComponent<PlayerStats>();
        (stats._statStruct.maxHP, stats._statStruct.maxMP, stats._statStruct._maxStamina, stats._health, stats._mana, stats._stamina) = (100, 50, 100, 100, 50, 100);
        // Its recall skill, one of the skills it always has (a bonus skill at rank 1).
        var casting = go.GetComponent<PlayerCasting>();
        casting._recallSkill = _assets._recall;
        casting._bonusSkillTags = new System.Collections.Generic.List<string> { _assets._recall.name };
        // A new block opens a parry window of a quarter second; a quick swap waits half a second for the next.
        (go.GetComponent<PlayerCombat>()._parryChanceBuffer, go.GetComponent<PlayerCombat>()._quickSwapBufferTimer) = (0.25f, 0.5f);
        // It reaches (interacts, aims) two units ahead.
        go.GetComponent<PlayerTargeting>()._targeterCastLength = 2f;
        // The PvE, full PvP and arena flag sprites; the PvP key toggles at most twice a second.
        var pvp = go.GetComponent<PlayerPvp>();
        pvp._pvpSprites = new[] { new Sprite { name = "PvE" }, new Sprite { name = "PvP" }, new Sprite { name = "Arena" } };
        pvp._maxPvpToggleBuffer = 0.5f;
    }

    static partial void Scene_Player()
    {
        // The death prompt: release soul (respawn) and the tear of revival.
        SceneFill.Create("_DeathPromptManager", typeof(DeathPromptManager));
        // A cyclone skill object's race model display is its caster's, unused by the skill: none is made.
        SceneFill.Leave<SkillBehavior_cyclone>(nameof(SkillBehavior_cyclone._pRME));
    }

    static partial void Filled_Player()
    {
        // A party is a networked object the server spawns from the network manager's prefabs.
        var net = SceneFill.Get<AtlyssNetworkManager>();
        net.spawnPrefabs.Add(SceneFill.Prefab("NPO_PartyObject", typeof(Mirror.NetworkIdentity), typeof(PartyObjectBehavior)));
        // Its melee swing (the sword's) deals 15 base damage, to creeps too.
        var combat = net.playerPrefab.GetComponent<PlayerCombat>();
        (combat._meleeDamageCollider._damage, combat._meleeDamageCollider._damageCreeps) = (15, true);
        // Its physical and magical hits are critical one time in twenty, as a creep's are (StatLogics._critChance).
        combat.GetComponent<Statistics>().accy = new Statistics.Accuracy { pysCritRate = 0.05f, mgcCritRate = 0.05f };
        // The death prompt, closed, holds its release and tear buttons.
        var death = SceneFill.Get<DeathPromptManager>();
        Window(death._deathPromptElement, death._releaseSoulButton, death._useTearButton);
        // The HUD's PvP flag is an image that shows the flag's sprite.
        SceneFill.Get<InGameUI>()._pvpFlagIcon.AddComponent<UnityEngine.UI.Image>();
    }
}
