/*
 * Plays whole mission scenes through Host, advancing time with Host.Run, and checks visible
 * results: HUD sprites and texts, active objects, transforms, enemy life and the last sound
 * played. Each test starts by calling Mission, which reloads the UI scene through Play.Fresh,
 * writes the four loadout slots into DroneObject's static fields, then loads the mission scene.
 * Key presses and drone commands are usually followed by a Run before checking. Tests also edit
 * scene objects directly, such as positions, life values and active flags, to set up each case.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// This is a property, so it is read again on every access and always points at the drone of
    /// the most recently loaded scene.
    /// </summary>
    static DroneObject Drone => DroneGame.inst.Drone;

    /// <summary>A fresh Mission_1 with the given loadout (group A to D items, -1 for none).</summary>
    static void Mission(int a = 0, int b = -1, int c = -1, int d = -1, string scene = "Mission_1")
    {
        Play.Fresh("UI-Scene");
        (DroneObject.SelectedWeaponA, DroneObject.SelectedWeaponB, DroneObject.SelectedWeaponC, DroneObject.SelectedWeaponD) = (a, b, c, d);
        Scenes.Load(scene);
    }

    [Fact]
    public void StartShowsLifeLoadoutAndRockets()
    {
        // Slot a keeps its default of 0. With d = 0 and b = 1 the HUD shows "2" top rockets and
        // "4" bottom rockets.
        Mission(d: 0, b: 1);
        Assert.False(DroneGame.isGameOver);
        Host.Run(0.6f);
        Assert.Equal("life100", Play.Get<SpriteRenderer>("MyLife").sprite.name);
        Assert.True(Play.Obj("Weapon1").activeSelf && Play.Obj("Weapon10").activeSelf && Play.Obj("Weapon41").activeSelf);
        Assert.False(Play.Obj("Weapon2").activeSelf || Play.Obj("Weapon21").activeSelf || Play.Obj("Cooling").activeSelf);
        Assert.True(Play.Obj("LeftEngineConsole1").activeSelf && !Play.Obj("LeftEngineConsole2").activeSelf);
        Assert.Equal(("2", "4"), (Play.Text("Rockets"), Play.Text("RocketsB")));
        Assert.True(Play.Obj("RocketButton").activeSelf);

        // With the default loadout d is -1, so there are no rockets, the button is hidden and the
        // count reads "0".
        Mission();
        Host.Run(0.1f);
        Assert.False(Play.Obj("RocketButton").activeSelf);
        Assert.Equal("0", Play.Text("Rockets"));
    }

    [Fact]
    public void FlyingWithinBounds()
    {
        Mission();
        Host.Run(0.5f);
        var container = Play.Obj("DroneContainer").transform;
        float y0 = Drone.transform.position.y;
        Drone.goRight();
        Host.Run(2);
        Assert.True(container.position.x > 1);
        Assert.True(Drone.leftEngineSpeed > Drone.baseRotorSpeed && Drone.leftEmitter1.startSpeed > 10);
        Assert.NotEqual(0, Play.Obj("DroneBody").transform.localEulerAngles.z);
        Assert.NotEqual(Quaternion.identity, Play.Obj("LeftBrake1").transform.localRotation);
        // Twenty more seconds is enough to reach the right edge. The check shows x is held at maxX
        // (to 3 decimals) rather than going past it.
        Host.Run(20);
        Assert.Equal(Drone.maxX, container.position.x, 3);
        Assert.NotEqual(y0, Drone.transform.position.y);

        Drone.stopGoing();
        // The first 3 seconds let the drone settle. The second reading must match the first, so
        // the drone has stopped drifting.
        Host.Run(3);
        float x = container.position.x;
        Host.Run(1);
        Assert.Equal(x, container.position.x, 3);

        Drone.goDown();
        Host.Run(30);
        Assert.Equal(Drone.minZ, container.position.z, 3);
    }

    /// <summary>
    /// Holds a key for the given time and releases it. The extra 0.02 s lets the release be
    /// processed before the caller's checks.
    /// </summary>
    static void Fire(KeyCode key, float seconds)
    {
        Host.PressKey(key);
        Host.Run(seconds);
        Host.ReleaseKey(key);
        Host.Run(0.02f);
    }

    /// <summary>
    /// This reads the AudioSource on DroneGame. The gatling test instead reads the drone's own
    /// AudioSource.
    /// </summary>
    static AudioClip LastSound => DroneGame.inst.GetComponent<AudioSource>().lastOneShot;

    [Fact]
    public void MainGunHitsTheLockedEnemy()
    {
        Mission();
        Host.Run(2.1f);
        var tank = Play.Get<Enemy>("enemy_tank");
        Host.PressKey(KeyCode.Space);
        Host.Run(0.3f);
        Assert.True(Play.Obj("RiffleA0").activeSelf);
        // The tank starts with 10 life (see the last check of the gatling test). So 0.3 s of fire
        // must take off 1 to 8 points and leave the tank alive.
        Assert.InRange(tank.myLife, 2, 9);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "ImpactTank" && p.transform.parent == null);
        Assert.True(Play.Get<Light>("ImpactLight").intensity > 0);
        Assert.Equal("overheating0", Play.Get<SpriteRenderer>("Overheating").sprite.name);
        Host.ReleaseKey(KeyCode.Space);
        Host.Run(0.1f);
        Assert.False(Play.Obj("RiffleA0").activeSelf);
    }

    [Fact]
    public void MainGunHitsCapsulesHousesGroundAndOcean()
    {
        Mission();
        Host.Run(2.1f);
        var tank = Play.Obj("enemy_tank").transform;
        // Objects placed at the midpoint between the aim point and the tank sit in the line of
        // fire.
        Vector3 between = Vector3.Lerp(Drone.riffleAim.transform.position, tank.position, 0.5f);
        var capsule = Play.Get<MetalCapsule>("Capsule");
        capsule.transform.position = between;
        Fire(KeyCode.Space, 0.2f);
        Assert.True(capsule.myLife < 5);
        // Each target is moved out of the way after its check so it does not block the next shot.
        capsule.transform.position = new Vector3(0, 50, 0);

        var house = Play.Get<Destrukce_domu>("House");
        house.transform.position = between;
        Fire(KeyCode.Space, 0.2f);
        Assert.True(house.enabled && house.life < 100);
        house.transform.position = new Vector3(0, 50, 50);

        // With the tank lowered by 5, the shot lands on the ground and plays sandImpact.
        tank.position += Vector3.down * 5;
        Host.Run(1);
        Fire(KeyCode.Space, 0.2f);
        Assert.Equal("sandImpact", LastSound.name);

        // With every enemy disabled, the shot lands on the water and plays waterImpact.
        foreach (var e in Object.FindObjectsOfType<Enemy>()) e.gameObject.SetActive(false);
        Host.Run(2);
        Fire(KeyCode.Space, 0.2f);
        Assert.Equal("waterImpact", LastSound.name);
    }

    [Fact]
    public void LaserGunDrawsItsBeam()
    {
        Mission(a: 5);
        Host.Run(2.1f);
        Host.PressKey(KeyCode.Space);
        Host.Run(0.2f);
        var laser = Drone.GetComponent<LineRenderer>();
        Assert.True(laser.enabled);
        Assert.Equal(Color.green, laser.startColor);
        Assert.True(Play.Obj("LaserEmitter2").activeSelf);
        Host.Run(0.1f);
        // The beam's second point has to end within 4 units of the tank.
        Assert.True(Vector3.Distance(laser.positions[1], Play.Obj("enemy_tank").transform.position) < 4);
    }

    [Fact]
    public void GatlingOverheatsAndNeedsAGun()
    {
        Mission(c: 1);
        Host.Run(2.1f);
        var tank = Play.Get<Enemy>("enemy_tank");
        // Raising life to 1000 keeps the tank alive so total damage can be measured. Over 0.5 s
        // the damage must be 20 to 40.
        tank.myLife = 1000;
        Host.PressKey(KeyCode.Keypad0);
        Host.Run(0.5f);
        Assert.True(Play.Obj("RiffleC1").activeSelf);
        Assert.InRange(1000 - tank.myLife, 5 * 4, 10 * 4);
        // The key is still held here. After 4 more seconds the gun has stopped and played
        // emptyGun.
        Host.Run(4);
        Assert.False(Play.Obj("RiffleC1").activeSelf);
        Assert.Equal("emptyGun", Drone.GetComponent<AudioSource>().lastOneShot.name);

        // The default loadout has c = -1, so Keypad0 activates no gun and the tank keeps its 10
        // life.
        Mission();
        Host.Run(2.1f);
        Fire(KeyCode.Keypad0, 0.5f);
        Assert.DoesNotContain(Drone.rifflesA.Concat(Drone.rifflesC), r => r.activeSelf);
        Assert.Equal(10, Play.Get<Enemy>("enemy_tank").myLife);
    }

    [Fact]
    public void RocketsHitAndRefill()
    {
        Mission(d: 0);
        Host.Run(2.1f);
        var tank = Play.Get<Enemy>("enemy_tank");
        var soldier = Play.Get<Enemy>("enemy_soldier");
        // The soldier is placed 3 units from the tank so one rocket hits the tank directly and
        // catches the soldier nearby. The tank loses exactly 200, and the soldier loses 20 to 60.
        soldier.transform.position = tank.transform.position + new Vector3(3, 0, 0);
        tank.myLife = soldier.myLife = 1000;
        Fire(KeyCode.Keypad1, 0.02f);
        Assert.Equal("1", Play.Text("Rockets"));
        Host.Run(2);
        Assert.Equal(800, tank.myLife);
        Assert.InRange(soldier.myLife, 940, 980);
        Assert.Equal("bigHit", LastSound.name);

        Fire(KeyCode.Keypad1, 0.02f);
        Assert.Equal("0", Play.Text("Rockets"));
        Assert.False(Play.Obj("RocketButton").activeSelf);
        // launchRocket is checked right away, without a Run, so the refill and launch take effect
        // at once.
        Drone.refill4Rockets();
        Drone.launchRocket();
        Assert.True(Play.Obj("RocketButton").activeSelf);
        Assert.Equal("1", Play.Text("Rockets"));
    }

    [Fact]
    public void BottomRocketsRunOut()
    {
        Mission(b: 0);
        Host.Run(2.1f);
        // With b = 0 the count drops by one per launch, first to "1" and then to "0", after which
        // the button is hidden.
        Drone.launchRocketBottom();
        Assert.Equal("1", Play.Text("RocketsB"));
        Host.Run(2);
        Assert.True(Play.Get<Enemy>("enemy_tank").isDestroyed);
        Drone.launchRocketBottom();
        Assert.Equal("0", Play.Text("RocketsB"));
        Assert.False(Play.Obj("BottomRocketButton").activeSelf);
    }

    [Fact]
    public void SightLocksOnAndTurnsTheDrone()
    {
        Mission();
        var soldier = Play.Obj("enemy_soldier").transform;
        // The soldier is moved off to the side. After 4 s the sight has locked on and turned
        // DroneYaw to 60 to 67 degrees.
        soldier.position = new Vector3(20, 1, -50);
        Host.Run(4);
        var sight = Play.Get<GunSight>("GunSight");
        Assert.Equal("enemy_soldier", sight.MyTarget.name);
        Assert.True(Play.Obj("GunAimed").activeSelf);
        Assert.Equal("aiming10", Play.Get<SpriteRenderer>("GunAiming").sprite.name);
        Assert.NotEqual("distance0", Play.Get<SpriteRenderer>("AimingDistance").sprite.name);
        Assert.InRange(Play.Obj("DroneYaw").transform.localEulerAngles.y, 60, 67);

        // With dynamic aiming off, the yaw returns to 0 within 2 seconds.
        sight.dynamicAiming = false;
        Host.Run(2);
        Assert.Equal(0, Play.Obj("DroneYaw").transform.localEulerAngles.y, 1);

        foreach (var e in Object.FindObjectsOfType<Enemy>()) e.gameObject.SetActive(false);
        Host.Run(1.5f);
        Assert.Null(sight.MyTarget);
        // With no enemies left, the target is cleared and the sight returns to its rest offset.
        Assert.Equal(new Vector3(0, -1.5f, 14), sight.transform.localPosition);
        Assert.False(Play.Obj("GunAimed").activeSelf);
    }

    [Fact]
    public void DemoPreparesAndFliesOut()
    {
        Mission(scene: "Demo");
        Host.Run(0.1f);
        Assert.Equal(1, Drone.leftEngineSpeed);
        Assert.False(Drone.leftEmitter1.enableEmission);
        Assert.Equal(325, Play.Obj("LeftBrake1").transform.localEulerAngles.x, 1);
        var container = Play.Obj("DroneContainer").transform;
        // In the demo, steering leaves the container at x = 0.
        Drone.goLeft();
        Host.Run(1);
        Assert.Equal(0, container.position.x);

        // Engines and the gomove trigger are checked after 3.1 s. The leg angles of 40 and 340 are
        // checked 5 s later.
        Drone.animateFlyout();
        Host.Run(3.1f);
        Assert.Contains("gomove", container.GetComponent<Animator>().triggers);
        Assert.True(Drone.leftEmitter1.enableEmission && Drone.leftEngineSpeed > 5);
        Host.Run(5);
        Assert.Equal(40, Play.Obj("BackLegs").transform.localEulerAngles.x, 1);
        Assert.Equal(340, Play.Obj("FrontLegs").transform.localEulerAngles.x, 1);

        Play.Obj("BackLegs").transform.localEulerAngles = Vector3.zero;
        Drone.leftEmitter1.enableEmission = false;
        // No Run comes before the checks, so the reset restores leg angles and emission
        // immediately.
        Drone.resetDemoAnimations();
        Assert.Equal(40, Play.Obj("BackLegs").transform.localEulerAngles.x, 1);
        Assert.True(Drone.leftEmitter1.enableEmission);
    }
}
