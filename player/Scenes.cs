// Placeholder scenes: blank objects carrying the project's scripts, wired as the game's scenes
// would be, with art (sprites, clips, meshes) as blank placeholders. UI-Scene is the hangar,
// Mission_N any mission, Demo the mission layout with the demo flag.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Effects;

public static class Scenes
{
    /// <summary>Has the engine stand-in build these scenes, and loads the named one.</summary>
    public static void Load(string name)
    {
        // Build is registered before LoadScene is called, so the builder is in place when the
        // named scene is loaded.
        Host.SceneBuilder = Build;
        Host.LoadScene(name);
    }

    /// <summary>
    /// Only exact names match. "Mission_3" builds the mission layout, but the number is not used,
    /// so every mission is the same. "Mission_" alone fails TryParse on the empty rest and only
    /// logs.
    /// </summary>
    public static void Build(string name)
    {
        if (name == "UI-Scene") Hangar();
        else if (name == "Demo") Mission(true);
        else if (name.StartsWith("Mission_") && int.TryParse(name.Substring(8), out _)) Mission(false);
        else Debug.Log("No scene named " + name);
    }

    /// <summary>
    /// SetParent with worldPositionStays false, then localPosition, puts x, y and z relative to the
    /// parent. SetActive runs last, and a child of an inactive parent stays inactive in the
    /// hierarchy.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    static T With<T>(GameObject g) where T : Component => g.AddComponent<T>();

    /// <summary>A solid object: box collider of the given size, a mesh renderer, and a body where asked.</summary>
    static GameObject Solid(string name, GameObject parent, Vector3 at, Vector3 size, float mass = 0)
    {
        var g = Obj(name, parent, at.x, at.y, at.z);
        With<BoxCollider>(g).size = size;
        With<MeshRenderer>(g);
        // A mass of 0 leaves the object without a Rigidbody. A positive mass gives a body without
        // gravity and with drag 2, so it drifts to a stop.
        if (mass > 0)
        {
            var rb = With<Rigidbody>(g);
            rb.mass = mass;
            rb.useGravity = false;
            rb.drag = 2;
        }
        return g;
    }

