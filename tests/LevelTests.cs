/*
 * xUnit tests that open a level through the Play helpers and drive it with Host.Do commands such
 * as "hit N", "rpm N", "cross start", "cross finish", "click", "wait" and "shot". They check the
 * car and colour chosen in the garage, crash damage, finish rewards and level unlocks, the result
 * and pause panels, engine sound, camera choice, ads and screenshots. Car and EngineSound search
 * Engine.Objects again each time they are read, so they follow the car of whichever level is
 * loaded.
 */
using System.IO;
using System.Linq;
using NWH.WheelController3D;
using UnityEngine;
using Xunit;
using static Play;

public class LevelTests
{
    /// <summary>
    /// The first object whose CarController is not in garage mode; a garage display car, built with
    /// garageMode set as in the engine-sound test, is passed over.
    /// </summary>
    static GameObject Car => Engine.Objects.First(go => go.GetComponent<CarController>() is CarController c && !c.garageMode);
    static RealisticEngineSound_mobile EngineSound => Car.transform.Find("EngineSound").gameObject.GetComponent<RealisticEngineSound_mobile>();

    [Fact]
    public void LevelStart_TheChosenCarAtCPWithItsColourFollowedByTheCamera()
    {
        Garage();
        // Right and Color_1 pick Jeep_02 with palette entry 1. Level 3 spawns that car at CP's
        // height, coloured, followed by the AutoCam, with a bonus of 750.
        Host.Do("click Right");
        Host.Do("click Color_1");
        SceneLoader.OpenLavel(3);
        Host.Frames(0.1f);
        Assert.Equal("Jeep_02", Car.name);
        Assert.Equal(Object("CP").transform.position.y, Car.transform.position.y);
        Assert.Same(Car.transform, Get<UnityStandardAssets.Cameras.AutoCam>("CamKit").target);
        var colors = Car.GetComponent<CarColorPalet>();
        Assert.Equal(colors.ColorPalet[1], (Color32)colors.carBody.GetColor("_Color"));
        Assert.Equal(750, Get<LevelCarLoader>("Level").currentCarLevelBonus);
        Assert.Equal("LEVEL 03", Text("LevelLabel"));
    }

    [Fact]
    public void CrashDamage_AHardHitOnCOLLShowsFadesShakesAndCounts()
    {
        Level(1);
        // A hit of 7.4 counts as damage 7, shown as Damage 70 (ten times the count), with
        // shakeDuration between 6.5 and 7. The label hides again after two seconds.
        Host.Do("hit 7.4");
        Assert.Equal("Damage 70", Text("DamageLabel"));
        Assert.True(Shown("DamageLabel"));
        Assert.InRange(Get<CameraShake>("CamKit").shakeDuration, 6.5f, 7);
        Assert.Equal(7, Get<GUILevelManager>("Level").level_damage);
        Host.Do("wait 2");
        Assert.False(Shown("DamageLabel"));
    }

