/*
 * Drives a selection screen where the player picks a car, track and missile. Each choice is stored
 * in PlayerPrefs as a 1-based integer under "Vehicle", "Track" or "Missile"; picking a locked item
 * calls one of three dialog controllers instead. Start shows the current previews and sound state.
 * Update refreshes the coin count and handles the Android back key. The settings panel writes
 * difficulty, car speed and sound preferences and greys the chosen buttons. Play loads "Level1"
 * asynchronously behind a loading panel with a progress slider. The string key "Sound" is shared
 * by Awake, Start, SoundButtons and SoundButton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class mainUi : MonoBehaviour {

    /// <summary>
    /// Preview images for the selected car, track and missile, assigned by showPreviews.
    /// </summary>
    public Image imageComponent1;
    public Image imageComponent2;
    public Image imageComponent3;
    /// <summary>
    /// Indexed by the stored selection minus one, so element 0 is shown for selection 1.
    /// </summary>
    public Sprite[] carImages;
    public Sprite[] trackImages;
    public Sprite[] missileImages;

    /// <summary>
    /// dc, dc2 and dc3 receive setDialog calls for locked cars, tracks and missiles respectively;
    /// Update also checks each one's dialogImage before honouring the back key.
    /// </summary>
    public dialogController dc;
    public dialogController dc2;
    public dialogController dc3;

    public Text availableCoins;

    public Image loadingImage;
    public Slider slider;
    /// <summary>
    /// Kept in a field so the loading coroutine can poll the same operation across frames.
    /// </summary>
    private AsyncOperation async;
  
    public Image settingImage;
    public Button easyBtn;
    public Button midiumBtn;
    public Button hardBtn;
    public Button slowCar;
    public Button midiumCar;
    public Button fastCar;
    public Button soundOnBtn;
    public Button soundOffBtn;

    
    public Button soundBtn;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public Text soundText;
    public AudioSource backgroundTrack;


    /// <summary>
    /// Awake runs before Start, so the music begins as soon as the object loads if sound is
    /// enabled.
    /// </summary>
    void Awake() {

        // Sound is on only when the stored value is exactly "On". A missing key counts as "On".
        if (PlayerPrefs.GetString("Sound", "On").Equals("On")) {

            backgroundTrack.Play();
        }
    }
    void Start () {
        settingImage.gameObject.SetActive(false);
        // Keeps the device screen from dimming while this scene is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (PlayerPrefs.GetString("Sound", "On").Equals("On")) {

            soundBtn.image.sprite = soundOnSprite;
            soundText.text = "Sound On";
        }
        else {

            soundBtn.image.sprite = soundOffSprite;
            soundText.text = "Sound Off";
        }
       
        showPreviews();
    }
	
	void Update () {

        // Read every frame so coins credited elsewhere show up at once; a missing key reads as 0.
        availableCoins.text = " " + PlayerPrefs.GetInt("Coins");

        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {

            // Leaves only when no overlay is open (loading, settings or any of the three dialogs),
            // so the back key cannot interrupt a load or a dialog. GetKey is true on every frame
            // the key is held.
            if (!loadingImage.gameObject.activeSelf && !settingImage.gameObject.activeSelf && !dc.dialogImage.gameObject.activeSelf && !dc2.dialogImage.gameObject.activeSelf && !dc3.dialogImage.gameObject.activeSelf) {

                SceneManager.LoadScene("mainMenu");
            }
        }
    }

    public void Back() {

        SceneManager.LoadScene("mainMenu");
    }

    public void Play() {

        // Time.timeScale is global and survives scene loads, so a paused value of 0 would carry
        // into the level.
        if (Time.timeScale == 0) {

            Time.timeScale = 1;
        }

        StartCoroutine(LoadingScreen("Level1"));
    }

    // THIS FUNCTION IS CALLED TO LOAD NEXT SCENE
    IEnumerator LoadingScreen(string scnName) {

        loadingImage.gameObject.SetActive(true);
        async = SceneManager.LoadSceneAsync(scnName);
        backgroundTrack.Stop();
        // While activation is held off, Unity stops reporting progress at 0.9 once loading
        // finishes, and the scene does not switch until allowSceneActivation becomes true.
        async.allowSceneActivation = false;

        while (!async.isDone) {

            slider.value = async.progress;
            // At 0.9 the bar is forced to full and activation is released, which lets isDone
            // become true and ends the loop on a later frame.
            if (async.progress == 0.9f) {
                slider.value = 1f;
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// The first track, missile and car need no purchase check; every other one requires its
    /// "TrackBuyN", "MissileBuyN" or "CarBuyN" key to equal "Buy".
    /// </summary>
    public void Track1() {

        PlayerPrefs.SetInt("Track", 1);
        showPreviews();
    }

    public void Track2() {

        // A missing key defaults to "NotBuy", so an unbought item counts as locked and the stored
        // selection is left unchanged.
        if (PlayerPrefs.GetString("TrackBuy2", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Track", 2);
            showPreviews();
        }
        else {

            // A locked item passes a 0-based slot index among that category's lockable items, plus
            // a second number, to its category's dialog controller. For example, Track2 passes
            // slot 0 and Track3 passes slot 1.
            dc2.setDialog(0, 1000);
        }
    }

    public void Track3() {

        if (PlayerPrefs.GetString("TrackBuy3", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Track", 3);
            showPreviews();
        }
        else {

            dc2.setDialog(1, 2000);
        }
    }

    public void Missile1() {

        PlayerPrefs.SetInt("Missile", 1);
        showPreviews();
    }

    public void Missile2() {

        if (PlayerPrefs.GetString("MissileBuy2", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Missile", 2);
            showPreviews();
        }
        else {

            dc3.setDialog(0, 1000);
        }
    }

    public void Missile3() {

        if (PlayerPrefs.GetString("MissileBuy3", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Missile", 3);
            showPreviews();
        }
        else {

            dc3.setDialog(1, 2000);
        }
    }

    public void Car1() {

        PlayerPrefs.SetInt("Vehicle", 1);
        showPreviews();
    }

    public void Car2() {

        if (PlayerPrefs.GetString("CarBuy2", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 2);
            showPreviews();
        }
        else {

            dc.setDialog(0, 300);
        }
    }

    public void Car3() {

        if (PlayerPrefs.GetString("CarBuy3", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 3);
            showPreviews();
        }
        else {

            dc.setDialog(1, 500);
        }
    }

    public void Car4() {

        if (PlayerPrefs.GetString("CarBuy4", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 4);
            showPreviews();
        }
        else {

            dc.setDialog(2, 800);
        }
    }

    public void Car5() {

        if (PlayerPrefs.GetString("CarBuy5", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 5);
            showPreviews();
        }
        else {

            dc.setDialog(3, 1000);
        }
    }

    public void Car6() {

        if (PlayerPrefs.GetString("CarBuy6", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 6);
            showPreviews();
        }
        else {

            dc.setDialog(4, 1500);
        }
    }

    public void Car7() {

        if (PlayerPrefs.GetString("CarBuy7", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 7);
            showPreviews();
        }
        else {

            dc.setDialog(5, 1200);
        }
    }

    public void Car8() {

        if (PlayerPrefs.GetString("CarBuy8", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 8);
            showPreviews();
        }
        else {

            dc.setDialog(6, 2000);
        }
    }

    public void Car9() {

        if (PlayerPrefs.GetString("CarBuy9", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 9);
            showPreviews();
        }
        else {

            dc.setDialog(7, 2500);
        }
    }

    public void Car10() {

        if (PlayerPrefs.GetString("CarBuy10", "NotBuy").Equals("Buy")) {

            PlayerPrefs.SetInt("Vehicle", 10);
            showPreviews();
        }
        else {

            dc.setDialog(8, 3000);
        }
    }

    public void Settings() {

        settingImage.gameObject.SetActive(true);
        settingButtonsColor();
    }

    /// <summary>
    /// The value comes from the button's configured argument; settingButtonsColor recognises only
    /// 6, 8 and 10 for this key.
    /// </summary>
    public void DifficultyBtns(float initialSpeed) {

        PlayerPrefs.SetFloat("Game Difficulty", initialSpeed);
        settingButtonsColor();
    }

    /// <summary>
    /// settingButtonsColor recognises only 5, 6 and 8 for this key.
    /// </summary>
    public void CarHorizontalSpeedBtns(float carSpeed) {

        PlayerPrefs.SetFloat("Car Speed", carSpeed);
        settingButtonsColor();
    }

    /// <summary>
    /// Any tag other than "On" is stored unchanged and stops the music, and the settings buttons
    /// then show Off as chosen.
    /// </summary>
    public void SoundButtons(string tag) {

        PlayerPrefs.SetString("Sound", tag);

        if (PlayerPrefs.GetString("Sound", "On").Equals("On")) {

            backgroundTrack.Play();
        }
        else {

            backgroundTrack.Stop();
        }

        settingButtonsColor();
    }

    /**********************************************************/

    private void settingButtonsColor() {

        //initial speed buttons color setting
        float initialSpeed = PlayerPrefs.GetFloat("Game Difficulty", 6);

        // The chosen button is greyed and its siblings set to white. The defaults of 6 and 5 mark
        // easy and slow when nothing is stored. A stored value that matches no branch leaves all
        // three colours as they were.
        if (initialSpeed == 6) {

            easyBtn.image.color = Color.grey;
            midiumBtn.image.color = Color.white;
            hardBtn.image.color = Color.white;
        }

        else if (initialSpeed == 8) {

            midiumBtn.image.color = Color.grey;
            easyBtn.image.color = Color.white;
            hardBtn.image.color = Color.white;
        }

        else if (initialSpeed == 10) {

            hardBtn.image.color = Color.grey;
            midiumBtn.image.color = Color.white;
            easyBtn.image.color = Color.white;
        }

        //car speed buttons color setting
        float carSpeed = PlayerPrefs.GetFloat("Car Speed", 5);

        if (carSpeed == 5) {

            slowCar.image.color = Color.grey;
            midiumCar.image.color = Color.white;
            fastCar.image.color = Color.white;
        }

        else if (carSpeed == 6) {

            midiumCar.image.color = Color.grey;
            slowCar.image.color = Color.white;
            fastCar.image.color = Color.white;
        }

        else if (carSpeed == 8) {

            fastCar.image.color = Color.grey;
            slowCar.image.color = Color.white;
            midiumCar.image.color = Color.white;
        }
        
        //sound buttons color setting
        if (PlayerPrefs.GetString("Sound", "On").Equals("On")) {

            soundOnBtn.image.color = Color.grey;
            soundOffBtn.image.color = Color.white;
        }
        else {

            soundOnBtn.image.color = Color.white;
            soundOffBtn.image.color = Color.grey;
        }
    }

    /**********************************************************/
    private void showPreviews() {

        // Example: a stored "Vehicle" of 3 matches carIndex 2 and shows carImages[2]. A stored
        // value beyond the array length matches no index, so the previous sprite stays.
        for (int carIndex = 0; carIndex < carImages.Length; carIndex++) {

            if (PlayerPrefs.GetInt("Vehicle", 1) == (carIndex + 1)) {

                imageComponent1.sprite = carImages[carIndex];
            }
        }

        for (int trackIndex = 0; trackIndex < trackImages.Length; trackIndex++) {

            if (PlayerPrefs.GetInt("Track", 1) == (trackIndex + 1)) {

                imageComponent2.sprite = trackImages[trackIndex];
            }
        }

        for (int missileIndex = 0; missileIndex < missileImages.Length; missileIndex++) {

            if (PlayerPrefs.GetInt("Missile", 1) == (missileIndex + 1)) {

                imageComponent3.sprite = missileImages[missileIndex];
            }
        }
    }

    /**********************************************************/
    public void OKBUtton() {

        // Only hides the panel; each preference was already saved when its button was pressed.
        settingImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles sound while keeping the sprite, label, stored value and playback in step;
    /// SoundButtons writes the same key from the settings panel.
    /// </summary>
    public void SoundButton() {

        if (PlayerPrefs.GetString("Sound", "On").Equals("On")) {

            soundBtn.image.sprite = soundOffSprite;
            PlayerPrefs.SetString("Sound", "Off");
            soundText.text = "Sound Off";
            backgroundTrack.Stop();
        }
        else {

            soundBtn.image.sprite = soundOnSprite;
            PlayerPrefs.SetString("Sound", "On");
            soundText.text = "Sound On";
            backgroundTrack.Play();
        }
    }
}
