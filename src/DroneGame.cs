/*
 * Runs one mission's loop around a single instance that Awake publishes in inst, where scripts
 * such as Destrukce_domu reach its light and sound helpers. Start resets every Enemy and counts
 * the non-civil ones as the goal, then fills the texts and, one frame later, the rocket counters.
 * Each Update hands the gun sight the nearest live enemy in range. It also saves and shows
 * completion once the static kill count reaches the goal. isGameOver is static and shared, and
 * forceGameOver sets it too, which blocks the completion check afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Mission controller, one in each mission scene. Hands the gun sight its target, keeps the texts,
/// lights and hit sounds, and ends the mission: game over, or completed once every enemy that
/// counts as a kill is destroyed.
/// </summary>
public class DroneGame : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened DroneGame.
    /// </summary>
    public static DroneGame inst;
    /// <summary>
    /// Statics outlive a scene, so Awake resets this for each new mission.
    /// </summary>
    public static bool isGameOver = false;
    public static int currentGameLevel = 1;
    public static int maxGameLevel = 13;
    public static string missionPrefsPreString = "mission";

    public DroneObject Drone;
    public Camera mainCamera;
    public GunSight gunSight;
    public float aimingDistance = 100f;
    public bool IsDemo = false;
    public float minxGlob = -60f;
    public float maxxGlob = 60f;
    public GameObject rocketLauncherButton;
    public GameObject FrontBottomRocketLauncherButton;

    public Text coinsText;
    public Text scoreText;
    public Text rocketsText;
    public Text rocketsBText;
    public GameObject gameOverPanel;
    public GameObject missionCompletePanel;
    public ImpactLight explosionLight;
    public ImpactLight impactLight;

    public AudioClip bigHitSound;
    public AudioClip smallHitSound;
    public AudioClip waterImpactSound;
    public AudioClip sandImpactSound;

    private AudioSource soundPlayer;
    private int enemiesToKill;

    public static bool IsMissionCompleted(int level)
    {
        // The key joins the prefix and the level, so level 3 reads "mission3". A missing key
        // returns 0, which counts as not completed.
        return PlayerPrefs.GetFloat(missionPrefsPreString + level.ToString(), 0) > 0;
    }

    void Awake()
    {
        inst = this;
        isGameOver = false;
    }

    IEnumerator Start()
    {
        soundPlayer = GetComponent<AudioSource>();
        // Reset before counting, so a rerun of Start does not add to an old total.
        enemiesToKill = 0;
        foreach (Enemy en in FindObjectsOfType<Enemy>())
        {
            en.resetEnemyState();
            if (!en.isCivil) enemiesToKill++;
        }
        updateScores();
        // the drone finds its rockets in its own Start
        yield return null;
        updateRocketsCounters();
    }

    void Update()
    {
        Enemy target = null;
        // Starting at aimingDistance leaves only enemies at or within it. With enemies at 40 and
        // 90 and a distance of 150, the one at 40 wins. Because of <=, a later enemy at an equal
        // distance replaces the earlier one. With none in range the target is null.
        float best = aimingDistance;
        foreach (Enemy en in FindObjectsOfType<Enemy>())
        {
            float dist = Vector3.Distance(en.transform.position, Drone.transform.position);
            if (!en.isDestroyed && dist <= best)
            {
                best = dist;
                target = en;
            }
        }
        gunSight.MyTarget = target;

        // With zero counted enemies this holds on the first Update. The saved key matches
        // IsMissionCompleted, for example "mission3" = 1, and isGameOver makes it fire only once.
        if (!isGameOver && Enemy.enemiesKilled >= enemiesToKill)
        {
            PlayerPrefs.SetFloat(missionPrefsPreString + currentGameLevel.ToString(), 1);
            isGameOver = true;
            missionCompletePanel.SetActive(true);
        }
    }

    public void shakeMyCam(float strength)
    {
        // Each axis moves by a random amount in [-strength, strength]. The offsets add up and are
        // not undone here.
        mainCamera.transform.position += new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), Random.Range(-strength, strength));
    }

    public void updateScores()
    {
        // Both static totals are rounded to whole numbers before display.
        coinsText.text = Mathf.Round(DroneObject.COINS).ToString();
        scoreText.text = Mathf.Round(DroneObject.CREDITS).ToString();
    }

    public void updateRocketsCounters()
    {
        // Called before the counts are read, so the texts show numbers taken after it runs.
        Drone.nextLaunchRocket();
        rocketsText.text = Drone.numRocketsA.ToString();
        rocketsBText.text = Drone.rocketsBnum.ToString();
    }

    public void processLightExplosion(Vector3 position, float range)
    {
        explosionLight.setMe(position, range);
    }

    public void processLightImpact(Vector3 position, float range)
    {
        impactLight.setMe(position, range);
    }

    public void forceGameOver()
    {
        isGameOver = true;
        gameOverPanel.SetActive(true);
    }

    public void playBigHit()
    {
        playSound(bigHitSound);
    }

    public void playSmallHit()
    {
        playSound(smallHitSound);
    }

    public void playWaterImpactSound()
    {
        playSound(waterImpactSound);
    }

    public void playSandImpactSound()
    {
        playSound(sandImpactSound);
    }

    void playSound(AudioClip clip)
    {
        // The "sound" pref runs from 0 to 100, and a missing value gives 50, or volume 0.5.
        soundPlayer.volume = PlayerPrefs.GetFloat("sound", 50f) / 100f;
        soundPlayer.PlayOneShot(clip);
    }
}
