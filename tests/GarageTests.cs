/*
 * xUnit tests that drive the garage menu through the statically imported Play helpers and Host.Do
 * commands such as "click Name" and "wait 2". They then check which objects are shown, label text,
 * PlayerPrefs and values read back through DB. The tests share one starting save: 65,000 coins,
 * Jeep_01 priced at 20,000 and not owned, control type 1, and sound effects and music on. Restart
 * tests pass Save, the folder that holds GAME.db, back to Start or Garage, so the second run reads
 * what the first one wrote.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GarageTests
{
    [Fact]
    public void Garage_ShowsTheLoadingOverlayThenOneCarAtATime()
    {
        // Until two seconds have passed, the Loading overlay is up and no car is shown; after
        // that, Jeep_01 appears with its bonus.
        Start();
        Assert.True(Shown("Loading"));
        Assert.False(Shown("Jeep_01"));
        Host.Do("wait 2");
        Assert.False(Shown("Loading"));
        Assert.True(Shown("Jeep_01"));
        Assert.Equal("+500", Text("Bonus"));
        // Jeep_01 is first, so Left is hidden. Two Right clicks reach Jeep_03, the last car, which
        // hides Right and shows Left. Only the selected car stays active.
        Assert.False(Shown("Left"));
        Host.Do("click Right");
        Host.Do("click Right");
        Assert.Equal(new[] { "Jeep_03" }, new[] { "Jeep_01", "Jeep_02", "Jeep_03" }.Where(Shown));
        Assert.Equal("+1000", Text("Bonus"));
        Assert.False(Shown("Right"));
        Assert.True(Shown("Left"));
    }

    [Fact]
    public void BuyingACar_ConfirmTakesThePriceAndShowsStart()
    {
        // Both labels read 20,000. Confirming takes the price from the starting 65,000 (65,000 −
        // 20,000 = 45,000), marks Jeep_01 owned and swaps Buy for Play.
        Garage();
        Assert.Equal("20,000", Text("Price"));
        Assert.False(Shown("Play"));
        Host.Do("click Buy");
        Assert.Equal("20,000", Text("DialogPrice"));
        Host.Do("click Confirm");
        Assert.False(Shown("PurchaseWindow"));
        Assert.True(DB._isPurchaseCar("Jeep_01"));
        Assert.Equal(45000, DB._GetCoin());
        Assert.True(Shown("Play"));
        Assert.False(Shown("Buy"));
    }

    [Fact]
    public void BuyingACar_CancelOrTooFewCoinsChangeNothing()
    {
        // Cancel closes the dialog with nothing bought and nothing paid.
        Garage();
        Host.Do("click Buy");
        Host.Do("click Cancel");
        Assert.False(Shown("PurchaseWindow"));
        Assert.False(DB._isPurchaseCar("Jeep_01"));
        Assert.Equal(65000, DB._GetCoin());

        // 19,999 is one coin short of the price. Buy then opens no dialog and fades the Shop
        // sprite instead; two seconds later the tween has stopped with the alpha back at 1.
        DB._SetCoin(19999);
        Host.Do("click Buy");
        Assert.False(Shown("PurchaseWindow"));
        Assert.True(Get<TweenAlpha>("Shop").enabled && Get<UISprite>("Shop").alpha < 1);
        Host.Do("wait 2");
        Assert.Equal(1, Get<UISprite>("Shop").alpha);
        Assert.False(Get<TweenAlpha>("Shop").enabled);
        Assert.Equal(19999, DB._GetCoin());
        Assert.True(Shown("Buy"));
    }

    [Fact]
    public void CoinLabel_ShowsTheBalanceAndFollowsEveryChange()
    {
        Garage();
        // The label uses thousands separators and follows each call: 65,000 + 430 = 65,430, then
        // 65,430 − 35,000 = 30,430.
        Assert.Equal("65,000", Text("Coins"));
        DB._AddCoin(430);
        Assert.Equal("65,430", Text("Coins"));
        DB._PurchaseCoin(35000);
        Assert.Equal("30,430", Text("Coins"));
    }

    [Fact]
    public void SavedGame_OutlastsARestart()
    {
        Start();
        // The database object loaded a second time, as a scene holding it would: one stays.
        UnityEngine.Object.Instantiate(Get<Garage>("Garage").DATABASE_PREF);
        Assert.Single(Engine.Objects, go => go.name == "DATABASE");
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Save, "GAME.db")));
        Assert.Equal(65000, DB._GetCoin());
        Assert.Equal((1, true, true), (DB._GetControlType(), DB._GetSFX(), DB._GetMusic()));
        Assert.False(DB._GetLevel(2));
        // Every kind of saved value is changed before quitting: a second car, 35,000 coins spent
        // (65,000 → 30,000), level 2 opened, control type 2, and sound effects and music off.
        DB._PurchaseCar("Jeep_02");
        DB._PurchaseCoin(35000);
        DB._SetLevel(2);
        DB._SetControlType(2);
        DB._SetSFX(false);
        DB._SetMusic(false);
        Engine.Quit();

        // Only Jeep_02 was bought and only level 2 opened. GameDB.SFX_EN comes back off as well.
        Start(Save);
        Assert.Equal(30000, DB._GetCoin());
        Assert.True(DB._isPurchaseCar("Jeep_02"));
        Assert.False(DB._isPurchaseCar("Jeep_01"));
        Assert.True(DB._GetLevel(2));
        Assert.False(DB._GetLevel(3));
        Assert.Equal((2, false, false), (DB._GetControlType(), DB._GetSFX(), DB._GetMusic()));
        Assert.False(GameDB.SFX_EN);
    }

    [Fact]
    public void GameDB_ALevelOutsideTheTableIsReportedAndChangesNothing()
    {
        Garage();
        string error = null;
        // Level 51 lies past the 50 level buttons that the level-select test counts; the call
        // reports an error naming Level_51 and leaves level 2 shut.
        SQLiteDatabase.SQLiteEventListener.onError += message => error = message;
        DB._SetLevel(51);
        Assert.Contains("Level_51", error);
        Assert.False(DB._GetLevel(2));
    }

    [Fact]
    public void Settings_StyleAndSwitchesAreSavedAndShown()
    {
        Garage();
        Host.Do("click Settings");
        Assert.True(Shown("SettingWindow"));
        // Style2 starts lit, matching the starting control type 1.
        Assert.Equal(new[] { false, true, false }, new[] { "Style1", "Style2", "Style3" }.Select(b => Object(b).transform.Find("On").gameObject.activeSelf));
        Host.Do("click Style1");
        // Each style stores two different numbers. Style1 gives control type 0 and CONTROL 2,
        // Style3 gives 2 and 1, and Style2 gives 1 and 0.
        Assert.Equal((0, 2), (DB._GetControlType(), PlayerPrefs.GetInt("CONTROL")));
        Host.Do("click Style3");
        Assert.Equal((2, 1), (DB._GetControlType(), PlayerPrefs.GetInt("CONTROL")));
        Host.Do("click Style2");
        Assert.Equal((1, 0), (DB._GetControlType(), PlayerPrefs.GetInt("CONTROL")));
        // Each switch turns off from its starting on state, and GameDB.SFX_EN follows the SFX
        // switch.
        Host.Do("click SFX");
        Host.Do("click Music");
        Assert.False(DB._GetSFX() || DB._GetMusic() || GameDB.SFX_EN);
        Host.Do("click SettingsClose");
        Assert.False(Shown("SettingWindow"));

        // Reopening from the same save lights Style2 and leaves SFX and Music unlit.
        Garage(Save);
        Host.Do("click Settings");
        Assert.True(Shown("Style2") && Object("Style2").transform.Find("On").gameObject.activeSelf);
        Assert.False(Object("SFX").transform.Find("On").gameObject.activeSelf || Object("Music").transform.Find("On").gameObject.activeSelf);
    }

    [Fact]
    public void Music_MenuClipInTheGarageGamePlayClipInALevelAndTheSwitch()
    {
        Garage();
        // The music source sits on DATABASE and remains the same object across scene loads; only
        // its clip changes between the menu and game-play music.
        var music = Get<AudioSource>("DATABASE");
        Assert.Equal(("Menu music", true), (music.clip.name, music.isPlaying));
        SceneLoader.OpenLavel(1);
        // Host.Frames runs frames so the requested load happens before the scene name is checked.
        Host.Frames(0.1f);
        Assert.Equal(("T1_01", "Game-play music", true), (Scene, music.clip.name, music.isPlaying));
        SceneLoader.GoMain();
        Host.Frames(0.1f);
        Assert.Equal(("Garage", "Menu music", true), (Scene, music.clip.name, music.isPlaying));
        // This is the same two-second wait after which the first test finds the Loading overlay
        // gone. Music then stops the source and starts it again.
        Host.Do("wait 2");
        Host.Do("click Settings");
        Host.Do("click Music");
        Assert.False(music.isPlaying);
        Host.Do("click Music");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void MenuPages_OpenAndGoBackThroughTheButtons()
    {
        Start();
        // Jeep_01 is bought first because Play is shown only for an owned car, as the buying test
        // shows. Each Back steps one page down.
        DB._PurchaseCar("Jeep_01");
        Host.Do("wait 2");
        Host.Do("click Play");
        Assert.True(Shown("Page_02") && !Shown("Page_01"));
        Host.Do("click Challenge");
        Assert.True(Shown("Page_03") && !Shown("Page_02"));
        Host.Do("click Back");
        Assert.True(Shown("Page_02") && !Shown("Page_03"));
        Host.Do("click Back");
        Assert.True(Shown("Page_01") && !Shown("Page_02"));
        Host.Do("click Shop");
        Assert.True(Shown("ShopPage"));
        // Shop items show their coin amount with a plus sign and separators.
        Assert.Equal("+10,000", Get<GUIShopItem>("Coins_10000").addcoin.text);
        Host.Do("click ShopClose");
        Assert.False(Shown("ShopPage"));
    }

    [Fact]
    public void LevelSelect_OpenLevelsLoadBehindTheLoaderLockedOnesDoNothing()
    {
        Start();
        // Setting level 3 opens it while level 2 stays shut. Only Level_01 and Level_03 therefore
        // show an active Open child, and clicking locked Level_02 leaves the garage loaded.
        DB._SetLevel(3);
        Host.Do("wait 2");
        Get<Garage>("Garage").ClickMode_Challange();
        Host.Frames(0.1f);
        // The 50 buttons carry two-digit numbers from 01 to 50.
        var numbers = Enumerable.Range(1, 50).Select(n => n.ToString("00"));
        Assert.Equal(numbers, numbers.Select(n => Get<GUILevelButton>("Level_" + n).lvNumber.text));
        Assert.Equal(new[] { "Level_01", "Level_03" }, Engine.Objects.Where(go => go.name == "Open" && go.activeInHierarchy).Select(go => go.transform.parent.name));
        Host.Do("click Level_02");
        Assert.Equal("Garage", Scene);
        // Level_03 loads T1_03 with the loader shown and a progress value above zero.
        var loader = Get<SceneLoader>("SceneLoader");
        Host.Do("click Level_03");
        Assert.Equal("T1_03", Scene);
        Assert.True(loader.loaderParent.activeSelf);
        Assert.True(loader.progressBar.value > 0);
    }

    [Fact]
    public void FreeDrive_VideoAdThenTheScene_NoAdUnderTheNoAdsKey()
    {
        Garage();
        // Log captures what runs inside the action, so the ad message and the FreeDrive_1 load are
        // checked together.
        var log = Log(() => { Get<Garage>("Garage").ClickMode_FreeDrive(); Host.Frames(0.1f); });
        Assert.Contains("video ad shown", log);
        Assert.Equal("FreeDrive_1", Scene);

        Garage();
        // With CHX89-69 at 1, the same call still loads FreeDrive_1 but shows no video ad.
        PlayerPrefs.SetInt("CHX89-69", 1);
        log = Log(() => { Get<Garage>("Garage").ClickMode_FreeDrive(); Host.Frames(0.1f); });
        Assert.DoesNotContain("video ad", log);
        Assert.Equal("FreeDrive_1", Scene);
    }

    [Fact]
    public void CarColour_ButtonsRecolourTheShownCarAndSaveItPerCar()
    {
        Garage();
        // Color_N takes palette entry N for the car on show and saves it under the car name plus
        // _Color. Recolouring Jeep_02 with entry 3 leaves Jeep_01 at entry 2.
        var palette = Get<CarColorPalet>("Jeep_01").ColorPalet;
        Host.Do("click Color_2");
        // The material holds float colours, so they are compared as Color32, with each channel
        // rounded from its value times 255.
        Assert.Equal(palette[2], (Color32)Get<CarColorPalet>("Jeep_01").carBody.GetColor("_Color"));
        Host.Do("click Right");
        Host.Do("click Color_3");
        Assert.Equal(palette[3], (Color32)Get<CarColorPalet>("Jeep_02").carBody.GetColor("_Color"));
        Assert.Equal((2, 3), (PlayerPrefs.GetInt("Jeep_01_Color"), PlayerPrefs.GetInt("Jeep_02_Color")));
        Assert.Equal(palette[2], (Color32)Get<CarColorPalet>("Jeep_01").carBody.GetColor("_Color"));
    }

    [Fact]
    public void FirstStart_SendsTheFirstOpenEventOnceAndHidesTheAdBannerUnderTheNoAdsKey()
    {
        // The first start logs the first-open event and the Unity Ads setup and shows the banner.
        // A second start from the same save with CHX89-69 at 1 logs no first-open event and hides
        // the banner.
        var log = Log(() => Start());
        Assert.Contains("INSTALL FIRST_OPEN", log);
        Assert.Contains("Unity Ads: initialized", log);
        Assert.True(Object("VideoAdBanner").activeSelf);
        PlayerPrefs.SetInt("CHX89-69", 1);
        log = Log(() => Start(Save));
        Assert.DoesNotContain("FIRST_OPEN", log);
        Assert.False(Object("VideoAdBanner").activeSelf);
    }

    [Fact]
    public void RateUs_OpensTheStorePage()
    {
        Garage();
        // The stub Application.OpenURL prints "OpenURL " and the address, which is the text this
        // log is searched for.
        Assert.Contains("OpenURL market://details?id=com.garage.cardrive", Log(() => Host.Do("click RateUs")));
    }
}
