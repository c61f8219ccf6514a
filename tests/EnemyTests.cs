/*
 * Drives enemies, the drone, the capsule, the ship and the house through Mission_1 and the hangar.
 * It checks damage, rewards, movement, aiming and destruction. Tests reach the drone through
 * DroneGame.inst, and they find spawned effects by looking for root-level objects by name. Game
 * time is advanced with Host.Run, so the order of hits and waits in each test decides which state
 * an assertion sees. Static values such as DroneObject.COINS and Enemy.enemiesKilled are read
 * straight after the calls that change them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static DroneObject Drone => DroneGame.inst.Drone;

    static void Mission()
    {
        Play.Fresh("Mission_1");
        Host.Run(0.1f);
    }

    /// <summary>
    /// Spawned effects appear at the root of the hierarchy, so a name match with no parent tells
    /// them apart from same-named children inside prefabs.
    /// </summary>
    static bool HasCopy(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name && t.parent == null);

    [Fact]
    public void EnemyDiesOnceAndPays()
    {
        Mission();
        var tank = Play.Get<Enemy>("enemy_tank");
        Vector3 cam = Camera.main.transform.position;
        // A hit of 4 leaves the tank at 6. The Damage(20) that follows right away does not lower
        // life any further.
        tank.youHitMe(4, tank.transform.position);
        tank.Damage(20);
        Assert.Equal(6, tank.myLife);
        Host.Run(0.6f);
        // After 0.6 s the same damage and a hit of 20 destroy the tank. The kill pays one coin up
        // to 13, 5 credits, and one enemiesKilled.
        tank.Damage(20);
        tank.youHitMe(20, tank.transform.position);
        Assert.Equal((13f, 5f, 1), (DroneObject.COINS, DroneObject.CREDITS, Enemy.enemiesKilled));
        Assert.True(tank.isDestroyed && HasCopy("EnemyHit"));
        Assert.Equal("enemy_tank_explosion", tank.GetComponent<AudioSource>().lastOneShot.name);
        Assert.True(tank.fireeffect.activeSelf && !Play.Obj("Antenna").activeSelf);
        Assert.False(tank.GetComponent<Collider>().enabled || tank.GetComponent<MeshRenderer>().enabled);
        Assert.True(tank.MyFracturedObject.activeSelf);
        Assert.All(tank.MyFracturedObject.GetComponent<FracturedObject>().ListFracturedChunks, c => Assert.True(c.IsDetachedChunk));
        Assert.True(Play.Get<Light>("ExplosionLight").intensity > 0);
        Assert.NotEqual(cam, Camera.main.transform.position);
        Host.Run(0.1f);
        // The tank's Rigidbody is gone one frame-step after death, and the debris listed on it is
        // moving.
        Assert.True(tank.GetComponent<Rigidbody>() == null);
        Assert.True(tank.objectsToAddForceAfterCollision[0].GetComponent<Rigidbody>().velocity != Vector3.zero);

        var civilian = Play.Get<Enemy>("civilian");
        // Killing the civilian adds one coin but leaves enemiesKilled at 1.
        civilian.youHitMe(100, civilian.transform.position);
        Assert.Equal((14f, 1), (DroneObject.COINS, Enemy.enemiesKilled));

        var sailor = Play.Get<Enemy>("enemy_sailor0");
        sailor.Damage(100);
        // The sailor's explosion effect spawns exactly at the sailor's position.
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "EnemyHit" && t.parent == null && t.position == sailor.transform.position);

        // After resetEnemyState, the same hit of 4 brings life back down to 6 with the tank alive.
        // COINS rises to 15.
        tank.resetEnemyState();
        tank.youHitMe(4, tank.transform.position);
        Assert.Equal((6f, false, 15f), (tank.myLife, tank.isDestroyed, DroneObject.COINS));
    }

    [Fact]
    public void GroundUnitsHelisAndSoldiersMove()
    {
        Mission();
        var tank = Play.Get<Enemy>("enemy_tank");
        var heli = Play.Get<Enemy>("enemy_heli");
        var soldier = Play.Get<Enemy>("enemy_soldier");
        Vector3 tankAt = tank.transform.position;
        // By 4.6 s the tank is close to the drone. The soldier has been sent GoWalk and has its
        // static model hidden.
        Host.Run(4.6f);
        Assert.True(tank.isCloseToDrone);
        Assert.Contains("GoWalk", soldier.animatedObject.GetComponent<Animator>().triggers);
        Assert.False(soldier.notAnimatedObject.activeSelf);
        // walkingStarted is sent by hand, and sets the soldier's speed to 1.
        Play.Obj("SoldierAnimated").SendMessage("walkingStarted");
        Assert.Equal(1, soldier.mySpeed);
        Host.Run(2.5f);
        Assert.Contains("GoIddle", soldier.animatedObject.GetComponent<Animator>().triggers);
        // The message name is sent exactly as the animation event spells it. It switches the
        // soldier to aiming, shows the static model again, and stops it.
        Play.Obj("SoldierAnimated").SendMessage("iddleAterted");
        Assert.True(soldier.canSoldierStartAiming && soldier.notAnimatedObject.activeSelf && soldier.mySpeed == 0);

        Host.Run(6);
        Assert.True(Vector3.Distance(tankAt, tank.transform.position) > 1);
        // After 6 more seconds the helicopter has reached finalHeliPosition in local space and
        // faces the drone to within 1 degree.
        Assert.True(Vector3.Distance(heli.transform.localPosition, heli.finalHeliPosition) < 0.5f);
        Vector3 toDrone = Drone.transform.position - heli.transform.position;
        Assert.True(Vector3.Angle(heli.transform.forward, toDrone) < 1);
        Host.Run(8);
        Assert.NotEqual(heli.finalHeliPosition.x, heli.transform.position.x);
        // The helicopter later moves off finalHeliPosition in x but keeps the z of its starting
        // position.
        Assert.Equal(heli.myInitPosition.z, heli.transform.position.z, 2);

        // Disabling and re-enabling the tank restarts its patrol. Its direction flag flips within
        // 2.1 s.
        tank.gameObject.SetActive(false);
        tank.gameObject.SetActive(true);
        bool fwd = tank.fwd;
        Host.Run(2.1f);
        Assert.NotEqual(fwd, tank.fwd);
    }

    [Fact]
    public void TurretsAimAndFire()
    {
        Mission();
        var tank = Play.Get<Enemy>("enemy_tank");
        var sight = Play.Obj("Sight");
        // By 4.5 s the tank's sight is shown in red and its "aimed" clip is playing.
        Host.Run(4.5f);
        Assert.True(sight.activeSelf);
        Assert.Equal(Color.red.r, sight.GetComponent<SpriteRenderer>().color.r);
        var sound = tank.GetComponent<AudioSource>();
        Assert.True(sound.isPlaying && sound.clip.name == "aimed");
        Vector3 toDrone = Drone.aimingTargetOnMe.transform.position - Play.Obj("Gun").transform.position;
        // The gun points at the drone's aiming target to within 2 degrees.
        Assert.True(Vector3.Angle(Play.Obj("Gun").transform.forward, toDrone) < 2);
        Host.Run(11);
        Assert.True(DroneObject.MY_LIFE_PERCENTAGE < 100);
        Assert.True(HasCopy("GunHitEffect"));
        var thrower = Play.Get<Enemy>("enemy_rocketThrower");
        // The rocket thrower answers -1 and keeps its sight hidden, while the tank has damaged the
        // drone.
        Assert.Equal(-1, thrower.nextLaunchRocket());
        Assert.False(thrower.transform.Find("Turret").Find("Sight").gameObject.activeSelf);

        DroneGame.inst.forceGameOver();
        Host.Run(0.1f);
        // Forcing game over removes every TankTurret within 0.1 s.
        Assert.Empty(Object.FindObjectsOfType<TankTurret>());
    }

    [Fact]
    public void EnemyRocketHitsTheDroneOrEndsAtItsTarget()
    {
        Mission();
        var rockets = Play.Get<Enemy>("enemy_rocketThrower").rocketsContainer.GetComponentsInChildren<ProjectileEnemy>();
        // Both rockets get the thrower as owner before firing, since the test fires them directly
        // instead of waiting for the thrower's launch.
        rockets[0].myOwner = rockets[1].myOwner = Play.Get<Enemy>("enemy_rocketThrower");
        rockets[0].fire(Drone.transform.position);
        // The collider is off at launch and switched on by 0.55 s.
        Assert.False(rockets[0].GetComponent<Collider>().enabled);
        Host.Run(0.55f);
        Assert.True(rockets[0].GetComponent<Collider>().enabled);
        Host.Run(1.2f);
        // A single rocket hit costs the drone between 12.5 and 25 percent of its life.
        Assert.InRange(DroneObject.MY_LIFE_PERCENTAGE, 100 - 25f, 100 - 12.5f);
        Assert.True(HasCopy("EnemyRocketHit"));
        Assert.Equal("hitMe", Drone.GetComponent<AudioSource>().lastOneShot.name);

        // This target is away from the drone, so the rocket ends exactly on it and hides its mesh.
        // Both rockets are destroyed within about 3 s after that.
        rockets[1].fire(new Vector3(-40, 1, -15));
        Host.Run(1.7f);
        Assert.Equal(new Vector3(-40, 1, -15), rockets[1].transform.position);
        Assert.False(rockets[1].GetComponent<MeshRenderer>().enabled);
        Host.Run(3.1f);
        Assert.True(rockets[0] == null && rockets[1] == null);
    }

    [Fact]
    public void DroneIsDestroyedFallsAndExplodes()
    {
        Mission();
        Host.Run(0.5f);
        // Coins are set to a known 100 so the death penalty can be read off: 100 drops to 90.
        DroneObject.COINS = 100;
        // Each Hit(400) removes half of the drone's life. The first leaves 50 percent and the
        // life50 sprite, and the second destroys the drone.
        Drone.Hit(400);
        Assert.Equal(50, DroneObject.MY_LIFE_PERCENTAGE);
        Assert.Equal("life50", Play.Get<SpriteRenderer>("MyLife").sprite.name);
        Drone.Hit(400);
        Assert.Equal((90f, "90"), (DroneObject.COINS, Play.Text("Coins")));
        Assert.True(Play.Obj("DroneSmoke").activeSelf);
        Host.Run(1);
        // The drone's movement is stopped after the fall starts. Three seconds later the game is
        // over and the drone has been swapped for a root-level DroneFractured with every chunk
        // detached.
        Drone.stopGoing();
        Host.Run(3);
        Assert.True(DroneGame.isGameOver && Play.Obj("GameOver").activeSelf);
        Assert.False(Drone.gameObject.activeSelf);
        var burst = Object.FindObjectsOfType<FracturedObject>().Single(f => f.name == "DroneFractured" && f.transform.parent == null);
        Assert.All(burst.ListFracturedChunks, c => Assert.True(c.IsDetachedChunk));
        Assert.Empty(Object.FindObjectsOfType<TankTurret>());

        // resetLife shows the drone again, makes it DroneObject.inst, and clears destroyingme.
        Drone.resetLife();
        Assert.True(Drone.gameObject.activeSelf && DroneObject.inst == Drone && !Drone.destroyingme);
    }

    /// <summary>Flies the drone right and up to its corner nearest the ship, where the sight locks on the crew.</summary>
    static void FlyToTheShip()
    {
        // goRight and goUp are held together for 10 s, then released and given 4 s to settle.
        Drone.goRight();
        Drone.goUp();
        Host.Run(10);
        Drone.stopGoing();
        Host.Run(4);
    }

    [Fact]
    public void KillingEveryEnemyCompletesTheMission()
    {
        Play.Fresh("UI-Scene");
        // The mission is started from the hangar, not loaded straight, so the flow from hangar to
        // game is covered.
        Play.Get<HangarLevel>("HangarLevel").PlayMission(1);
        Host.Run(2.5f);
        Host.PressKey(KeyCode.Space);
        // The drone survives 12 s after Space is pressed. The flight to the ship then completes
        // mission 1.
        Host.Run(12);
        Assert.False(DroneGame.isGameOver);
        FlyToTheShip();
        Host.Run(1);
        Assert.True(DroneGame.IsMissionCompleted(1) && Play.Obj("MissionComplete").activeSelf);
        Scenes.Load("UI-Scene");
        // Once mission 1 is completed, PlayScene1 loads Mission_2.
        Play.Get<HangarLevel>("HangarLevel").PlayScene1();
        Host.Run(0.02f);
        Assert.Equal("Mission_2", Host.CurrentScene);
    }

    [Fact]
    public void CapsuleBreaksOnce()
    {
        Mission();
        var capsule = Play.Get<MetalCapsule>("Capsule");
        // Damage straight after load does not destroy the capsule, and neither does Damage after
        // its first hit.
        capsule.Damage(100);
        Assert.False(capsule.destroyed);
        Host.Run(2);
        // A hit after 2 s lowers life below 5 and spawns CapsuleHit.
        capsule.youHitMe(capsule.transform.position);
        float life = capsule.myLife;
        Assert.True(life < 5 && HasCopy("CapsuleHit"));
        capsule.Damage(100);
        Assert.False(capsule.destroyed);
        var tank = Play.Obj("enemy_tank");
        // The tank is put 2.5 units to the right. Within 0.6 s the capsule's life falls further.
        tank.transform.position = capsule.transform.position + Vector3.right * 2.5f;
        Host.Run(0.6f);
        Assert.True(capsule.myLife < life);
        // Two random rocket hits destroy the capsule. That turns off its collider and fire and
        // detaches every chunk.
        capsule.RandomRocketHit();
        capsule.RandomRocketHit();
        Assert.True(capsule.destroyed);
        Assert.False(capsule.GetComponent<Collider>().enabled || capsule.fireeffects[0].activeSelf);
        var chunks = capsule.MyFracturedObject.GetComponent<FracturedObject>().ListFracturedChunks;
        Assert.All(chunks, c => Assert.True(c.IsDetachedChunk));
        Host.Run(0.1f);
        // The chunks are rendered 0.1 s after the break, and the capsule object is gone 4 s later.
        Assert.All(chunks, c => Assert.True(c.GetComponent<MeshRenderer>().enabled));
        Host.Run(4);
        Assert.True(capsule == null);
    }

    [Fact]
    public void ShipSinksOnceItsCrewIsOut()
    {
        Play.Fresh("UI-Scene");
        // The weapon is picked in UI-Scene before Mission_1 is loaded.
        DroneObject.SelectedWeaponD = 0;
        Scenes.Load("Mission_1");
        var ship = Play.Obj("Ship");
        Host.Run(5);
        // After 5 s the ship floats within 0.3 of y = 0.
        Assert.InRange(ship.transform.position.y, -0.3f, 0.3f);
        // Enemies not on the ship are turned off, so only the crew remains for the flight to the
        // ship.
        foreach (var e in Object.FindObjectsOfType<Enemy>().Where(e => !e.IAmOnShip)) e.gameObject.SetActive(false);
        FlyToTheShip();
        // Keypad1 fires at the crew. Two seconds later buoyancy is inactive, smoke is shown, and
        // the box collider has given way to the mesh collider.
        Host.PressKey(KeyCode.Keypad1);
        Host.Run(2);
        Assert.True(ship.GetComponent<Buoyancy2>().inactive && Play.Obj("ShipSmoke").activeSelf);
        Assert.False(ship.GetComponent<BoxCollider>().enabled);
        Assert.True(ship.GetComponent<MeshCollider>().enabled);
        Host.Run(3);
        // Three seconds after that the ship is below y = -5 and rolled about z.
        Assert.True(ship.transform.position.y < -5);
        Assert.NotEqual(0, ship.transform.localEulerAngles.z);
    }

    [Fact]
    public void HouseBreaksFromExplosions()
    {
        Mission();
        var house = Play.Get<Destrukce_domu>("House");
        // A rocket blast 4 units above the house costs it 20 life and leaves 80.
        Object.Instantiate(Play.Obj("RocketHit"), house.transform.position + Vector3.up * 4, Quaternion.identity);
        Host.Run(0.1f);
        Assert.Equal(80, house.life);
        // Damage of 80 breaks the house into visible detached chunks and hides its mesh.
        house.Damage(80);
        Assert.False(house.GetComponent<MeshRenderer>().enabled);
        Assert.True(house.MyFracturedObject.activeSelf);
        Assert.All(house.MyFracturedObject.GetComponent<FracturedObject>().ListFracturedChunks, c => Assert.True(c.IsDetachedChunk && c.GetComponent<MeshRenderer>().enabled));
        // A ray dropped 3 units to the side of the house now reaches Ground.
        Assert.True(Physics.Raycast(new Ray(house.transform.position + new Vector3(3, 10, 0), Vector3.down), out RaycastHit hit));
        Assert.Equal("Ground", hit.collider.name);
        house.MyFracturedObject.SetActive(false);
        // Once the house has broken, more damage does not turn the hidden fractured object back
        // on.
        house.Damage(80);
        Assert.False(house.MyFracturedObject.activeSelf);
    }
}
