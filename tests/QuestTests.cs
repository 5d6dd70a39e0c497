using System.IO;
using System.Linq;
using Mirror;
using protoMMO_AccountApi;
using UnityEngine;
using Xunit;

/// <summary>
/// A hosted game whose map holds a quest giver (an NPC whose dialog offers the slime hunt on the quest
/// board) and a spawner of slimes, the creep the hunt asks for.
/// </summary>
public class QuestTests : SceneTest
{
    readonly Player _player;
    readonly PlayerQuesting _pQuest;
    readonly ScriptableQuest _quest;
    readonly DialogTrigger _questGiver;
    readonly CreepSpawner _spawner;

    public QuestTests()
    {
        InputFile("host-game.txt");
        _quest = FirstScene._assets._quest;
        _player = Player._mainPlayer;
        _pQuest = _player.GetComponent<PlayerQuesting>();
        // The quest giver: asked for work, it offers its quests.
        var offer = ScriptableObject.CreateInstance<ScriptableDialogData>();
        offer._scriptableQuests = new[] { _quest };
        offer._dialogBranches = new[] { new DialogBranch { _dialogHistory = new[] { new Dialog { _dialogText = "Need work?", _isSelectionDialog = true,
            _dialogSelections = new[] { new DialogSelection { _selectionText = _quest._questName, _selectableQuest = _quest } } } } } };
        _questGiver = new GameObject("_questGiver").AddComponent<DialogTrigger>();
        _questGiver._scriptDialogData = offer;
        // The map's instance and its spawner of two slimes; the player enters the map.
        _spawner = SlimeMap(_player, 2);
    }

    /// <summary>The player talks to the quest giver (the interact key's handler), picks the quest and accepts it on the board.</summary>
    void AcceptOnTheBoard()
    {
        _player.GetComponent<PlayerInteract>().InteractQueue_DialogTrigger(_questGiver);
        EngineLoop.RunFrames(1);
        Input("click DialogManager._selectionButtons[0]", "click QuestSelectionManager._questAcceptButton", "frames 20");
    }

    /// <summary>Once the quest giver's dialog has ended (its key pressed past the end), its choice takes no click.</summary>
    [Fact]
    public void AnEndedDialogsChoice_IsRefused()
    {
        _player.GetComponent<PlayerInteract>().InteractQueue_DialogTrigger(_questGiver);
        Input("frames 30", "key Return", "frames 30", "key Return", "frames 30");
        Assert.False(DialogManager._current._isDialogEnabled);
        Assert.Contains("which takes no clicks", Said("click DialogManager._selectionButtons[0]"));
        Assert.False(QuestSelectionManager._current._questSelectionElement.isEnabled);
    }

    /// <summary>A hit from the player fells a spawned slime (it dies on the next frame).</summary>
    void KillASlime()
    {
        EngineLoop.RunFrames(300);
        var creep = _spawner._spawnedCreeps.First(c => !c._isDead);
        creep._statusEntity.DamageEntity(_player.gameObject, 1, DamageType.Normal, default, 9999, null, null, Vector3.zero, false, 1);
        EngineLoop.RunFrames(1);
    }

    [Fact]
    public void AcceptingOnTheQuestBoard_AddsTheQuestToThePlayersQuestsAndLog()
    {
        AcceptOnTheBoard();

        Assert.Equal(new[] { _quest }, _pQuest._scriptableQuests);
        var log = Assert.Single(_pQuest._questProgressData);
        Assert.Equal(_quest._questName, log._questTag);
        Assert.Equal(new[] { 0 }, log._creepKillProgression);
    }

    [Fact]
    public void SlayingTheQuestsCreeps_AdvancesItsObjectiveUntilItIsComplete()
    {
        AcceptOnTheBoard();
        // A second hunt for the same slimes: each kill counts for both quests.
        var cull = Object.Instantiate(_quest);
        (cull.name, cull._questName) = ("Cull the Slimes", "Cull the Slimes");
        _pQuest.Accept_Quest(cull);
        KillASlime();
        EngineLoop.RunFrames(20);
        Assert.Equal(new[] { 1, 1 }, _pQuest._questProgressData.Select(p => p._creepKillProgression.Single()));
        Assert.Empty(_pQuest._finishedQuests);

        KillASlime();
        EngineLoop.RunFrames(20);
        Assert.True(_pQuest._finishedQuests.ContainsKey(_quest._questName));
        Assert.True(_pQuest._finishedQuests.ContainsKey("Cull the Slimes"));
    }

