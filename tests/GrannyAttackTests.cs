/*
 * Drives the single-player granny through a real level and checks her attacks by the AI state,
 * toddler health, energy and held item they leave behind. The constructor builds a fresh level for
 * every test, with the medication step skipped so she acts on the toddler and her tasks at once.
 * ToddlerAt moves the toddler and runs one frame so the AI has seen the new position before any
 * assertion. The tests then advance time with RunFor, or with RunUntil used as a bool under a time
 * limit in seconds.
 */
using System.Linq;
using RootMotion.Dynamics;
using UnityEngine;
using Xunit;

public class GrannyAttackTests : GameTest
{
    readonly Level level;
    readonly SPIMS ims;
    readonly SPTaser taser;
    readonly SPHealthScript toddlerHealth;

    public GrannyAttackTests()
    {
        level = Level.SinglePlayer();
        level.taskManager.skipDementia = true;
        ims = level.granny.GetComponent<SPIMS>();
        taser = level.taser.GetComponent<SPTaser>();
        toddlerHealth = level.toddler.GetComponent<SPHealthScript>();
    }

    void ToddlerAt(float x, float y, float z)
    {
        level.toddler.transform.position = new Vector3(x, y, z);
        // One 0.02 s frame is enough for the AI to pick its state from the new toddler position.
        PlayerLoop.Run(0.02f);
    }

    [Fact]
    public void KicksTheToddlerWithinFiveUnitsAndTheCooldownEndsTheKick()
    {
        // Four units straight ahead at ground height, inside the five units the test name gives.
        ToddlerAt(0, 0, 4);
        Assert.Equal(SPGrannyAI.AIState.KICK, level.ai.aiState);

        Assert.True(RunUntil(() => toddlerHealth.health < 100, 3));
        // From 100 down to 90, so one kick deals exactly 10.
        Assert.Equal(90, toddlerHealth.health);
        // Passes only if energy fell below 81, so the kick cost about 20 or more.
        Assert.True(ims.energy < 100 - 20 + 1);
        PlayerLoop.Run(0.02f);
        Assert.NotEqual(SPGrannyAI.AIState.KICK, level.ai.aiState);
    }

    [Fact]
    public void DoesNotKickAToddlerOutsideTheHeightBand()
    {
        // Same four-unit distance as the kick test; only the height of 3 differs.
        ToddlerAt(0, 3, 4);
        RunFor(1);
        Assert.Equal(SPGrannyAI.AIState.PURSUETASK, level.ai.aiState);
        Assert.Equal(100, toddlerHealth.health);
    }

    [Fact]
    public void TasesTheToddlerFreezesThenKicksAndDropsTheSpentTaser()
    {
        // A single round, so one shot leaves the taser spent and makes her drop it later.
        taser.ammo = 1;
        // At (6, 0, 12) the toddler is about 13.4 units from the origin, out of kick reach, so the
        // taser has to be used first.
        ToddlerAt(6, 0, 12);
        ims.PickUpObject("Taser", "Granny");

        Assert.True(RunUntil(() => level.ai.aiState == SPGrannyAI.AIState.FREEZEMOVEMENT, 3));
        Assert.Equal(0, taser.ammo);
        // Still frozen after a further 1.4 s, so the freeze lasts longer than that.
        RunFor(1.4f);
        Assert.Equal(SPGrannyAI.AIState.FREEZEMOVEMENT, level.ai.aiState);
        Assert.True(RunUntil(() => toddlerHealth.health < 100, 5), "she kicks once the freeze is over");
        Assert.True(RunUntil(() => ims.equippedItem == null, 2), "the spent taser is dropped");
    }

    [Fact]
    public void AHitByTheToddlerSpawnsAGrenadeAtTheToddlerThenAnAttack()
    {
        ToddlerAt(6, 0, 12);
        level.granny.GetComponent<SPHealthScript>().TakeDamage(10, "Toddler", "Slingshot");

        SPGrenade grenade = level.ai.grenade;
        Assert.True(grenade);
        // The grenade appears exactly on the toddler, not near granny.
        Assert.Equal(level.toddler.transform.position, grenade.transform.position);
        Assert.Equal(SPGrannyAI.AIState.KICK, level.ai.aiState);
        Assert.True(RunUntil(() => !grenade, 2));
        Assert.Equal(105, toddlerHealth.health);
    }

    [Fact]
    public void LosingBalanceCosts5HealthAndResetsTheHeldWeapon()
    {
        // Far off, so no attack or chase runs while the balance handler is checked.
        ToddlerAt(100, 0, 100);
        ims.PickUpObject("Taser", "Granny");
        taser.AIShoot = true;
        SPHealthScript health = level.granny.GetComponent<SPHealthScript>();
        float before = health.health;

        // The puppet is put in the unpinned state before the event fires, as it would be in a real
        // fall.
        ims.Puppet.state = BehaviourPuppet.State.Unpinned;
        ims.Puppet.onLoseBalance.unityEvent.Invoke();

        Assert.Equal(before - 5, health.health);
        Assert.False(taser.AIShoot);
    }

    [Fact]
    public void FetchesAFoundWeaponWithAmmoAndIgnoresAnEmptyOne()
    {
        ToddlerAt(100, 0, 100);
        // With no ammo the found taser is ignored and she stays on her task; the same taser with
        // two rounds is then fetched.
        taser.ammo = 0;
        level.ai.FoundShootable(level.taser.transform);
        Assert.Equal(SPGrannyAI.AIState.PURSUETASK, level.ai.aiState);

        taser.ammo = 2;
        level.ai.FoundShootable(level.taser.transform);
        Assert.Equal(SPGrannyAI.AIState.FINDWEAPON, level.ai.aiState);
        Assert.True(RunUntil(() => ims.equippedItem != null, 10));
        Assert.Same(level.taser.transform, ims.equippedItem.Tr);
    }

    [Fact]
    public void AfterAKickLowOnHealthSheTakesTheClosestConsumable()
    {
        ToddlerAt(0, 0, 4);
        GameObject[] consumables = SPGameManager.consumablesList.Values.ToArray();
        // The closest is measured first, so a search that kept the last one measured would miss it.
        consumables[0].transform.position = new Vector3(-3, 0.5f, 8);
        consumables[1].transform.position = new Vector3(6, 0.5f, 14);
        SPHealthScript health = level.granny.GetComponent<SPHealthScript>();

        Assert.True(RunUntil(() => level.ai.aiState == SPGrannyAI.AIState.FINDHEALTH, 3));
        float before = health.health;
        // The nearer consumable is used up, the other stays, one entry is left in the list and her
        // health rises by 50.
        Assert.True(RunUntil(() => !consumables[0], 10));
        Assert.True(consumables[1]);
        Assert.Single(SPGameManager.consumablesList);
        Assert.Equal(before + 50, health.health);
    }
}