    static Text Label(string name, GameObject parent) => With<Text>(Obj(name, parent));
    static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);
    /// <summary>
    /// Names run from name0 to name(count-1), so Sprites("life", 101) gives life0 through life100.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();
    static GameObject SpriteObj(string name, GameObject parent, bool active = true) { var g = Obj(name, parent, 0, 0, 0, active); With<SpriteRenderer>(g); return g; }

    static ParticleSystem Particles(string name, GameObject parent, bool active = true)
    {
        var g = Obj(name, parent, 0, 0, 0, active);
        return With<ParticleSystem>(g);
    }

    /// <summary>An object that breaks: its chunks are held by kinematic bodies, their meshes hidden.</summary>
    static GameObject Fractured(string name, GameObject parent, bool active = true)
    {
        var g = Obj(name, parent, 0, 0, 0, active);
        With<FracturedObject>(g);
        // The three half-unit chunks sit at x -1, 0 and 1. Being kinematic with collisions off,
        // they stay put and touch nothing until the object breaks. Destrukce_domu turns their
        // renderers back on at that point.
        for (int i = 0; i < 3; i++)
        {
            var chunk = Solid("Chunk" + i, g, new Vector3(i - 1, 0, 0), Vector3.one * 0.5f);
            chunk.GetComponent<MeshRenderer>().enabled = false;
            var rb = With<Rigidbody>(chunk);
            rb.isKinematic = true;
            rb.detectCollisions = false;
            With<FracturedChunk>(chunk);
        }
        return g;
    }

    /// <summary>A fire: flickering light, extinguishable particles and its smoke sound.</summary>
    static GameObject Fire(string name, GameObject parent, bool active)
    {
        var g = Obj(name, parent, 0, 0, 0, active);
        With<ParticleSystem>(g);
        With<ExtinguishableParticleSystem>(g);
        With<AudioSource>(g);
        // Two hiss clips are given as extinguish sounds.
        With<SmokeParticles>(g).extinguishSounds = new[] { Clip("hiss1"), Clip("hiss2") };
        var light = Obj("FireLight", g);
        With<Light>(light);
        With<FireLight>(light);
        return g;
    }

    // ---------------------------------------------------------------- the drone

    /// <summary>The drone rig, as in the hangar and in the missions.</summary>
    static DroneObject Drone(bool inHangar, bool demo, GameObject prefabs)
    {
        // The hierarchy is container, then DroneYaw, then newDrone, and DroneObject lives on
        // newDrone. In a mission the camera follows the container and the gun sight hangs from it.
        var container = Obj(inHangar ? "HangarDrone" : "DroneContainer", null, 0, 10, -60);
        With<Animator>(container);
        var yaw = Obj("DroneYaw", container);
        var droneObj = Obj("newDrone", yaw);
        With<BoxCollider>(droneObj).size = new Vector3(4, 6, 4);
        var body = With<Rigidbody>(droneObj);
        // Kinematic with gravity off, so the drone body moves only where scripts place it.
        body.isKinematic = true;
        body.useGravity = false;
        With<AudioSource>(droneObj);
        With<LineRenderer>(droneObj).enabled = false;
        var d = With<DroneObject>(droneObj);
        d.isInHangar = inHangar;
        d.isDemo = demo;
        d.movingReduction = 1;
        d.DroneContainer = container;
        d.DroneBody = Obj("DroneBody", droneObj);
        d.aimingTargetOnMe = Obj("AimTarget", droneObj);
        d.EngineSounds = Clip("engines", 2);
        d.emptyGunSound = Clip("emptyGun");
        d.hitMeSound = Clip("hitMe");
        d.rocketSound = Clip("rocket");
        d.GunASounds = Enumerable.Range(0, 7).Select(i => Clip("gunA" + i)).ToArray();
        d.GunCSounds = Enumerable.Range(0, 4).Select(i => Clip("gunC" + i)).ToArray();

        GameObject[] consoles = new GameObject[6], engines = new GameObject[6];
        ParticleSystem[] emitters = new ParticleSystem[6];
        GameObject[][] brakes = new GameObject[6][];
        // Even i gives Left and odd i gives Right, with n = i / 2 + 1. So i 0 is Left1, i 1 is
        // Right1 and i 4 is Left3. Consoles sit at x -3 or 3 under DroneBody.
        for (int i = 0; i < 6; i++)
        {
            string side = i % 2 == 0 ? "Left" : "Right";
            int n = i / 2 + 1;
            consoles[i] = Obj(side + "EngineConsole" + n, d.DroneBody, i % 2 == 0 ? -3 : 3, 0, 0);
            engines[i] = Obj(side + "Engine" + n, consoles[i]);
            With<Nozzle>(engines[i]);
            emitters[i] = Particles(side + "Emitter" + n, consoles[i]);
            // Each brake array holds a single object.
            brakes[i] = new[] { Obj(side + "Brake" + n, consoles[i]) };
        }
        d.leftEngineConsole1 = consoles[0]; d.rightEngineConsole1 = consoles[1];
        d.leftEngineConsole2 = consoles[2]; d.rightEngineConsole2 = consoles[3];
        d.leftEngineConsole3 = consoles[4]; d.rightEngineConsole3 = consoles[5];
        d.LeftEngine1 = engines[0]; d.RightEngine1 = engines[1];
        d.LeftEngine2 = engines[2]; d.RightEngine2 = engines[3];
        d.LeftEngine3 = engines[4]; d.RightEngine3 = engines[5];
        d.leftEmitter1 = emitters[0]; d.rightEmitter1 = emitters[1];
        d.leftEmitter2 = emitters[2]; d.rightEmitter2 = emitters[3];
        d.leftEmitter3 = emitters[4]; d.rightEmitter3 = emitters[5];
        d.leftEngineGrakes1 = brakes[0]; d.rightEngineGrakes1 = brakes[1];
        d.leftEngineGrakes2 = brakes[2]; d.rightEngineGrakes2 = brakes[3];
        d.leftEngineGrakes3 = brakes[4]; d.rightEngineGrakes3 = brakes[5];

        d.CoolingObject = Obj("Cooling", d.DroneBody);
        d.CoolingObject2 = Obj("Cooling2", d.DroneBody);
        // Created at the scene root, not under the drone, 10 units ahead of the container.
        d.frontObjectPreview = Obj("FrontPreview", null, 0, 10, -50);
        d.legsContainer = Obj("Legs", d.DroneBody);
        d.frontLegs = Obj("FrontLegs", d.legsContainer);
        d.backLegs = Obj("BackLegs", d.legsContainer);
        d.smokeObject = Particles("DroneSmoke", droneObj, false).gameObject;
        d.bigNuke = Particles("BigNuke", droneObj, false).gameObject;

        // weapon containers by item id, each with a single preview copy and its position correction
        d.WeaponsIDsList = new GameObject[50];
        // All three arrays are indexed by item id, so every id in the four group lists must lie
        // between 0 and 49. An id listed twice only gets its slots overwritten.
        d.WeaponsIDsListSingles = new GameObject[50];
        d.WeaponsSinglesPositionCorrection = new Vector3[50];
        var ids = DroneObject.groupAids.Concat(DroneObject.groupBids).Concat(DroneObject.groupCids).Concat(DroneObject.groupDids);
        foreach (int id in ids)
        {
            var weapon = Obj("Weapon" + id, d.DroneBody, 0, -1, 1);
            d.WeaponsIDsList[id] = weapon;
            // Singles go under the inactive Prefabs object, so they are inactive in the hierarchy.
            d.WeaponsIDsListSingles[id] = Obj("WeaponSingle" + id, prefabs);
            d.WeaponsSinglesPositionCorrection[id] = new Vector3(0, 0.5f, 0);
        }
        // Seven A rifles and four C rifles, matching the seven gunA and four gunC sounds. All
        // start inactive.
        d.rifflesA = Enumerable.Range(0, 7).Select(i => Obj("RiffleA" + i, d.DroneBody, 0, -1, 2, false)).ToArray();
        d.rifflesC = Enumerable.Range(0, 4).Select(i => Obj("RiffleC" + i, d.DroneBody, 0, -1, 2, false)).ToArray();
        d.riffleAim = Obj("RiffleAim", droneObj, 0, -1, 1);
        d.LaserEffectEmitter1 = Particles("LaserEmitter1", d.DroneBody, false).gameObject;
        d.LaserEffectEmitter2 = Particles("LaserEmitter2", d.DroneBody, false).gameObject;
        d.LaserEffectEmitter3 = Particles("LaserEmitter3", d.DroneBody, false).gameObject;
        d.laserColors1 = new[] { Color.red, Color.white };
        d.laserColors2 = new[] { Color.green, Color.white };
        d.laserColors3 = new[] { Color.blue, Color.white };
        // The hangar drone stops here, without rockets, impact effects or a fractured object.
        if (inHangar) return d;

        // group-D rockets sit beside the drone's box; the bottom rocket is a template below it
        var rocketHit = RocketHit(prefabs);
        foreach (int id in DroneObject.groupDids)
            for (int i = 0; i < 2; i++)
                Rocket("Rocket" + id + "_" + i, d.WeaponsIDsList[id], i == 0 ? -3 : 3, rocketHit);
        // Rocket places the bottom rocket at x 0. It is then moved 4 below the body and hidden.
        d.bottomRocket = Rocket("BottomRocket", d.DroneBody, 0, rocketHit);
        d.bottomRocket.transform.localPosition = new Vector3(0, -4, 0);
        d.bottomRocket.gameObject.SetActive(false);

        // Sand takes an array of one effect, while water, tank and human each take a single
        // object.
        d.impactSand = new[] { Effect("ImpactSand", prefabs, true) };
        d.impactWater = Effect("ImpactWater", prefabs, false);
        d.impactTank = Effect("ImpactTank", prefabs, false);
        d.impactHuman = Effect("ImpactHuman", prefabs, false);
        d.MyFracturedObject = Fractured("DroneFractured", prefabs);
        return d;
    }

    static Projectile Rocket(string name, GameObject parent, float x, GameObject hitEffect)
    {
        // Mass 1 gives each rocket a floating body. Its flame starts inactive.
        var g = Solid(name, parent, new Vector3(x, 0, 0), new Vector3(0.5f, 0.5f, 2), 1);
        var p = With<Projectile>(g);
        p.effectEmitter = Particles("Flame", g, false).gameObject;
        p.myHitEffect = hitEffect;
        return p;
    }

    /// <summary>A short-lived effect: particles that stop themselves, or that face a random way and delete their object.</summary>
    static GameObject Effect(string name, GameObject prefabs, bool autoStop)
    {
        var g = Obj(name, prefabs);
        With<ParticleSystem>(g);
        // True gives an effect that stops after 1 and moves at speed 2. False gives one that picks
        // a random direction and deletes itself after 2.
        if (autoStop)
        {
            With<CFX_AutoStopLoopedEffect>(g).effectDuration = 1;
            With<CFX_Demo_Translate>(g).speed = 2;
        }
        else
        {
            With<CFX_Demo_RandomDir>(g);
            With<WFX_Demo_DeleteAfterDelay>(g).delay = 2;
        }
        return g;
    }

    /// <summary>A rocket's explosion: damages and pushes what is around.</summary>
    static GameObject RocketHit(GameObject prefabs)
    {
        // Lives under the inactive Prefabs object, with radius 5, damage 20 and a wait of 3, and
        // picks among three boom clips.
        var g = Obj("RocketHit", prefabs);
        With<AudioSource>(g);
        var e = With<explosionForce>(g);
        e.explodeSoundsBool = true;
        e.explodeSounds = new[] { Clip("boom1"), Clip("boom2"), Clip("boom3") };
        e.radius = 5;
        e.damage = 20;
        e.waitTime = 3;
        return g;
    }

    // ---------------------------------------------------------------- the hangar

    static void Hangar()
    {
        With<Camera>(Obj("Main Camera", null, 0, 12, -75));
        // Inactive holder for the drone's single weapon previews.
        var prefabs = Obj("Prefabs", null, 0, 0, 0, false);
        var h = Obj("HangarLevel");
        With<AudioSource>(h);
        var hangar = With<HangarLevel>(h);
        hangar.initSound = Clip("intro", 3);
        hangar.loopSound = Clip("loop", 10);
        hangar.debugInfo = Label("DebugInfo", h);
        hangar.coinsText = Label("Coins", h);
        hangar.scoreText = Label("Credits", h);
        hangar.price200 = Label("Price200", h);
        hangar.price600 = Label("Price600", h);
        hangar.price2000 = Label("Price2000", h);
        hangar.price4000 = Label("Price4000", h);
        // The loading dialogue, leaderboards and store all start inactive.
        hangar.loadingdialogue = Obj("Loading", null, 0, 0, 0, false);
        var boards = Obj("Leaderboards", null, 0, 0, 0, false);
        With<LeaderboardsScreen>(boards).board = Label("Board", boards);
        hangar.leaderboards = boards;
        With<StoreScreen>(Obj("Store", null, 0, 0, 0, false));

        Drone(true, false, prefabs);
        // Group counts give 29 buttons, from Upgrade_a0 to Upgrade_f0. currentItem is the index
        // within the group, so group d runs from 0 to 8.
        string[] groups = { "a", "b", "c", "d", "e", "f" };
        int[] counts = { 7, 5, 4, 9, 3, 1 };
        for (int g = 0; g < groups.Length; g++)
            for (int i = 0; i < counts[g]; i++)
            {
                var b = With<UpgradeButton>(Obj("Upgrade_" + groups[g] + i));
                b.groupType = groups[g];
                b.currentItem = i;
            }
    }

    // ---------------------------------------------------------------- a mission

    static void Mission(bool demo)
    {
        var prefabs = Obj("Prefabs", null, 0, 0, 0, false);
        var gameObj = Obj("DroneGame");
        With<AudioSource>(gameObj);
        var game = With<DroneGame>(gameObj);
        game.IsDemo = demo;
        // DroneGame.Update only hands the sight enemies within this many units of the drone.
        game.aimingDistance = 150;
        game.coinsText = Label("Coins", gameObj);
        game.scoreText = Label("Credits", gameObj);
        game.rocketsText = Label("Rockets", gameObj);
        game.rocketsBText = Label("RocketsB", gameObj);
        game.rocketLauncherButton = Obj("RocketButton");
        game.FrontBottomRocketLauncherButton = Obj("BottomRocketButton");
        game.gameOverPanel = Obj("GameOver", null, 0, 0, 0, false);
        game.missionCompletePanel = Obj("MissionComplete", null, 0, 0, 0, false);
        // Both lights start with intensity 0.
        game.explosionLight = ImpactLightObj("ExplosionLight");
        game.impactLight = ImpactLightObj("ImpactLight");
        game.bigHitSound = Clip("bigHit");
        game.smallHitSound = Clip("smallHit");
        game.waterImpactSound = Clip("waterImpact");
        game.sandImpactSound = Clip("sandImpact");

        var drone = Drone(false, demo, prefabs);
        game.Drone = drone;
        // The camera starts 15 up and follows the drone container at distance 10 and height 5.
        var cam = Obj("Main Camera", null, 0, 15, -70);
        game.mainCamera = With<Camera>(cam);
        var follow = With<SmoothFollow>(cam);
        follow.target = drone.DroneContainer.transform;
        follow.distance = 10;
        follow.height = 5;

        // Hangs from the container, 14 units ahead and 1.5 below, so it moves with the drone.
        var sight = Obj("GunSight", drone.DroneContainer, 0, -1.5f, 14);
        With<SpriteRenderer>(sight);
        var gunSight = With<GunSight>(sight);
        gunSight.gunAimed = SpriteObj("GunAimed", sight, false);
        gunSight.gunAiming = SpriteObj("GunAiming", sight);
        gunSight.myLifeSprite = SpriteObj("MyLife", sight);
        gunSight.aimingDistanceSprite = SpriteObj("AimingDistance", sight);
        gunSight.overheatingSprite = SpriteObj("Overheating", sight);
        // Counts give index ranges 0–10, 0–100, 0–50 and 0–50.
        gunSight.aimingSprites = Sprites("aiming", 11);
        gunSight.myLifeSprites = Sprites("life", 101);
        gunSight.distanceAimingSprites = Sprites("distance", 51);
        gunSight.overheatingSprites = Sprites("overheating", 51);
        // The drone's parent is DroneYaw, not the container.
        gunSight.myDroneContainer = drone.transform.parent.gameObject;
        gunSight.clippingReduction = 50;
        game.gunSight = gunSight;
        // Game and drone share this one GunSight.
        drone.gunAim = gunSight;

        // Ground and ocean are 400 by 200 boxes centred at z -100 and z 100, so they meet at z 0.
        // The moving plate copies the ground's size with a renderer only and has no collider.
        Solid("Ground", null, new Vector3(0, -0.5f, -100), new Vector3(400, 1, 200));
        var plate = Obj("MovingGround", null, 0, -0.5f, -100);
        var sub = Obj("SubPlate", plate);
        sub.transform.localScale = new Vector3(400, 1, 200);
        With<MeshRenderer>(sub);
        With<MovingGround>(plate).subPlate = sub;
        Solid("Ocean", null, new Vector3(0, -0.5f, 100), new Vector3(400, 1, 200));
        With<NahodneZmizi>(Obj("Bush", null, 30, 0, -30));
        var orbit = With<CFX_Demo_RotateCamera>(Obj("EffectsOrbit", null, 10, 20, -20));
        orbit.rotationCenter = Obj("EffectsCentre", null, 0, 0, -20).transform;

        // This one ParticleSystem is the hit effect of every turret.
        var gunHit = Effect("GunHitEffect", prefabs, false).GetComponent<ParticleSystem>();
        var enemyHit = EnemyHit(prefabs);
        var enemyRocketHit = Obj("EnemyRocketHit", prefabs);
        With<AudioSource>(enemyRocketHit);
        // Enemy rockets use this object as their hit effect, with two blast clips.
        var push = With<explosionForceNacasovani>(enemyRocketHit);
        push.explodeSoundsBool = true;
        push.explodeSounds = new[] { Clip("blast1"), Clip("blast2") };

        // The tank can move and has gun power 100.
        var tank = Enemy("enemy_tank", null, new Vector3(0, 1, -25), new Vector3(4, 2, 6), enemyHit);
        tank.CanMove = true;
        tank.myGunPower = 100;
        Turret(tank, gunHit);

        var thrower = Enemy("enemy_rocketThrower", null, new Vector3(-15, 1, -15), new Vector3(3, 2, 3), enemyHit);
        thrower.rocketThrower = true;
        thrower.hasGun = false;
        // Two rockets sit at x -0.5 and 0.5 in a container 2 above the thrower, each with an
        // inactive flame.
        thrower.rocketsContainer = Obj("Rockets", thrower.gameObject, 0, 2, 0);
        for (int i = 0; i < 2; i++)
        {
            var r = Solid("EnemyRocket" + i, thrower.rocketsContainer, new Vector3(i - 0.5f, 0, 0), new Vector3(0.5f, 0.5f, 2), 1);
            var pe = With<ProjectileEnemy>(r);
            pe.effectEmitter = Particles("Flame", r, false).gameObject;
            pe.myHitEffect = enemyRocketHit;
        }
        thrower.aimedRocketSound = Clip("rocketFly");
        Turret(thrower, gunHit);

        var soldier = Enemy("enemy_soldier", null, new Vector3(12, 1, -15), new Vector3(1, 2, 1), enemyHit);
        soldier.IAmHuman = true;
        soldier.CanMove = true;
        // Walks with walkType 1. Its SoldierAnimScript points back to the soldier.
        soldier.walkType = 1;
        soldier.myGunPower = 20;
        soldier.animatedObject = Obj("SoldierAnimated", soldier.gameObject);
        With<Animator>(soldier.animatedObject);
        With<SoldierAnimScript>(soldier.animatedObject).myOwner = soldier;
        soldier.notAnimatedObject = Obj("SoldierStill", soldier.gameObject);
        Turret(soldier, gunHit);

        var path = Obj("HeliPath", null, 0, 0, 0);
        var heli = Enemy("enemy_heli", path, new Vector3(20, 15, -15), new Vector3(4, 2, 6), enemyHit);
        // Kinematic, so the heli is not pushed by physics and flies toward finalHeliPosition under
        // script control.
        heli.GetComponent<Rigidbody>().isKinematic = true;
        heli.isHeli = true;
        heli.willHeliLookAt = true;
        heli.finalHeliPosition = new Vector3(20, 20, -10);
        Turret(heli, gunHit);

        var civilian = Enemy("civilian", null, new Vector3(-8, 1, -10), new Vector3(1, 2, 1), enemyHit);
        // isCivil keeps the civilian out of DroneGame's count of enemies to kill.
        civilian.isCivil = true;
        civilian.IAmHuman = true;
        civilian.hasGun = false;

        // The ship lies where the gun's ray through the sight meets its crew from the drone's corner
        // (x 37, z -20); the crew stand side by side, so a dead sailor hides no other.
        var ship = Solid("Ship", null, new Vector3(30, 0, 20), new Vector3(6, 2, 16));
        // Solid made no body because it got no mass, so one is added here with mass 1000.
        // Buoyancy2 keeps it afloat at its default water level of 0.
        var shipBody = With<Rigidbody>(ship);
        shipBody.mass = 1000;
        With<MeshCollider>(ship);
        With<Buoyancy2>(ship);
        var s = With<Ship>(ship);
        s.mySmokeEffects = new[] { Particles("ShipSmoke", ship, false).gameObject };
        s.myEnemiesContainer = Obj("Crew", ship, 0, 1.5f, 0);
        for (int i = 0; i < 2; i++)
        {
            // With body false, sailors get no Rigidbody and ride with the ship. They stand at x -2
            // and 2.
            var sailor = Enemy("enemy_sailor" + i, s.myEnemiesContainer, new Vector3(i * 4 - 2, 0, 0), new Vector3(1, 1, 1), enemyHit, false);
            sailor.IAmOnShip = true;
            sailor.IAmHuman = true;
        }

        // Mass 50 gives the capsule a floating body. Its fire starts off.
        var capsule = Solid("Capsule", null, new Vector3(6, 1, -30), new Vector3(2, 2, 2), 50);
        var mc = With<MetalCapsule>(capsule);
        mc.fireeffects = new[] { Fire("CapsuleFire", capsule, false) };
        mc.myHitEffects = new[] { Effect("CapsuleHit", prefabs, true) };
        mc.hitSounds = new[] { Clip("metal1"), Clip("metal2") };
        mc.MyFracturedObject = Fractured("CapsuleFractured", capsule);

        var house = Solid("House", null, new Vector3(-25, 3, -5), new Vector3(8, 6, 8));
        var dd = With<Destrukce_domu>(house);
        // Disabling the component stops only Unity's callbacks. Damage is a public method and
        // still works when called. The fractured house starts inactive until Damage shows it.
        dd.enabled = false;
        dd.MyFracturedObject = Fractured("HouseFractured", house, false);
    }

    static ImpactLight ImpactLightObj(string name)
    {
        var g = Obj(name);
        // Intensity 0 keeps the light dark until setMe is called on it.
        With<Light>(g).intensity = 0;
        return With<ImpactLight>(g);
    }

    /// <summary>An enemy's explosion: one push to the bodies around, its particles scaled.</summary>
    static GameObject EnemyHit(GameObject prefabs)
    {
        var g = Obj("EnemyHit", prefabs);
        With<ParticleSystem>(g);
        // Particles are scaled by 2, and the object deletes itself after 3.
        With<ParticleSystemMultiplier>(g).multiplier = 2;
        With<ExplosionPhysicsForce>(g);
        With<WFX_Demo_DeleteAfterDelay>(g).delay = 3;
        return g;
    }

    static Enemy Enemy(string name, GameObject parent, Vector3 at, Vector3 size, GameObject hitEffect, bool body = true)
    {
        // With body true the enemy gets mass 1000. Otherwise it has no Rigidbody.
        var g = Solid(name, parent, at, size, body ? 1000 : 0);
        // A 180° turn about y points the enemy's forward to -z, toward the drone's start at z -60.
        g.transform.localEulerAngles = new Vector3(0, 180, 0);
        With<AudioSource>(g);
        var e = With<Enemy>(g);
        e.myHitEffect = hitEffect;
        // Empty arrays are assigned instead of leaving the fields null.
        e.myHitEffectsList = new GameObject[0];
        e.explosionSounds = new AudioClip[0];
        e.explosionSound = Clip(name + "_explosion");
        e.aimedSound = Clip("aimed");
        e.fireeffect = Fire("Fire", g, false);
        // Antenna and Part sit on top, at half the height. Part has mass 10 with collisions off,
        // so it can be pushed away after a hit without touching anything first.
        e.objectsToHideAfterCollision = new[] { Obj("Antenna", g, 0, size.y / 2, 0) };
        var part = Solid("Part", g, new Vector3(0, size.y / 2, 0), Vector3.one * 0.5f, 10);
        part.GetComponent<Rigidbody>().detectCollisions = false;
        e.objectsToAddForceAfterCollision = new[] { part };
        e.MyFracturedObject = Fractured("Fractured", g);
        return e;
    }

    /// <summary>The enemy's turret: body, gun with its aiming point, flash and sight.</summary>
    static void Turret(Enemy owner, ParticleSystem hitEffect)
    {
        // Sits 1 above its owner, kinematic, rotating at speed 30. The gun is 0.5 up, its aiming
        // target 5 ahead, and its flash 2 ahead and hidden. The sight also starts hidden.
        var g = Obj("Turret", owner.gameObject, 0, 1, 0);
        var rb = With<Rigidbody>(g);
        rb.isKinematic = true;
        rb.useGravity = false;
        With<MeshCollider>(g);
        var t = With<TankTurret>(g);
        t.speedRotation = 30;
        t.gun = Obj("Gun", g, 0, 0.5f, 0);
        t.aimingTarget = Obj("AimingTarget", t.gun, 0, 0, 5);
        t.flash = Obj("Flash", t.gun, 0, 0, 2, false);
        t.mySight = SpriteObj("Sight", g, false);
        t.myHitEffect = hitEffect;
    }
}