    [Fact]
    public void TurningTheQuestIn_GivesItsRewardsAndMovesItToTheFinishedQuests()
    {
        AcceptOnTheBoard();
        KillASlime();
        KillASlime();
        int exp = _player._pStats._currentExp, coins = _player._pInventory._heldCurrency;
        EngineLoop.RunFrames(20);   // the completed quest is turned in

        Assert.Equal(10, _player._pStats._currentExp - exp);   // a tenth of the 100 the level needs
        Assert.Equal(150, _player._pInventory._heldCurrency - coins);
        Assert.Equal(2, Potions);
        Assert.Empty(_pQuest._scriptableQuests);
        Assert.Empty(_pQuest._questProgressData);
        Assert.Same(_quest, _pQuest._finishedQuests[_quest._questName]);
        AcceptOnTheBoard();   // a finished quest is not offered again
        Assert.Empty(_pQuest._scriptableQuests);
    }

    [Fact]
    public void TheDialogsQuestHandOff_AddsItsQuestWhenTheDialogEnds()
    {
        var npc = new GameObject("_npc").AddComponent<DialogTrigger>();
        npc._scriptDialogData = ScriptableObject.CreateInstance<ScriptableDialogData>();
        npc._scriptDialogData._dialogBranches = new[] { new DialogBranch { _dialogHistory = new[] { new Dialog { _dialogText = "Slimes overrun the fields.", _isEndDialog = true } } } };
        npc.gameObject.AddComponent<DialogToQuest>()._questToGrant = _quest;

        _player.GetComponent<PlayerInteract>().InteractQueue_DialogTrigger(npc);
        EngineLoop.RunFrames(5);

        Assert.Equal(new[] { _quest }, _pQuest._scriptableQuests);
        Assert.Equal(_quest._questName, Assert.Single(_pQuest._questProgressData)._questTag);
    }

    [Fact]
    public void TheQuestBoard_RefusesAQuestAboveThePlayersLevelOrAlreadyHeld()
    {
        _quest._questLevel = 2;
        AcceptOnTheBoard();
        Assert.Empty(_pQuest._scriptableQuests);

        _quest._questLevel = 1;
        AcceptOnTheBoard();
        Input("click QuestSelectionManager._questAcceptButton", "frames 20");
        Assert.Single(_pQuest._questProgressData);
    }

    /// <summary>A quest to reach a marker of the map: its quest trigger, which the player interacts with.</summary>
    static ScriptableQuest Scout(out QuestTrigger trigger)
    {
        trigger = new GameObject("_ruinsMarker").AddComponent<QuestTrigger>();
        trigger.gameObject.AddComponent<NetworkIdentity>();
        var scout = ScriptableObject.CreateInstance<ScriptableQuest>();
        SceneFill.Fill(scout, null);   // as the asset is loaded
        (scout.name, scout._questName, scout._rewardTriggerTag) = ("Scout the Ruins", "Scout the Ruins", "ruins");
        scout._triggerQueryProgression = new[] { new QuestObjective { _questTrigger = trigger, _queryProgressionMessage = "Ruins found." } };
        scout._questItemRewards = new QuestItemReward[0];
        (trigger._scriptQuest, trigger._questTriggerTag, trigger._interactTrigger) = (scout, "ruins", true);
        SceneFill.FillObject(trigger.gameObject);
        NetworkServer.Spawn(trigger.gameObject);
        return scout;
    }

    /// <summary>The quest giver's board also offers the scouting quest: the player accepts both there, the hunt then the scouting.</summary>
    ScriptableQuest AcceptBothOnTheBoard(out QuestTrigger ruins)
    {
        var scout = Scout(out ruins);
        _questGiver._scriptDialogData._scriptableQuests = new[] { _quest, scout };
        AcceptOnTheBoard();
        Input("call QuestListDataEntry#2.OnPointerDown Left", "click QuestSelectionManager._questAcceptButton", "frames 20");
        Assert.Equal(new[] { _quest, scout }, _pQuest._scriptableQuests);
        return scout;
    }

    int Potions => _player._pInventory._heldItems.Where(i => i._itemName == "Health Potion").Sum(i => i._quantity);

