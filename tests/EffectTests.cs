/*
 * Checks the effect scripts in Mission_1 by spawning effect prefabs at chosen offsets from scene
 * objects. The game is then advanced with Host.Run in short steps, so each assertion looks at one
 * moment of an effect's life. Every test except SceneHelpers starts with Mission, so its timings
 * count from the same 0.1 s warm-up. The scene is the only state the tests share.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Effects;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Instantiates the scene object found by Play.Obj, which serves as the prefab, at the given
    /// point with no rotation.
    /// </summary>
    static GameObject Spawn(string prefab, Vector3 at) => (GameObject)Object.Instantiate(Play.Obj(prefab), at, Quaternion.identity);

    /// <summary>
    /// Reloads Mission_1 and lets it run 0.1 s, so scene scripts have started before a test spawns
    /// anything.
    /// </summary>
    static void Mission()
    {
        Play.Fresh("Mission_1");
        Host.Run(0.1f);
    }

    [Fact]
    public void ExplosionForceDamagesAndPushesInTurn()
    {
        Mission();
        var tank = Play.Get<Enemy>("enemy_tank");
        // Spawns the blast 2 units above the tank, so the tank lies inside the explosion's reach.
        var blast = Spawn("RocketHit", tank.transform.position + Vector3.up * 2);
        var boom = blast.GetComponent<explosionForce>();
        // Records the first sound before the blast has played anything. After one frame, the clip
        // played differs from this one but matches the new first element, so the sound list has
        // changed order.
        var before = boom.explodeSounds[0];
        Host.Run(0.02f);
        var audio = blast.GetComponent<AudioSource>();
        Assert.NotEqual(before, audio.lastOneShot);
        Assert.Equal(audio.lastOneShot, boom.explodeSounds[0]);
        Assert.InRange(audio.pitch, 0.9f, 1f);
        Host.Run(0.5f);
        // Half a second on, the tank's life has dropped below zero, to -10, and its listed debris
        // has been pushed upward.
        Assert.Equal(-10, tank.myLife);
        Assert.True(tank.objectsToAddForceAfterCollision[0].GetComponent<Rigidbody>().velocity.y > 0);
        Host.Run(3);
        Assert.True(blast == null);

        // A second blast at the rocket thrower, followed by removing Ground, checks that the
        // thrower is still destroyed once the ground under it is gone.
        var thrower = Play.Get<Enemy>("enemy_rocketThrower");
        Spawn("RocketHit", thrower.transform.position + Vector3.up * 2);
        Host.Run(0.02f);
        Object.Destroy(Play.Obj("Ground"));
        Host.Run(0.5f);
        Assert.True(thrower.isDestroyed);
    }

    [Fact]
    public void TimedExplosionOnlyPushes()
    {
        Mission();
        // The capsule is left for 2 s before the blast. Its life of 5 afterwards shows that the
        // timed explosion pushed it without doing damage.
        var capsule = Play.Get<MetalCapsule>("Capsule");
        Host.Run(2);
        // The blast sits 2 units to the left, so a positive x velocity means the capsule was
        // pushed away from it.
        Spawn("EnemyRocketHit", capsule.transform.position + Vector3.left * 2);
        Host.Run(0.02f);
        Assert.True(capsule.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.Equal(5, capsule.myLife);
    }

    [Fact]
    public void PhysicsExplosionScalesWithItsMultiplier()
    {
        Mission();
        var capsule = Play.Obj("Capsule");
        // The blast is placed 1 unit below and 15 units behind the capsule in z. A push away from
        // it therefore has positive y and z.
        var blast = Spawn("EnemyHit", capsule.transform.position + new Vector3(0, -1, -15));
        var ps = blast.GetComponent<ParticleSystem>();
        Host.Run(0.02f);
        Assert.Equal((2f, 10f, 7.5f), (ps.startSize, ps.startSpeed, ps.startLifetime));
        Assert.True(ps.isPlaying);
        // After the first frame the particle system is set up but no force has been applied yet.
        // The push shows up a frame later and then slows down.
        Assert.Equal(Vector3.zero, capsule.GetComponent<Rigidbody>().velocity);
        Host.Run(0.02f);
        Vector3 v = capsule.GetComponent<Rigidbody>().velocity;
        Assert.True(v.z > 0 && v.y > 0);
        Host.Run(0.1f);
        Assert.True(capsule.GetComponent<Rigidbody>().velocity.magnitude < v.magnitude);
    }

    [Fact]
    public void ImpactLightFlashesAndFades()
    {
        Mission();
        var light = Play.Get<ImpactLight>("ImpactLight");
        // The position given comes back with y raised by 2 (1,2,3 becomes 1,4,3). Range is set to
        // 50 and intensity to 10.
        light.setMe(new Vector3(1, 2, 3), 0.5f);
        Assert.Equal((new Vector3(1, 4, 3), 50f, 10f), (light.transform.position, light.MainLight.range, light.MainLight.intensity));
        Host.Run(0.3f);
        // Calling setMe again with 0.3 restarts the flash. About 0.26 s later intensity is partway
        // down, between 4 and 6, and after another 0.26 s it is zero.
        light.setMe(Vector3.zero, 0.3f);
        Host.Run(0.26f);
        Assert.InRange(light.MainLight.intensity, 4f, 6f);
        Host.Run(0.26f);
        Assert.Equal(0, light.MainLight.intensity);
    }

    [Fact]
    public void FiresFlickerUntilExtinguished()
    {
        Mission();
        var fire = Play.Get<MetalCapsule>("Capsule").fireeffects[0];
        fire.SetActive(true);
        Host.Run(0.1f);
        var flame = fire.GetComponentInChildren<FireLight>();
        var light = flame.GetComponent<Light>();
        float i0 = light.intensity;
        Vector3 p0 = flame.transform.localPosition;
        Host.Run(0.3f);
        Assert.NotEqual(i0, light.intensity);
        Assert.NotEqual(p0, flame.transform.localPosition);
        // The flame flickers around one unit above its parent and stays within 0.87 of that point.
        Assert.InRange(Vector3.Distance(flame.transform.localPosition, Vector3.up), 0, 0.87f);
        flame.Extinguish();
        fire.GetComponent<ExtinguishableParticleSystem>().Extinguish();
        // Intensity is sampled after Extinguish. An unchanged value 0.3 s later shows the flicker
        // has stopped, along with the light being disabled and emission switched off.
        i0 = light.intensity;
        Host.Run(0.3f);
        Assert.False(light.enabled);
        Assert.Equal(i0, light.intensity);
        Assert.False(fire.GetComponent<ParticleSystem>().enableEmission);
        var smoke = fire.GetComponent<AudioSource>();
        Assert.True(smoke.isPlaying && smoke.clip.name.StartsWith("hiss"));
    }

    [Fact]
    public void ShortLivedEffects()
    {
        Mission();
        var sand = Spawn("ImpactSand", Vector3.zero);
        Host.Run(0.02f);
        // The impact is given a random yaw but no pitch.
        Assert.InRange(sand.transform.eulerAngles.y, 0, 360);
        Assert.Equal(0, sand.transform.eulerAngles.x);
        Vector3 p0 = sand.transform.position;
        sand.GetComponent<ParticleSystem>().Play();
        Host.Run(0.5f);
        // Within half a second of Play, the effect has moved about 1 unit (compared to one decimal
        // place). By 1.1 s both the particles and the mover have stopped.
        Assert.Equal(1, Vector3.Distance(p0, sand.transform.position), 1);
        Assert.True(sand.GetComponent<ParticleSystem>().isPlaying);
        Host.Run(0.6f);
        Assert.False(sand.GetComponent<ParticleSystem>().isPlaying || sand.GetComponent<CFX_Demo_Translate>().enabled);

        var water = Spawn("ImpactWater", Vector3.zero);
        float yaw = water.transform.eulerAngles.y;
        // The water impact gets a nonzero yaw that stays fixed for its whole life. The object is
        // gone somewhere between 1.9 s and 2.1 s.
        Assert.NotEqual(0, yaw);
        Host.Run(1.9f);
        Assert.True(water != null && water.transform.eulerAngles.y == yaw);
        Host.Run(0.2f);
        Assert.True(water == null);

        var orbit = Play.Obj("EffectsOrbit").transform;
        float r = Vector3.Distance(orbit.position, Play.Obj("EffectsCentre").transform.position);
        Vector3 o0 = orbit.position;
        Host.Run(1);
        Assert.NotEqual(o0, orbit.position);
        // The orbiting object moves, but its distance from EffectsCentre stays the same to two
        // decimals.
        Assert.Equal(r, Vector3.Distance(orbit.position, Play.Obj("EffectsCentre").transform.position), 2);
    }

    [Fact]
    public void SceneHelpers()
    {
        Play.Fresh("Mission_1");
        // Runs without the Mission warm-up so that the bounds line logged at scene start can be
        // checked right away.
        Assert.Contains(Host.Log, l => l.StartsWith("r.bounds: Center: (0.00, -0.50, -100.00)"));
        var bush = Play.Obj("Bush");
        // Sixty copies are added to the original Bush. After one frame only 30 to 50 remain by
        // that name.
        for (int i = 0; i < 60; i++) Object.Instantiate(bush);
        Host.Run(0.02f);
        int shown = Object.FindObjectsOfType<Transform>().Count(t => t.name == "Bush");
        Assert.InRange(shown, 30, 50);

        var cam = Camera.main.transform;
        var target = Play.Obj("DroneContainer").transform;
        Host.Run(3);
        // After 3 s the main camera sits at the point (0, 5, -10) in the drone container's space,
        // looking at it.
        Assert.True(Vector3.Distance(cam.position, target.TransformPoint(0, 5, -10)) < 1);
        Assert.True(Vector3.Angle(cam.forward, target.position - cam.position) < 1);
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.02f);
        Assert.True(Host.QuitRequested);
        // Cleared so the quit flag does not carry over into later checks.
        Host.QuitRequested = false;

        var soldier = Play.Get<Enemy>("enemy_soldier");
        // With fireevt cleared, walkingStarted leaves the soldier at speed 0. When the flag is not
        // touched, the same message sets speed to 1.
        Play.Get<SoldierAnimScript>("SoldierAnimated").fireevt = false;
        Play.Obj("SoldierAnimated").SendMessage("walkingStarted");
        Assert.Equal(0, soldier.mySpeed);
    }
}
