/*
 * xUnit tests that build the whole scene through the example's Scene constructor and drive it with
 * the same text lines the example reads, so each Run is one UI event or contact plus one frame.
 * PlayerPrefs survives Engine.Reset, so the constructor below wipes it, and the assembly attribute
 * keeps tests from running together. Values that the menu's Start must read are stored before new
 * Scene; values a later frame must read are stored after it. Assertions read the wired UI objects
 * and PlayerPrefs directly rather than State's text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts share the stand-in's static state (PlayerPrefs, scene, time), so tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene with the example's own code and drives it with the example's lines.
public class GameTests {

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with no stored prefs;
    /// Engine.Reset in Scene clears the rest.
    /// </summary>
    public GameTests() { PlayerPrefs.DeleteAll(); }

    /// <summary>
    /// The sprite names of the car, track and missile previews, in that order.
    /// </summary>
    static string[] Previews(Scene s) => new[] { s.menu.imageComponent1, s.menu.imageComponent2, s.menu.imageComponent3 }.Select(i => i.sprite.name).ToArray();

    [Fact]
    public void MenuOpensWithMusicAndStoredChoices() {
        // Stored before the Scene is built, so the menu's Start reads it: Track 3 shows track3,
        // while the unset Vehicle and Missile give car1 and missile1.
        PlayerPrefs.SetInt("Track", 3);
        Scene s = new Scene();
        Assert.True(s.menu.backgroundTrack.isPlaying);
        Assert.Equal("Sound On", s.menu.soundText.text);
        Assert.Equal("soundOn", s.menu.soundBtn.image.sprite.name);
        Assert.False(s.menu.settingImage.gameObject.activeSelf);
        Assert.Equal(new[] { "car1", "track3", "missile1" }, Previews(s));
    }

    [Fact]
    public void MenuOpensSilentWhenSoundIsStoredOtherThanOn() {
        PlayerPrefs.SetString("Sound", "Off");
        Scene s = new Scene();
        Assert.False(s.menu.backgroundTrack.isPlaying);
        Assert.Equal("Sound Off", s.menu.soundText.text);
        Assert.Equal("soundOff", s.menu.soundBtn.image.sprite.name);
    }

    [Fact]
    public void CoinsLabelShowsStoredCoinsEachFrame() {
        Scene s = new Scene();
        // Stored after Start has run, so only the next frame's Update can show it; the label
        // carries a leading space.
        PlayerPrefs.SetInt("Coins", 42);
        s.Run("");
        Assert.Equal(" 42", s.menu.availableCoins.text);
    }

    [Fact]
    public void BackLoadsMainMenu() {
        Scene s = new Scene();
        s.Run("menu Back");
        Assert.Equal("mainMenu", SceneManager.activeScene);
    }

    [Fact]
    public void AndroidBackKeyLeavesOnlyWithNoOverlayOpen() {
        Scene s = new Scene();
        s.Run("menu Settings");
        s.Run("back");
        s.Run("menu OKBUtton");
        s.Run("menu Missile3");
        s.Run("back");
        Assert.Equal("carSelection", SceneManager.activeScene);
        s.Run("missiles CloseButton");
        // Application.platform is static; the next Scene constructor sets it back to Android, so
        // this change doesn't reach other tests.
        Application.platform = RuntimePlatform.LinuxPlayer;
        s.Run("back");
        Assert.Equal("carSelection", SceneManager.activeScene);
        Application.platform = RuntimePlatform.Android;
        s.Run("back");
        Assert.Equal("mainMenu", SceneManager.activeScene);
    }

    [Fact]
    public void PlayShowsTheFilledBarAndActivatesLevel1() {
        Scene s = new Scene();
        // Pausing first shows Play setting the time scale back to 1. One frame is enough for the
        // bar to read 1 and for Level1 to become active, because the load completes at that
        // frame's end.
        s.Run("pause");
        s.Run("menu Play");
        Assert.Equal(1, Time.timeScale);
        Assert.True(s.menu.loadingImage.gameObject.activeSelf);
        Assert.False(s.menu.backgroundTrack.isPlaying);
        Assert.Equal(1f, s.menu.slider.value);
        Assert.Equal("Level1", SceneManager.activeScene);
    }

    [Fact]
    public void LockedCarOpensItsDialogAndCar1IsSelected() {
        Scene s = new Scene();
        s.Run("menu Car10");
        Assert.Contains("3000", s.cars.dialogText.text);
        Assert.True(s.cars.dialogImage.gameObject.activeSelf);
        // Opening the dialog doesn't select the car: Vehicle keeps its unset 0 until an unlocked
        // car is chosen.
        Assert.Equal(0, PlayerPrefs.GetInt("Vehicle"));
        s.Run("cars CloseButton");
        s.Run("menu Car1");
        Assert.Equal(1, PlayerPrefs.GetInt("Vehicle"));
        Assert.False(s.cars.dialogImage.gameObject.activeSelf);
    }

    [Fact]
    public void LockedTrackOpensTheTrackDialogAndTrack1IsSelected() {
        Scene s = new Scene();
        s.Run("menu Track3");
        Assert.Contains("2000", s.tracks.dialogText.text);
        Assert.False(s.cars.dialogImage.gameObject.activeSelf);
        s.Run("menu Track1");
        Assert.Equal(1, PlayerPrefs.GetInt("Track"));
    }

    [Fact]
    public void LockedMissileOpensTheMissileDialogAndMissile1IsSelected() {
        Scene s = new Scene();
        s.Run("menu Missile2");
        Assert.Contains("1000", s.missiles.dialogText.text);
        s.Run("menu Missile1");
        Assert.Equal(1, PlayerPrefs.GetInt("Missile"));
    }

    [Fact]
    public void BoughtCarIsThenSelectedAndPaidFor() {
        // Car2 costs 300 here, so 350 - 300 leaves 50. BuyButton stores CarBuy2 (index 0 plus 2),
        // so the second Car2 selects the car instead of reopening the dialog.
        PlayerPrefs.SetInt("Coins", 350);
        Scene s = new Scene();
        s.Run("menu Car2");
        s.Run("cars BuyButton");
        s.Run("menu Car2");
        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(2, PlayerPrefs.GetInt("Vehicle"));
        Assert.Equal("car2", Previews(s)[0]);
        Assert.False(s.cars.dialogImage.gameObject.activeSelf);
    }

    [Fact]
    public void TooFewCoinsOrAClosedDialogBuyNothing() {
        PlayerPrefs.SetInt("Coins", 400);
        Scene s = new Scene();
        // The first buy comes with no dialog open and does nothing; Car3 then opens a dialog whose
        // price is above 400, so the second buy only changes the text.
        s.Run("cars BuyButton");
        s.Run("menu Car3");
        s.Run("cars BuyButton");
        Assert.Equal("Not enough coins", s.cars.dialogText.text);
        Assert.Equal(400, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("NotBuy", PlayerPrefs.GetString("CarBuy2", "NotBuy"));
        Assert.Equal("NotBuy", PlayerPrefs.GetString("CarBuy3", "NotBuy"));
    }

    [Fact]
    public void TrackAndMissileDialogsStoreTheirOwnKeys() {
        // 3000 coins pay exactly for the 2000 track and the 1000 missile, leaving 0.
        PlayerPrefs.SetInt("Coins", 3000);
        Scene s = new Scene();
        s.Run("menu Track3");
        s.Run("tracks BuyButton");
        s.Run("menu Missile2");
        s.Run("missiles BuyButton");
        Assert.Equal("Buy", PlayerPrefs.GetString("TrackBuy3"));
        Assert.Equal("Buy", PlayerPrefs.GetString("MissileBuy2"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void SettingsStoreChoicesAndGreyTheChosenButtons() {
        Scene s = new Scene();
        s.Run("menu Settings");
        Assert.True(s.menu.settingImage.gameObject.activeSelf);
        s.Run("menu DifficultyBtns 10");
        s.Run("menu CarHorizontalSpeedBtns 6");
        s.Run("menu SoundButtons Off");
        Assert.Equal(10, PlayerPrefs.GetFloat("Game Difficulty"));
        Assert.Equal(6, PlayerPrefs.GetFloat("Car Speed"));
        // Grey marks the chosen button of each group: hard for 10, the middle speed button for 6
        // and off for Off.
        Assert.Equal(new[] { Color.white, Color.white, Color.grey, Color.white, Color.grey, Color.white, Color.white, Color.grey },
            new[] { s.menu.easyBtn, s.menu.midiumBtn, s.menu.hardBtn, s.menu.slowCar, s.menu.midiumCar, s.menu.fastCar, s.menu.soundOnBtn, s.menu.soundOffBtn }.Select(b => b.image.color));
        Assert.False(s.menu.backgroundTrack.isPlaying);
        s.Run("menu SoundButtons On");
        Assert.True(s.menu.backgroundTrack.isPlaying);
        s.Run("menu OKBUtton");
        Assert.False(s.menu.settingImage.gameObject.activeSelf);
    }

    [Fact]
    public void UnrecognisedSettingsAreStoredAndKeepTheHighlight() {
        Scene s = new Scene();
        // 8, 7 and 9 match no button, yet they are stored; the grey stays where Start put it, on
        // the middle difficulty and slow speed buttons.
        s.Run("menu DifficultyBtns 8");
        s.Run("menu DifficultyBtns 7");
        s.Run("menu CarHorizontalSpeedBtns 9");
        Assert.Equal(7, PlayerPrefs.GetFloat("Game Difficulty"));
        Assert.Equal(9, PlayerPrefs.GetFloat("Car Speed"));
        Assert.Equal(Color.grey, s.menu.midiumBtn.image.color);
        Assert.Equal(Color.grey, s.menu.slowCar.image.color);
    }

    [Fact]
    public void SoundButtonFlipsSoundSpriteTextAndMusic() {
        Scene s = new Scene();
        s.Run("menu SoundButton");
        Assert.Equal("Off", PlayerPrefs.GetString("Sound"));
        Assert.Equal("soundOff", s.menu.soundBtn.image.sprite.name);
        Assert.Equal("Sound Off", s.menu.soundText.text);
        Assert.False(s.menu.backgroundTrack.isPlaying);
        s.Run("menu SoundButton");
        Assert.Equal("On", PlayerPrefs.GetString("Sound"));
        Assert.True(s.menu.backgroundTrack.isPlaying);
    }

    [Fact]
    public void MissileMovesUpBySpeedTimesDeltaTime() {
        Scene s = new Scene();
        s.Run("");
        s.Run("");
        // The constructor's Begin moves nothing. Each of the two Updates adds 5 × 0.02 = 0.1,
        // giving 0.2, compared to five decimals to allow for float rounding.
        Assert.Equal(2 * 5 * 0.02f, s.missile.transform.position.y, 5);
    }

    [Fact]
    public void EnemyCarHitByTriggerOrCollisionDestroysBothAndEarnsACoin() {
        Scene s = new Scene();
        missileMove first = s.missile;
        // The trigger path destroys the first missile and the enemy; Run then fires a new missile,
        // which the crash line uses. Each destroyed enemy adds one coin, 2 in all.
        s.Run("hit");
        Assert.True(first.gameObject.destroyed);
        Assert.True(s.enemy.destroyed);
        s.Run("crash");
        Assert.True(s.enemy.destroyed);
        Assert.Equal(2, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void ContactWithAnotherTagChangesNothing() {
        Scene s = new Scene();
        missileMove first = s.missile;
        // Rock and Untagged are not Enemy Car, so neither contact path should act.
        s.Run("hit Rock");
        s.Run("crash Untagged");
        Assert.Same(first, s.missile);
        Assert.False(first.gameObject.destroyed || s.enemy.destroyed);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void HudStartsHiddenThenShowsTheFirstCountIcons() {
        Scene s = new Scene();
        // Before any frame all ten icons are hidden; "hud 3" then shows icon1 to icon3 and leaves
        // icon4 hidden.
        Assert.DoesNotContain(s.hud.images, i => i.gameObject.activeSelf);
        s.Run("hud 3");
        Assert.Equal(new[] { true, true, true, false }, s.hud.images.Take(4).Select(i => i.gameObject.activeSelf));
    }

    [Fact]
    public void ControlChoiceIsStored() {
        Scene s = new Scene();
        // ButtonM and AccelerationM store Button and Acceleration under the Input key, which State
        // also prints.
        s.Run("input ButtonM");
        Assert.Equal("Button", PlayerPrefs.GetString("Input"));
        s.Run("input AccelerationM");
        Assert.Equal("Acceleration", PlayerPrefs.GetString("Input"));
    }
}
