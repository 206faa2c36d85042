/*
 * Drives the example scene through each of its player jobs, one test per job. Every test starts a
 * fresh host with Play.Start and feeds it text commands (walk, wait, mouse, left, right, interact,
 * hurt and others) through Do, which asserts that each command answers with a frame. Each test
 * then reads the scene's components, animator bools, material values, the static blit material and
 * the shared AudioSource.played log. One wait frame is 0.02 s, and the camera starts at x 10, y 6
 * with a view 12 high and 20 wide, which the worked numbers below rely on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/JOBS.md, driven through the example host's commands.
public class JobTests
{
    [Fact]
    public void Attract_GlidesToTheOppositeCubeAndStopsShortOfContact()
    {
        // Through the stub camera's ScreenToWorldPoint, mouse 700 25 maps to world x 10 + (0.7 −
        // 0.5) × 20 = 14 and y 6 + (25/600 − 0.5) × 12 = 0.5, at the cube whose face stands at
        // 13.5.
        ExampleHost host = Play.Start().Do("mouse 700 25", "left");
        Assert.True(host.scene.mag.isMoving);
        Assert.InRange(host.scene.body.position.x, 10f, 10.1f); // InQuad: slow at first
        host.Do("wait 15");
        Assert.False(host.scene.mag.isMoving);
        // Cube face at 13.5, less the radius 0.5 and stopOffset 0.1.
        Assert.Equal(12.9, host.scene.body.position.x, 0.01);
    }

    [Fact]
    public void Repel_PushesAwayFromTheTouchedSamePolarityCube()
    {
        // Mouse 300 25 maps to world x 6, the cube the body touches after walking to 7; the body
        // rests at 7.01 because push-out keeps the 0.01 contact gap, and the repel then carries it
        // the full repelDistance of 5.
        ExampleHost host = Play.Start().Do("walk 7 0.5", "wait 1", "mouse 300 25", "left", "wait 20");
        Assert.Equal(7.01 + 5, host.scene.body.position.x, 0.01);
        // 0.51 is the resting height: the body stands 0.01 above what it rests on.
        Assert.Equal(0.51, host.scene.body.position.y, 0.01);
    }

    [Fact]
    public void SwitchPolarity_FlipsTheWorldTheBlocksAndTheMask()
    {
        // Walking over x 31 and x 34 first collects the slow and switch unlocks, as the unlock
        // test shows; without them the right click does nothing.
        ExampleHost host = Play.Start().Do("walk 31 0.51", "walk 34 0.51", "right");
        ExampleScene s = host.scene;
        Assert.Equal(Polarity.S, s.mag.currentPolarity);
        Assert.True(WorldStateManager.Instance.isWorldB);
        Assert.True(s.sCube.GetComponent<Animator>().GetBool("IsN"));
        Assert.False(s.nCube.GetComponent<Animator>().GetBool("IsN"));
        Assert.True(s.playerAnimator.GetBool("IsMask01"));
        // A second right click flips everything back, and the mask bool moves on from IsMask01 to
        // IsMask02.
        host.Do("right");
        Assert.False(WorldStateManager.Instance.isWorldB);
        Assert.False(s.sCube.GetComponent<Animator>().GetBool("IsN"));
        Assert.True(s.playerAnimator.GetBool("IsMask02"));
    }

    [Fact]
    public void UnlockItems_SetTheAbilitiesAndHideTheirImagesUntilRespawn()
    {
        ExampleHost host = Play.Start();
        ExampleScene s = host.scene;
        host.Do("walk 31 0.51");
        Assert.True(s.mag.canSlow);
        Assert.True(s.playerAnimator.GetBool("IsMask02"));
        Assert.False(s.unlockImage.activeSelf);
        Assert.Contains(AudioSource.played, p => p.clip == s.unlockSound);
        host.Do("walk 34 0.51");
        Assert.True(s.mag.canSwitchWorld);
        Assert.False(s.switchImage.activeSelf);
        // A respawn shows the unlock images again but keeps the abilities already earned.
        host.Do("hurt 1");
        Assert.True(s.unlockImage.activeSelf && s.switchImage.activeSelf);
        Assert.True(s.mag.canSlow && s.mag.canSwitchWorld);
    }

    [Fact]
    public void PickUpBattery_FollowsTheCarryPointAndWidensTheRanges()
    {
        // Walking to x 16 takes the free battery; the 40 frames let it travel to the carry point
        // before the positions are compared.
        ExampleHost host = Play.Start().Do("walk 16 0.51", "gray on", "wait 40");
        ExampleScene s = host.scene;
        Assert.Same(s.freeBattery.gameObject, s.carry.GetFollowObject());
        Assert.Equal(8f, s.mag.attractRange);
        Assert.Equal(8f, s.mag.repelDistance);
        Assert.True(Vector3.Distance(s.freeBattery.transform.position, s.carry.targetPos.position) < 0.05f);
        // Vision radius: (8 - 0.5) world units over a view 12 high, less softness 0.1.
        Assert.Equal(7.5 / 12 - 0.1, s.grayscaleMaterial.GetFloat("_Radius"), 0.001);
    }

    [Fact]
    public void DropBattery_RestoresTheRangesAndTheBatteryCanBeTakenAgain()
    {
        ExampleHost host = Play.Start().Do("walk 16 0.51", "wait 30", "drop");
        ExampleScene s = host.scene;
        Assert.Null(s.carry.GetFollowObject());
        Assert.Equal(5f, s.mag.attractRange);
        Assert.Equal(5f, s.mag.repelDistance);
        Vector3 at = s.freeBattery.transform.position;
        // The body first walks away to x 10 so that the trigger pair ends; walking back onto the
        // dropped battery then starts a new one and the pickup fires again.
        host.Do("walk 10 0.51", $"walk {at.x} {at.y}");
        Assert.Same(s.freeBattery.gameObject, s.carry.GetFollowObject());
    }

    [Fact]
    public void Socket_DocksACarriedBatteryAndHandsItBackOnInteract()
    {
        ExampleHost host = Play.Start().Do("walk 16 0.51", "walk 22 0.51");
        ExampleScene s = host.scene;
        Assert.Same(s.freeBattery.gameObject, s.emptyHolder.battery);
        Assert.Null(s.carry.GetFollowObject());
        // The socket takes the battery at once but docks it only after it has moved into place,
        // which the 60-frame wait covers.
        Assert.False(s.emptyHolder.batteryDocked);
        host.Do("wait 60");
        Assert.True(s.emptyHolder.batteryDocked);
        Assert.Equal(s.emptyHolder.targetPos.position, s.freeBattery.transform.position);
        // Interact hands a docked battery back, and carrying it raises attractRange to 8 again.
        host.Do("interact");
        Assert.Null(s.emptyHolder.battery);
        Assert.Same(s.freeBattery.gameObject, s.carry.GetFollowObject());
        Assert.Equal(8f, s.mag.attractRange);
    }

    [Fact]
    public void Door_IsOpenWhilePoweredAndClosesWhenTheBatteryIsTaken()
    {
        ExampleHost host = Play.Start();
        // A shown doorVisual means a closed door, so at the start socket 1's battery keeps it
        // open.
        Assert.False(host.scene.doorVisual.activeSelf);
        host.TakeSocketBattery();
        Assert.Same(host.scene.socketBattery.gameObject, host.scene.carry.GetFollowObject());
        Assert.True(host.scene.doorVisual.activeSelf);
    }

    [Fact]
    public void Platform_IsShownOnlyWhilePowered()
    {
        ExampleHost host = Play.Start();
        Assert.False(host.scene.platformVisual.activeSelf);
        host.DockFreeBattery();
        Assert.True(host.scene.platformVisual.activeSelf);
    }

    [Fact]
    public void MagField_CapacityOneSamePolarityLightensGravity()
    {
        ExampleHost host = Play.Start().DockFreeBattery();
        Assert.True(host.scene.fieldBeam.activeSelf);
        // The body stands inside the field at x 25.5; two frames let the field's trigger messages
        // arrive.
        host.Do("walk 25.5 0.51", "wait 2");
        Assert.Equal(0.75f, host.scene.body.gravityScale);
        host.scene.freeBattery.capacity = 2; // still inside: the lightened player is now suspended
        host.Do("wait 2");
        Assert.Equal(0f, host.scene.body.gravityScale);
    }

    [Fact]
    public void Respawn_ReturnsToTheCheckpointAndResetsTheWorld()
    {
        ExampleHost host = Play.Start().Do("walk 28 0.51");
        ExampleScene s = host.scene;
        Assert.False(s.checkPointImage.activeSelf);
        Assert.False(s.checkPoint.GetComponent<BoxCollider2D>().enabled);
        Assert.Contains(AudioSource.played, p => p.clip == s.saveSound);
        host.Do("walk 16 0.51", "wait 5", "hurt 1");
        // The respawn point is the checkpoint reached at x 28, at the resting height 0.51, and the
        // battery goes back to where it began.
        Assert.Equal(new Vector2(28f, 0.51f), s.body.position);
        Assert.Null(s.carry.GetFollowObject());
        Assert.Equal(new Vector3(16f, 0.5f, 0f), s.freeBattery.transform.position);
        Assert.Equal(5f, s.mag.attractRange);
        Assert.Equal(s.deathSound, AudioSource.played.Last().clip);
    }

    [Fact]
    public void MagUpgrade_RaisesTheRangesForGoodAndIsDestroyed()
    {
        ExampleHost host = Play.Start().Do("walk 37 0.51", "wait 3");
        Assert.Equal(8f, host.scene.mag.attractRange);
        Assert.Equal(8f, host.scene.mag.repelDistance);
        Assert.True(host.scene.magUp == null);
    }

    [Fact]
    public void RoomCamera_EasesToTheNewRoomsCentre()
    {
        ExampleHost host = Play.Start();
        Transform cam = host.scene.camera.transform;
        Assert.Equal(new Vector3(10f, 6f, -10f), cam.position);
        host.Do("walk 25 0.51");
        // EaseOutQuad after one 0.02 s frame of 0.5 s: 1 - 0.96^2 of the way.
        Assert.Equal(10 + 20 * (1 - 0.96 * 0.96), cam.position.x, 0.01);
        host.Do("wait 25");
        Assert.Equal(new Vector3(30f, 6f, -10f), cam.position);
    }

    [Fact]
    public void Grayscale_SetsTheShaderWhileHeld()
    {
        ExampleHost host = Play.Start().Do("gray on");
        Material m = host.scene.grayscaleMaterial;
        Assert.Same(m, Graphics.lastBlitMaterial);
        Vector4 center = m.GetVector("_Center");
        // With the body at x 10 under the camera at x 10, WorldToViewportPoint gives x 0.5 and y
        // (0.51 − 6) / 12 + 0.5 = 0.51 / 12.
        Assert.Equal(0.5, center.x, 0.001);
        Assert.Equal(0.51 / 12, center.y, 0.001);
        // Without the battery, attractRange is 5, so the radius is (5 − 0.5) / 12 less the
        // softness 0.1.
        Assert.Equal(4.5 / 12 - 0.1, m.GetFloat("_Radius"), 0.001);
        Assert.Equal(0.1f, m.GetFloat("_Softness"));
        // The aspect ratio is the stub screen's 1000 by 600.
        Assert.Equal(1000f / 600f, m.GetFloat("_AspectRatio"));
        host.Do("gray off");
        Assert.Null(Graphics.lastBlitMaterial);
    }

    [Fact]
    public void Music_SchedulesBothLayersAndRightButtonSwapsThem()
    {
        ExampleHost host = Play.Start();
        VolumeLayerSwitch music = host.scene.music;
        double Start(AudioClip clip) => AudioSource.played.Single(p => p.clip == clip).time;
        Assert.Equal(Start(music.introA), Start(music.introB));
        // The loops are scheduled 10 s after the intros, compared to six decimal places since the
        // times are doubles.
        Assert.Equal(Start(music.introA) + 10, Start(music.loopA), 6);
        Assert.Equal(Start(music.loopA), Start(music.loopB));
        Assert.Equal((1f, 0f), (music.loopSourceA.volume, music.loopSourceB.volume));
        host.Do("right");
        // The right click moves the volume from the A layers to the B layers and plays switchSFX
        // last.
        Assert.Equal((0f, 1f), (music.introSourceA.volume, music.introSourceB.volume));
        Assert.Equal(music.switchSFX, AudioSource.played.Last().clip);
    }

    [Fact]
    public void Highlight_SwapsTheSpriteMaterialAndBack()
    {
        ExampleHost host = Play.Start();
        SpriteRenderer sprite = host.scene.sCube.GetComponent<SpriteRenderer>();
        Material original = sprite.material;
        host.Do("highlight on");
        Assert.Same(host.scene.highlightMaterial, sprite.material);
        host.Do("highlight off");
        Assert.Same(original, sprite.material);
    }

    [Fact]
    public void ForcePullVariant_PullsTowardTheClickAndRightButtonRecolours()
    {
        // Here the magnet pulls by force: after 5 frames the body is moving right faster than 1
        // and has passed x 10.1.
        ExampleHost host = Play.Start(rbVariant: true).Do("mouse 700 25", "left", "wait 5");
        Assert.True(host.scene.body.velocity.x > 1f);
        Assert.True(host.scene.body.position.x > 10.1f);
        host.Do("right");
        Assert.Equal(Polarity.S, host.scene.magRb.currentPolarity);
        Assert.Equal(Color.blue, host.scene.player.GetComponent<SpriteRenderer>().color);
        host.Do("wait 120"); // stopped by the SCube: the move is over and a left click is taken again
        Assert.False(host.scene.magRb.isMoving);
    }
}
