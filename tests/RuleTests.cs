/*
 * Checks the refusals, limits and side branches behind the jobs, using the same host commands and
 * fresh Play.Start hosts as the job tests. Several tests measure motion directly: the body's
 * velocity change over a few frames, divided by their time, gives the acceleration that gravity
 * and the field apply.
 */
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests
{
    /// <summary>
    /// Frame is the 0.02 s per wait frame and G is the size of Physics2D.gravity, so 5 frames last
    /// 0.1 s.
    /// </summary>
    private const float Frame = 0.02f, G = 9.81f;

    [Fact]
    public void Attract_IsRefusedOutOfRangeThroughAnObstacleAndOnAnUntouchedSamePolarityCube()
    {
        ExampleHost host = Play.Start().Do("mouse 150 25", "left", "wait 5"); // S cube 7 away, range 5
        Assert.Equal(new Vector2(10f, 0.51f), host.scene.body.position);
        host.Do("mouse 300 25", "left", "wait 5"); // N cube in range but not touched
        Assert.Equal(new Vector2(10f, 0.51f), host.scene.body.position);
        host.Do("walk 7 0.5", "mouse 150 25", "left", "wait 5"); // S cube in range behind the N cube
        // The body stays at 7.01, where the walk left it; the S cube at world x 3 lies behind the
        // N cube, so nothing moves.
        Assert.Equal(new Vector2(7.01f, 0.51f), host.scene.body.position);
        Assert.False(host.scene.mag.isMoving);
    }

    [Fact]
    public void Repel_StopsShortOfAnObstacleNearerThanRepelDistance()
    {
        // With the battery, repelDistance is 8, but the S cube's face stands 6.49 away.
        ExampleHost host = Play.Start().Do("walk 16 0.51", "walk 7 0.5", "wait 1", "mouse 300 25", "left", "wait 20");
        Assert.Equal(8f, host.scene.mag.repelDistance);
        // Instead of reaching 7.01 + 8, the body stops before the S cube's face at 13.5, less its
        // radius of 0.5 and a further 0.05.
        Assert.Equal(13.5 - 0.5 - 0.05, host.scene.body.position.x, 0.01);
    }

    [Fact]
    public void SwitchPolarity_IsRefusedUntilUnlocked()
    {
        ExampleHost host = Play.Start().Do("right");
        Assert.Equal(Polarity.N, host.scene.mag.currentPolarity);
        Assert.False(WorldStateManager.Instance.isWorldB);
        // Switch without slow: the polarity flips but the mask bools stay as they were.
        host.Do("walk 34 0.51", "right");
        Assert.Equal(Polarity.S, host.scene.mag.currentPolarity);
        Assert.False(host.scene.playerAnimator.GetBool("IsMask01") || host.scene.playerAnimator.GetBool("IsMask02"));
    }

    [Fact]
    public void Socket_RefusesWhileNotDockedAndWhileHandsAreFull()
    {
        ExampleHost host = Play.Start().Do("walk 16 0.51", "walk 22 0.51");
        ExampleScene s = host.scene;
        // Just after the socket takes the battery it is not docked yet, so it refuses to hand it
        // over and an interact leaves the battery in place.
        Assert.False(s.emptyHolder.TryGiveBatteryToPlayer(s.player));
        host.Do("interact");
        Assert.Same(s.freeBattery.gameObject, s.emptyHolder.battery);
        // Carrying the socket battery back to the now-docked socket keeps the hands full, so the
        // free battery stays docked there.
        host.Do("wait 60").TakeSocketBattery().Do("walk 22 0.51", "wait 2", "interact");
        Assert.Same(s.socketBattery.gameObject, s.carry.GetFollowObject());
        Assert.Same(s.freeBattery.gameObject, s.emptyHolder.battery);
        Assert.False(s.emptyHolder.TryGiveBatteryToPlayer(s.player));
    }

    [Fact]
    public void Door_StaysClosedWhenTheSocketBatteryIsBelowDemand()
    {
        ExampleHost host = Play.Start().TakeSocketBattery().Do("walk 16 0.51");
        // Hands full with battery 2: the free battery is not taken.
        Assert.Same(host.scene.socketBattery.gameObject, host.scene.carry.GetFollowObject());
        // The socket battery is left in the empty socket, and the capacity-1 free battery is
        // carried into socket 1; it falls short of the door's demand, so the door stays shown as
        // closed.
        host.Do("walk 22 0.51", "wait 60", "walk 16 0.51", "walk 18 0.51", "wait 60");
        Assert.Same(host.scene.freeBattery.gameObject, host.scene.fullHolder.battery);
        Assert.True(host.scene.doorVisual.activeSelf);
    }

    [Fact]
    public void MagField_CapacityTwoSuspendsGravityAndLiftsAndGravityReturnsAtZeroAndOnExit()
    {
        ExampleHost host = Play.Start().TakeSocketBattery().Do("walk 22 0.51", "wait 60", "walk 25.5 0.51", "wait 10");
        ExampleScene s = host.scene;
        Assert.Equal(0f, s.body.gravityScale);
        Assert.True(s.body.velocity.y > 0f);
        // Leaving the field at x 30 restores full gravity.
        host.Do("walk 30 0.51", "wait 1");
        Assert.Equal(1f, s.body.gravityScale);
        host.Do("walk 25.5 0.51", "wait 2");
        // At capacity 0 the field gives gravity back even with the body still inside, and its beam
        // goes out.
        s.socketBattery.capacity = 0;
        host.Do("wait 2");
        Assert.Equal(1f, s.body.gravityScale);
        Assert.False(s.fieldBeam.activeSelf);
    }

    [Fact]
    public void MagField_OppositePolarityLiftsAtCapacityOneAndPullsDownAtCapacityTwo()
    {
        // The switch unlock at x 34 and the right click turn the player to S, against the field; x
        // 25.5, y 4 sets the body up in the air inside it.
        ExampleHost host = Play.Start().DockFreeBattery().Do("walk 34 0.51", "right", "walk 25.5 4", "wait 2");
        ExampleScene s = host.scene;
        float Fall()
        {
            float v = s.body.velocity.y;
            host.Do("wait 5");
            // The stub adds (gravity × gravityScale + force / mass) × dt to the velocity each
            // frame, so this quotient is that bracket: at scale 1, −0.7 G means the field pushes
            // up 2.943; at scale 0, −5 is the field's pull alone.
            return (s.body.velocity.y - v) / (5 * Frame);
        }
        Assert.Equal(1f, s.body.gravityScale);
        Assert.Equal(-0.7 * G, Fall(), 0.01); // 30% of the weight lifted
        s.freeBattery.capacity = 2;
        host.Do("walk 25.5 4", "wait 2");
        Assert.Equal(0f, s.body.gravityScale);
        Assert.Equal(-5.0, Fall(), 0.01);
    }

    [Fact]
    public void Respawn_RestoresSocketsAndBatteriesAndKillsTheMagnetMove()
    {
        ExampleHost host = Play.Start().DockFreeBattery().TakeSocketBattery().Do("walk 10 0.51", "mouse 700 25", "left", "hurt 1", "wait 15");
        ExampleScene s = host.scene;
        // No checkpoint has been reached, so the body returns to the origin at the resting height
        // 0.51.
        Assert.Equal(new Vector2(0f, 0.51f), s.body.position); // no checkpoint yet: the origin
        Assert.False(s.mag.isMoving);
        Assert.Same(s.socketBattery.gameObject, s.fullHolder.battery);
        Assert.True(s.fullHolder.batteryDocked);
        Assert.Equal(s.fullHolder.targetPos.position, s.socketBattery.transform.position);
        Assert.Null(s.emptyHolder.battery);
        Assert.True(s.freeBattery.canBePickedUp);
        Assert.Equal(new Vector3(16f, 0.5f, 0f), s.freeBattery.transform.position);
        Assert.False(s.doorVisual.activeSelf);
        Assert.False(s.platformVisual.activeSelf);
    }

    [Fact]
    public void RoomCamera_UsesNegativeRoomsLeftOfTheOrigin()
    {
        // The body is at x −3, left of the origin, and its room centre is x −10, just as x 10
        // serves 0 to 20.
        ExampleHost host = Play.Start().Do("walk -3 0.51", "wait 30");
        Assert.Equal(new Vector3(-10f, 6f, -10f), host.scene.camera.transform.position);
    }

    [Fact]
    public void Battery_IsNotTakenWhilePickupIsDisabled()
    {
        ExampleHost host = Play.Start().DockFreeBattery();
        // Once docked, the free battery has pickup disabled, so calling its Effect on the player
        // directly leaves the hands empty and attractRange at 5.
        host.scene.freeBattery.Effect(host.scene.player);
        Assert.Null(host.scene.carry.GetFollowObject());
        Assert.Equal(5f, host.scene.mag.attractRange);
    }
}
