/*
 * Lets a player charge a held electric spear by keeping grab and up pressed. ESChargeUpdate is
 * called each tick from the plugin's update hook and counts consecutive qualifying ticks in
 * pressedTime, playing sound and showing blink and spark effects. Once the count passes 70, it
 * resets and calls ChargeCommand. ChargeCommand rescans the room's spears and, based on the
 * spear's charge and the player's food, recharges it for one food pip, short-circuits it and stuns
 * the player, or staggers a player whose stomach is empty.
 */
using HUD;
using MoreSlugcats;
using RWCustom;
using UnityEngine;

namespace TheSparky;

/// <summary>
/// One instance per player, stored against that player in Plugin.SparkyCharge.
/// </summary>
public class SparkyESChargeInfo
{
    /// <summary>
    /// Weak reference, so this object, which is itself stored against the player in a weak table,
    /// does not keep the player alive; each method does nothing once the player is gone.
    /// </summary>
    public System.WeakReference<Player> playerRef;
    
    public int ChargeTimer;

    /// <summary>
    /// Count of consecutive qualifying ticks. One field is shared across every spear and grab
    /// checked in the loop, so any grab that fails the test resets it to zero.
    /// </summary>
    private int pressedTime;

    public SparkyESChargeInfo(Player player)
    {
        playerRef = new System.WeakReference<Player>(player);
    }
    
    public void ESChargeUpdate()
    {
        if (playerRef.TryGetTarget(out var player))
        {
            // Scans every object in the room for ElectricSpear instances and then each grab on
            // them; it relies on the calling hook having checked that the room is not null.
            foreach (UpdatableAndDeletable updatableAndDeletable in player.room.updateList)
            {
                if (updatableAndDeletable is ElectricSpear)
                {
                    ElectricSpear electricSpear = updatableAndDeletable as ElectricSpear;
                    for (int i = 0; i < electricSpear.grabbedBy.Count; i++)
                    {
                        // A grab only counts while this player holds the spear, up and grab are held
                        // and the swallow counter is at most 90. Otherwise the hold count restarts.
                        if (!((electricSpear.grabbedBy[i].grabber == player && player.input[0].pckp) && player.input[0].y > 0) || player.swallowAndRegurgitateCounter > 90)
                        {
                            pressedTime = 0;
                            continue;
                        }
                        // Only these four body modes advance the charge; any other mode falls
                        // through to the reset below.
                        if (player.bodyMode == Player.BodyModeIndex.Stand || player.bodyMode == Player.BodyModeIndex.CorridorClimb || player.bodyMode == Player.BodyModeIndex.Swimming || player.bodyMode == Player.BodyModeIndex.ZeroG) // standing or in corridor / pipe
                        {
                            player.Blink(4);
                            pressedTime++;
                            // ElecDir is a random unit direction for this tick's effects, and Head
                            // sits 35% of the way from the first chunk's current position toward
                            // its last position.
                            Vector2 ElecDir = Custom.DegToVec(360f * Random.value);
                            Vector2 Head = Vector2.Lerp(player.firstChunk.pos, player.firstChunk.lastPos, 0.35f);
                            Vector2 pos = player.firstChunk.pos;
                            (player.graphicsModule as PlayerGraphics).head.vel += Custom.RNV() * 4f;
                            player.room.PlaySound(SoundID.Centipede_Shock, pos, 0.45f, 1f);
                            // About 15% of ticks add smoke and about 50% add four sparks, so the
                            // visuals flicker at random while the sound plays on every qualifying
                            // tick.
                            if (Random.value < 0.15f)
                            {
                                player.room.AddObject(new Explosion.FlashingSmoke(Head + ElecDir * 1f * Random.value, ElecDir * Mathf.Lerp(0.5f, 1f, Mathf.Pow(Random.value, 1f)), 1f + 0.05f * Random.value, new Color(0.71f, 0.71f, 0.71f), new Color(0.71f, 0.71f, 0.71f), Random.Range(1, 3)));
                                player.room.AddObject(new Explosion.ExplosionSmoke(player.mainBodyChunk.pos, Custom.RNV() * 1.5f * Random.value, 1f));
                            }
                            if (Random.value < 0.5f)
                            {
                                player.room.AddObject(
                                    new Spark(
                                        player.firstChunk.pos +
                                        ElecDir * Random.value * 20f,
                                        ElecDir * Mathf.Lerp(4f, 18f, Random.value),
                                        new Color(1f, 1f, 0.7f), null, 4, 18));
                                player.room.AddObject(
                                    new Spark(
                                        player.firstChunk.pos +
                                        ElecDir * Random.value * 15f,
                                        ElecDir * Mathf.Lerp(8f, 18f, Random.value),
                                        Color.white, null, 4, 18));
                                player.room.AddObject(
                                    new Spark(
                                        player.firstChunk.pos +
                                        ElecDir * Random.value * 20f,
                                        ElecDir * Mathf.Lerp(4f, 18f, Random.value),
                                        Color.white, null, 4, 18));
                                player.room.AddObject(
                                    new Spark(
                                        player.firstChunk.pos +
                                        ElecDir * Random.value * 20f,
                                        ElecDir * Mathf.Lerp(4f, 18f, Random.value),
                                        new Color(0.1f, 0.1f, 0.1f), null, 4, 18));
                            }
                            // Holding from zero, the 71st qualifying tick takes pressedTime to 71
                            // and triggers a charge. Resetting before ChargeCommand means the next
                            // charge needs a full new hold.
                            if (pressedTime > 70)
                            {
                                pressedTime = 0;
                                ChargeCommand();
                            }
                            continue;
                        }
                        pressedTime = 0;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Acts on spears grabbed by any Player, not only this one. Each break leaves only the grab
    /// loop, so the outer loop moves on to the next spear in the room.
    /// </summary>
    void ChargeCommand()
    {
        if (playerRef.TryGetTarget(out var player))
        {
            if (player.room == null || player.room.updateList.Count == 0) return; // just in case

            foreach (UpdatableAndDeletable updatableAndDeletable in player.room.updateList)
            {
                if (updatableAndDeletable is ElectricSpear)
                {
                    ElectricSpear electricSpear = updatableAndDeletable as ElectricSpear;
                    for (int i = 0; i < electricSpear.grabbedBy.Count; i++)
                    {
                        if (electricSpear.grabbedBy[i].grabber is Player)
                        {
                            // For an empty spear: with at least one food pip, spend one to
                            // recharge it and show a spark; with none, stagger the player for 100
                            // ticks instead.
                            if (electricSpear.abstractSpear.electricCharge == 0)
                            {
                                if (player.FoodInStomach > 0)
                                {
                                    player.room.AddObject(new Spark(
                                            player.firstChunk.pos,
                                            Custom.RNV() * Mathf.Lerp(4f, 14f, Random.value),
                                            new Color(1f, 1f, 1f), null, 8, 14));
                                    
                                    electricSpear.Recharge();
                                    player.SubtractFood(1);
                                    break;
                                }
                                
                                if (player.FoodInStomach < 1)
                                {
                                    player.SaintStagger(100);
                                    break;
                                }
                                continue;
                            }

                            // A spear that still holds charge overloads: with food, it
                            // short-circuits explosively and the player is stunned for 100 ticks;
                            // with an empty stomach, the player is only staggered.
                            if (player.FoodInStomach > 0)
                            {
                                electricSpear.ExplosiveShortCircuit();
                                player.Stun(100);
                                break;
                            }

                            if (player.FoodInStomach < 1)
                            {
                                player.SaintStagger(100);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
