/*
 * Covers the hangar UI scene. It checks settings and services read at load, coin purchases through
 * the in-app billing manager, upgrade picks, progress reset, music volume, mission loading, drone
 * dragging and pausing. Settings are written to PlayerPrefs and the scene is reloaded to see their
 * effect. A TestBilling subclass replaces the billing answer during the paid-purchase test and is
 * swapped back afterwards.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class HangarTests
{
    /// <summary>
    /// Subclasses the billing manager so a purchase can succeed without a store. The constructor
    /// installs the new instance as soon as it is created.
    /// </summary>
    class TestBilling : AndroidInAppPurchaseManager
    {
        readonly bool pays;
        public TestBilling(bool pays) { this.pays = pays; Install(); }
        /// <summary>
        /// When pays is set, every SKU gets a result with code 0 and a purchase carrying that SKU.
        /// Otherwise the base answer is used.
        /// </summary>
        protected override BillingResult Answer(string SKU) =>
            pays ? new BillingResult(0, "paid", new GooglePurchaseTemplate { SKU = SKU }) : base.Answer(SKU);
    }

    [Fact]
    public void Opening()
    {
        Play.Fresh("UI-Scene");
        // The product, score and preferences are set up first. The reload then shows how the scene
        // reads them at start.
        AndroidInAppPurchaseManager.Client.Inventory.Products.Add(new GoogleProductTemplate { SKU = "wofdrones600", LocalizedPrice = "1,99 €" });
        Social.ReportScore(4200, "LEADERBOARD_ID", null);
        PlayerPrefs.SetInt("medium", 1);
        PlayerPrefs.SetFloat("music", 80);
        Scenes.Load("UI-Scene");
        Host.Run(0.1f);
        // With "medium" set the quality level is 1, with "high" it is 2, and with both cleared it
        // is 0.
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(FB.IsInitialized && FB.AppActivated);
        Assert.Equal("1,99 €", Play.Text("Price600"));
        Assert.Contains("1. Player", Play.Text("Board"));
        Assert.Contains("4200", Play.Text("Board"));
        Assert.True(DroneObject.gamecenterReady);
        Assert.Equal("12", Play.Text("Coins"));
        var music = Play.Get<AudioSource>("HangarLevel");
        // The music setting of 80 becomes volume 0.8. The intro clip gives way to a looping "loop"
        // clip within 3 s.
        Assert.Equal(("intro", 0.8f), (music.clip.name, music.volume));
        Host.Run(3);
        Assert.True(music.isPlaying && music.loop && music.clip.name == "loop");

        PlayerPrefs.SetInt("medium", 0);
        PlayerPrefs.SetInt("high", 1);
        Scenes.Load("UI-Scene");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        PlayerPrefs.SetInt("high", 0);
        Scenes.Load("UI-Scene");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void BuyingCoinsIsRefusedUnpaid()
    {
        Play.Fresh("UI-Scene");
        Host.Run(0.1f);
        // The log is cleared so only purchase messages from the two buys below are counted.
        Host.Log.Clear();
        var hangar = Play.Get<HangarLevel>("HangarLevel");
        hangar.buyCoins(200);
        hangar.buyCoins(100);
        // Only one failure line appears for the two unpaid buys, and coins stay at 12.
        Assert.Single(Host.Log, l => l.StartsWith("Product Purchase Failed"));
        Assert.Equal(12, DroneObject.COINS);
    }

    [Fact]
    public void PaidPurchaseAddsCoinsAndClosesTheStore()
    {
        Play.Fresh("UI-Scene");
        Host.Run(0.1f);
        var billing = new TestBilling(true);
        try
        {
            Play.Obj("Store").SetActive(true);
            // A paid 600 pack adds to the 12 starting coins for 712. It updates the label, closes
            // the store and consumes the SKU.
            Play.Get<HangarLevel>("HangarLevel").buyCoins(600);
            Assert.Equal(712, DroneObject.COINS);
            Assert.Equal("712", Play.Text("Coins"));
            Assert.False(Play.Obj("Store").activeSelf);
            Assert.Equal(new[] { "wofdrones600" }, billing.Consumed);
        }
        finally { new TestBilling(false); }
    }

    [Fact]
    public void PickingUpgrades()
    {
        Play.Fresh("UI-Scene");
        Host.Run(0.1f);
        // Picking weapon upgrade 4 shows the Weapon5 model and hides Weapon1.
        Play.Obj("Upgrade_a4").SendMessage("OnClick");
        Host.Run(0.1f);
        Assert.Equal(4, DroneObject.SelectedWeaponA);
        Assert.True(Play.Obj("Weapon5").activeSelf);
        Assert.False(Play.Obj("Weapon1").activeSelf);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "WeaponSingle5" && t.gameObject.activeInHierarchy);

        Play.Obj("Upgrade_e2").SendMessage("OnClick");
        Assert.Equal(2, DroneObject.SelectedMotor);
        // Motor upgrade 2 shows LeftEngineConsole3 in place of LeftEngineConsole1.
        Assert.True(Play.Obj("LeftEngineConsole3").activeSelf && !Play.Obj("LeftEngineConsole1").activeSelf);
        Play.Obj("Upgrade_f0").SendMessage("OnClick");
        Assert.Equal(0, DroneObject.SelectedCooling);
        Assert.True(Play.Obj("Cooling").activeSelf);
    }

    [Fact]
    public void ResetClearsProgress()
    {
        Play.Fresh("UI-Scene");
        Host.Run(0.1f);
        DroneObject.COINS = 500;
        DroneObject.SelectedWeaponA = 3;
        // A completed mission 13 and a weapon choice are saved, so the reset can be seen clearing
        // both along with coins and credits.
        PlayerPrefs.SetFloat(DroneGame.missionPrefsPreString + "13", 1);
        Play.Get<HangarLevel>("HangarLevel").resetDronevalues();
        Assert.Equal(("0", "0"), (Play.Text("Coins"), Play.Text("Credits")));
        Assert.Equal(0, DroneObject.SelectedWeaponA);
        Assert.False(DroneGame.IsMissionCompleted(13));
        Assert.True(Play.Obj("Weapon1").activeSelf && !Play.Obj("Weapon4").activeSelf);
    }

    [Fact]
    public void MusicVolume()
    {
        Play.Fresh("UI-Scene");
        Host.Run(0.1f);
        PlayerPrefs.SetFloat("music", 20);
        // setVol reads the music preference from 0 to 100 and turns 20 into volume 0.2.
        Play.Get<HangarLevel>("HangarLevel").setVol();
        Assert.Equal(0.2f, Play.Get<AudioSource>("HangarLevel").volume);
    }

    [Fact]
    public void PlayingMissions()
    {
        Play.Fresh("UI-Scene");
        // Level 1 with mission 1 completed makes PlayScene1 load Mission_2. At maxGameLevel it
        // goes back to Mission_1.
        DroneGame.currentGameLevel = 1;
        PlayerPrefs.SetFloat(DroneGame.missionPrefsPreString + "1", 1);
        Play.Get<HangarLevel>("HangarLevel").PlayScene1();
        Assert.True(Play.Obj("Loading").activeSelf);
        Host.Run(0.02f);
        Assert.Equal("Mission_2", Host.CurrentScene);

        Scenes.Load("UI-Scene");
        DroneGame.currentGameLevel = DroneGame.maxGameLevel;
        Play.Get<HangarLevel>("HangarLevel").PlayScene1();
        Host.Run(0.02f);
        Assert.Equal("Mission_1", Host.CurrentScene);

        Scenes.Load("UI-Scene");
        // PlayMission loads the given mission and stores it as the current level.
        Play.Get<HangarLevel>("HangarLevel").PlayMission(7);
        Host.Run(0.02f);
        Assert.Equal(("Mission_7", 7), (Host.CurrentScene, DroneGame.currentGameLevel));

        Scenes.Load("UI-Scene");
        var hangar = Play.Get<HangarLevel>("HangarLevel");
        // goHome replaces the hangar: the old HangarLevel is destroyed and a new one exists.
        hangar.goHome();
        Host.Run(0.02f);
        Assert.True(hangar == null && Play.Get<HangarLevel>("HangarLevel") != null);
    }

    [Fact]
    public void DraggingTurnsTheHangarDrone()
    {
        Play.Fresh("UI-Scene");
        Host.Run(0.1f);
        Host.MoveMouse(640, 360);
        // A 100-pixel drag to the right turns the hangar drone to yaw 320. Mouse movement after
        // release adds no turn.
        Host.MouseDown();
        Host.MoveMouse(740, 360);
        Host.Run(0.02f);
        Host.MouseUp();
        Host.MoveMouse(900, 360);
        Host.Run(0.1f);
        Assert.Equal(320, Play.Obj("HangarDrone").transform.eulerAngles.y, 2);

        Play.Fresh("Mission_1");
        Host.Run(0.1f);
        // In the mission, pressing the mouse on newDrone and moving leaves the drone container at
        // yaw 0.
        Play.Obj("newDrone").SendMessage("OnMouseDown");
        Host.MoveMouse(100, 0);
        Host.Run(0.1f);
        Assert.Equal(0, Play.Obj("DroneContainer").transform.eulerAngles.y, 2);
    }

    [Fact]
    public void PausesWhileHidden()
    {
        Play.Fresh("UI-Scene");
        // Hiding the app sets timeScale to 0, and showing it again sets it back to 1.
        FB.OnHideUnity(false);
        Assert.Equal(0, Time.timeScale);
        FB.OnHideUnity(true);
        Assert.Equal(1, Time.timeScale);
    }
}