    [Fact]
    public void CrashDamage_ASofterHitOrAnotherColliderDoesNothing()
    {
        Level(1);
        // Hits of 4.4 and 4.5 count nothing while 5 counts 5, so damage starts somewhere above
        // 4.5. A fast contact on a collider other than the car's counts nothing.
        Host.Do("hit 4.4");
        var other = Object("StartLine").AddComponent<Collider>();
        Car.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { thisCollider = other } }, relativeVelocity = new Vector3(0, 0, 20) });
        Assert.Equal(0, Get<GUILevelManager>("Level").level_damage);
        Assert.Equal(0, CarDamage.carDamage);
        Assert.Equal("", Text("DamageLabel"));
        Host.Do("hit 4.5");
        Assert.Equal(0, CarDamage.carDamage);
        Host.Do("hit 5");
        Assert.Equal(5, CarDamage.carDamage);
    }

    [Fact]
    public void FinishLine_UnlocksTheNextLevelAndPaysTheReward()
    {
        Level(1);
        // Damage 7 costs 70 of the 500 reward, so 430 is paid: 65,000 + 430 = 65,430. The Coins
        // label already shows the new balance.
        Host.Do("rpm 3");
        Host.Do("hit 7.4");
        Host.Do("cross start");
        Host.Do("cross finish");
        Assert.True(DB._GetLevel(2));
        Assert.True(Shown("SuccessPanel") && !Shown("Controls"));
        Assert.Equal(("Damage: -70", "430", "+500"), (Text("Damage"), Text("Reward"), Text("succesPoint")));
        Assert.Equal(65430, DB._GetCoin());
        Assert.Equal("65,430", Text("Coins"));
        // A second after the finish, the engine has dropped from the 3000 set by rpm 3 to between
        // 1 and 2000.
        Host.Do("wait 1");
        Assert.InRange(EngineSound.engineCurrentRPM, 1, 2000);
    }

    [Fact]
    public void Lines_FireOncePerEnableAndOnlyForTheirLayer()
    {
        Level(1);
        int starts = 0, finishes = 0;
        StartDedect._OnStartLine += () => starts++;
        FinishDedect._OnFinishLine += () => finishes++;
        // A collider on layer 9 triggers neither line. Each line fires once until its object is
        // disabled and enabled again. One finish with no damage pays the full 500 (65,000 →
        // 65,500).
        var other = new GameObject("Wheel") { layer = 9 }.AddComponent<Collider>();
        Object("StartLine").SendMessage("OnTriggerEnter", other);
        Object("FinishLine").SendMessage("OnTriggerEnter", other);
        Assert.Equal((0, 0), (starts, finishes));
        Host.Do("cross start");
        Host.Do("cross start");
        Host.Do("cross finish");
        Host.Do("cross finish");
        Assert.Equal((1, 1), (starts, finishes));
        Assert.Equal(65500, DB._GetCoin());
        Object("FinishLine").SetActive(false);
        Object("FinishLine").SetActive(true);
        Host.Do("cross finish");
        Assert.Equal(2, finishes);
    }

    [Fact]
    public void LastLevel_FinishPaysNothingAndNextStaysThere()
    {
        // Level 50 is the last one: its finish shows no success panel and pays nothing, and Next
        // leaves T1_50 loaded.
        Level(50);
        Host.Do("cross finish");
        Assert.False(Shown("SuccessPanel"));
        Assert.Equal(65000, DB._GetCoin());
        Get<GUILevelManager>("Level").Click_Next();
        Host.Frames(0.1f);
        Assert.Equal("T1_50", Scene);
    }

    [Fact]
    public void PauseAndContinue_SwapPanelsAndRaiseTheEvents()
    {
        Level(1);
        string events = "";
        // Pause swaps Controls and Buttons for the pause panel and Continue swaps them back. Each
        // raises its static event once, in that order.
        GUILevelManager._OnPause += () => events += "pause ";
        GUILevelManager._OnContunie += () => events += "continue";
        Host.Do("click Pause");
        Assert.True(Shown("PausePanel") && !Shown("Controls") && !Shown("Buttons"));
        Host.Do("click Continue");
        Assert.True(!Shown("PausePanel") && Shown("Controls") && Shown("Buttons"));
        Assert.Equal("pause continue", events);
    }

    [Fact]
    public void ResultButtons_NextWithAnAdEveryOtherTimeRestartAndMain()
    {
        Level(1);
        Host.Do("cross finish");
        // Only the second Next shows an interstitial, so ads come on alternate clicks. Restart
        // after a hit of 9 clears DamageLabel, and Main returns to the garage with the menu clip.
        var log = Log(() => Host.Do("click Next"));
        Assert.Equal("T1_02", Scene);
        Assert.DoesNotContain("interstitial shown", log);
        Host.Do("cross finish");
        log = Log(() => Host.Do("click Next"));
        Assert.Equal("T1_03", Scene);
        Assert.Contains("interstitial shown", log);
        Host.Do("hit 9");
        Host.Do("cross finish");
        Host.Do("click Restart");
        Assert.Equal(("T1_03", ""), (Scene, Text("DamageLabel")));
        Host.Do("cross finish");
        Host.Do("click Main");
        Assert.Equal(("Garage", "Menu music"), (Scene, Get<AudioSource>("DATABASE").clip.name));
    }

    [Fact]
    public void EngineSound_FollowsTheWheelsWithinIdleAndMaxRPM()
    {
        Level(1);
        Assert.True(EngineSound.gameObject.activeSelf);
        // Idle is 900. rpm 3 gives 3000, rpm −9 gives the 7000 maximum with the sign dropped, and
        // rpm 0.2 falls below idle and is raised to 900.
        Assert.Equal(900, EngineSound.engineCurrentRPM);
        Host.Do("rpm 3");
        Assert.Equal(3000, EngineSound.engineCurrentRPM);
        Host.Do("rpm -9");
        Assert.Equal(7000, EngineSound.engineCurrentRPM);
        Host.Do("rpm 0.2");
        Assert.Equal(900, EngineSound.engineCurrentRPM);
    }

    [Fact]
    public void EngineSound_OffInTheGarageAndWithSoundEffectsOff()
    {
        Garage();
        RealisticEngineSound_mobile sound = null;
        Engine.Build(() =>
        {
            var car = new GameObject("Garage car");
            var system = car.AddComponent<CarSoundSystem>();
            (system.CControl = car.AddComponent<CarController>()).garageMode = true;
            (system.RC = new GameObject("EngineSound").AddComponent<RealisticEngineSound_mobile>()).transform.parent = car.transform;
            sound = system.RC;
        });
        Host.Frames(0.1f);
        Assert.False(sound.gameObject.activeSelf);

        DB._SetSFX(false);
        SceneLoader.OpenLavel(1);
        Host.Frames(0.1f);
        Assert.False(EngineSound.gameObject.activeSelf);
    }

    [Fact]
    public void CameraSelect_CyclesWithWrapAndIsRemembered()
    {
        Level(1);
        Assert.Equal("Chase cam", Text("cam_name"));
        // Cameras cycle from Chase cam to Hood cam to a third and back, so three clicks from Chase
        // return to it. Only the named camera is active, and its index is saved as CAM (Hood cam
        // is 1), so a restart opens on it.
        Host.Do("click Camera");
        Assert.Equal("Hood cam", Text("cam_name"));
        Assert.Equal(new[] { "Hood cam" }, Get<CamSelecter>("Cameras").camList.Where(c => c.activeSelf).Select(c => c.name));
        Host.Do("click Camera");
        Host.Do("click Camera");
        Assert.Equal("Chase cam", Text("cam_name"));
        Host.Do("click Camera");
        Assert.Equal(1, PlayerPrefs.GetInt("CAM"));
        SceneLoader.RestartLevel();
        Host.Frames(0.1f);
        Assert.Equal("Hood cam", Text("cam_name"));
    }

    [Fact]
    public void Interstitial_LoadedAndShownOnAlternateCalls_NothingUnderTheNoAdsKey()
    {
        Assert.Contains("AdMob: initialized", Log(() => Garage()));
        // Four load-then-show pairs give only two loads and two shows.
        var log = Log(() =>
        {
            for (int i = 0; i < 4; i++) { AdmobManager.loadAdmob(); AdmobManager.showAdmob(); }
        });
        Assert.Equal(2, log.Split("interstitial loaded").Length - 1);
        Assert.Equal(2, log.Split("interstitial shown").Length - 1);

        // The save folder is first moved to a new temporary directory. With the key set, a fresh
        // garage start and the same calls log nothing containing AdMob, not even the
        // initialization.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        PlayerPrefs.SetInt("CHX89-69", 1);
        log = Log(() =>
        {
            Garage(Application.persistentDataPath);
            for (int i = 0; i < 4; i++) { AdmobManager.loadAdmob(); AdmobManager.showAdmob(); }
        });
        Assert.DoesNotContain("AdMob", log);
    }

    [Fact]
    public void Screenshot_EachTickWritesOneFullHdPng()
    {
        Level(1);
        // Each shot writes screen_N.png, with N counting up from 0, so two shots leave screen_0
        // and screen_1 and no screen_2. isTransparent makes the second shot RGBA.
        Host.Do("shot");
        Get<ByCodecScreenShoot>("ScreenShotCamera").isTransparent = true;
        Host.Do("shot");
        var rgb = File.ReadAllBytes(Path.Combine(Save, "screen_0.png"));
        var rgba = File.ReadAllBytes(Path.Combine(Save, "screen_1.png"));
        // A PNG starts with 0x89 P N G. Bytes 16 to 23 are the IHDR width and height, big-endian:
        // 0x0780 = 1920 and 0x0438 = 1080. Byte 25 is the colour type, 2 for RGB and 6 for RGBA,
        // matching a Texture2D with 3 or 4 channels.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, rgb.Take(4));
        Assert.Equal(new byte[] { 0, 0, 7, 128, 0, 0, 4, 56 }, rgb.Skip(16).Take(8));
        Assert.Equal((2, 6), (rgb[25], rgba[25]));
        Assert.False(File.Exists(Path.Combine(Save, "screen_2.png")));
    }
}