    [Fact]
    public void TwoQuestsTurnedInOneAfterTheOther_EachPayTheirOwnRewards()
    {
        // The scouting quest pays two potions as well (the account service rolls them).
        ProtoMmo_Schema.Quests_Schema._ScriptableQuests.Add(new QuestSchema { Tag = "Scout the Ruins", ItemRewards = { new ItemInstance { ItemTag = "Health Potion", Quantity = 2 } } });
        AcceptBothOnTheBoard(out QuestTrigger ruins)._questItemRewards = _quest._questItemRewards;

        KillASlime();
        KillASlime();
        EngineLoop.RunFrames(20);
        Assert.Equal(2, Potions);
        _player.GetComponent<PlayerInteract>().InteractQueue_QuestTrigger(ruins);
        EngineLoop.RunFrames(20);
        Assert.Equal(4, Potions);
    }

    [Fact]
    public void TwoQuestsAbandonedFromTheLog_OneAfterTheOther_LeaveTheLogAndTheTracker()
    {
        AcceptBothOnTheBoard(out _);
        var slots = QuestMenuCell._current._questMenuCellSlots;
        string errors = Errors(() =>
        {
            // The second slot's quest, then right away the first's: each by two clicks.
            Input("key C", "frames 2", "click QuestMenuCell._questMenuCellSlots[1]", "click QuestMenuCell._abandonQuestButton", "click QuestMenuCell._abandonQuestButton", "frames 2");
            Assert.False(slots[1].gameObject.activeSelf);   // its slot left the log
            Input("click QuestMenuCell._questMenuCellSlots[0]", "click QuestMenuCell._abandonQuestButton");
            Assert.Equal(new[] { _quest }, _pQuest._scriptableQuests);   // the first click asks for the second
            Input("click QuestMenuCell._abandonQuestButton", "frames 2");
        });

        Assert.Equal("", errors);
        Assert.Empty(_pQuest._scriptableQuests);
        Assert.Empty(_player.GetComponent<QuestTrackerManager>()._questTrackElements);
    }

    /// <summary>A quest to gather a shirt, then two potions: the player picks up the potions first, then the shirt.</summary>
    [Fact]
    public void GatheringTheQuestsItems_CompletesIt_TakingEachItemsOwnCount()
    {
        var gather = ScriptableObject.CreateInstance<ScriptableQuest>();
        SceneFill.Fill(gather, null);
        (gather.name, gather._questName, gather._questItemRewards) = ("Gather Supplies", "Gather Supplies", new QuestItemReward[0]);
        gather._questItemProgression = new[] { new QuestItemReward { _itemGained = FirstScene._assets._armor, _quantityForCompletion = 1 },
            new QuestItemReward { _itemGained = FirstScene._assets._potion, _quantityForCompletion = 2 } };
        _pQuest.Accept_Quest(gather);

        _player._pInventory.Target_AddItem(_player._pInventory.Create_ItemData("Health Potion", 3));
        _player._pInventory.Target_AddItem(_player._pInventory.Create_ItemData("Cloth Shirt", 1));
        EngineLoop.RunFrames(20);
        Assert.True(_pQuest._finishedQuests.ContainsKey("Gather Supplies"));
        Assert.Equal(1, Potions);
        Assert.DoesNotContain(_player._pInventory._heldItems, i => i._itemName == "Cloth Shirt");
    }

    [Fact]
    public void ReachingTheQuestsTrigger_CompletesItsObjective()
    {
        var scout = Scout(out QuestTrigger trigger);
        _pQuest.Accept_Quest(scout);
        // A second quest that asks for the same marker: reaching it advances both.
        var survey = Object.Instantiate(scout);
        (survey.name, survey._questName) = ("Survey the Ruins", "Survey the Ruins");
        _pQuest.Accept_Quest(survey);

        _player.GetComponent<PlayerInteract>().InteractQueue_QuestTrigger(trigger);
        Assert.Equal(new[] { "ruins", "ruins" }, _pQuest._questProgressData.Select(p => p._triggerQueryProgression.Single()));
        EngineLoop.RunFrames(20);
        Assert.True(_pQuest._finishedQuests.ContainsKey("Scout the Ruins"));
        Assert.True(_pQuest._finishedQuests.ContainsKey("Survey the Ruins"));
    }
}
