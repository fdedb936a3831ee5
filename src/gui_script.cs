/*
 * Drives the in-race HUD. Every fifth frame it copies speed, total and lap time, lap number and
 * position from the game_manager singleton into labels and the speedometer animation. The V and P
 * keys toggle the camera view flag and pause, and button handlers pause, resume, restart or exit
 * through game_manager and scene_manager. startEnd() closes the pause and race menus and runs
 * star(), which shows the player's name, final place and a medal for places 1 to 3. star() then
 * reveals LBL after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class gui_script : Singleton<gui_script>
{
    //for Speedo Script
    public GameObject SN_ingame_gui, pack;

    private GameObject scpt;
    /// <summary>
    /// The speedometer clip from pack's PackedSprite, positioned from speed in Update.
    /// </summary>
    UVAnimation packed;


    private SpriteText textfield, textfieldTotalT, textfieldLapT;
    public UILabel SN_textfield, SN_textfieldTotalT, SN_textfieldLapT;
    private SpriteText LapNum, posText, posMax, lapMax;
    public UILabel SN_LapNum, SN_posText, SN_posMax, SN_lapMax;
    private int milliSec, second, minute;
    private string string1, string2, string3;
    private string textTotalTime, textLapTime;

    /// <summary>
    /// The last values drawn, so the lap and position labels are only rewritten when they change.
    /// </summary>
    private int lastPos, lastLap;

    /// <summary>
    /// A frame counter: the HUD refreshes when it reaches 5 and then resets, so labels update on
    /// one frame in five.
    /// </summary>
    private int delais;

    //Buttons Scripts
    public GameObject menu, pauseMenu;
    public GameObject gam { get; private set; }
    public GameObject TotalT { get; private set; }
    public GameObject LapT { get; private set; }
    public GameObject LapN { get; private set; }
    public GameObject Pos { get; private set; }
    public GameObject PosMax { get; private set; }
    public GameObject LapMax { get; private set; }
    public GameObject cache { get; private set; }

    //Logo
    public UIPanelManager panMan;
    public GameObject LBL;
    /// <summary>
    /// Set to pauseMenu in Start; pauseBt_S and pauseBt toggle through it, so they need Start to
    /// have run.
    /// </summary>
    public GameObject pauseMenu_S { get; private set; }
    public UILabel Name, rank;

    /// <summary>
    /// Makes star() fill the result panel only once; later runs just show LBL again.
    /// </summary>
    bool getRanks;
    int finalRank;

    public GameObject SN_RatingListBg,med1,med2,med3;
    public GameObject loadingScreen;
    /// <summary>
    /// The camera view flag flipped by V and vueBt; it starts true in both Awake and Start.
    /// </summary>
    public bool camExt { get; set; }

    /// <summary>
    /// The result panel, the medals and LBL are hidden before the first frame, so no part of the
    /// end screen shows during the race.
    /// </summary>
    void Awake()
    {
        camExt = true;

        SN_RatingListBg.SetActive(false);
        med1.SetActive(false);
        med2.SetActive(false);
        med3.SetActive(false);
        LBL.SetActive(false);
    }

    void SetGUITexture(GUITexture text, float x, float y, float width, float height)
    {
        Rect pixels = text.pixelInset;
        pixels.Set(text.pixelInset.x, text.pixelInset.y, width, height);
    }


    void Start()
    {
        SN_RatingListBg.SetActive(false);
        med1.SetActive(false);
        med2.SetActive(false);
        med3.SetActive(false);
        LBL.SetActive(false);

        // Centres the inset on the texture's origin so the loading screen covers the whole screen;
        // at 1920x1080 this gives Rect(-960, -540, 1920, 1080).
        loadingScreen.GetComponent<GUITexture>().pixelInset = new Rect(-(Screen.width/2), -(Screen.height / 2), Screen.width,Screen.height);

		scpt = GameObject.Find("game_manager");
		
		packed = pack.GetComponent<PackedSprite>().GetAnim("AnimationSpeed");
		
        SN_textfield.text = Singleton<game_manager_script>.Instance.vitesse.ToString();
        SN_posMax.text = "/" + Singleton<game_manager_script>.Instance.playerMax.ToString();
        SN_posText.text = "P>" + Singleton<game_manager_script>.Instance.pos.ToString();
        // The lap maximum is only shown for gameMode above 1; otherwise it reads "/X".
        if (Singleton<scene_manager_script>.Instance.gameMode > 1)
            SN_lapMax.text = "/" + Singleton<game_manager_script>.Instance.lapMax.ToString();
        else
            SN_lapMax.text = "/X";
        SN_LapNum.text = "L>" + Singleton<game_manager_script>.Instance.lapNum.ToString();

        // The pause menu matches pause_bool as it stands when the scene starts.
        if (Singleton<game_manager_script>.Instance.pause_bool)
            pauseMenu.SetActive(true);
        else
            pauseMenu.SetActive(false);

        camExt = true;

        pauseMenu_S = pauseMenu;

        getRanks = false;
    }

    void Update()
    {
        delais++;

        if (Input.GetKeyDown(KeyCode.V))
        {
            camExt = !camExt;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            pauseBt_S();
        }


        if (delais == 5)
        {
           
            // Speed is scaled by 155 and shifted down by 0.15, so a speed of 77.5 sets the clip
            // position to 0.35.
            packed.SetClipPosition((Singleton<game_manager_script>.Instance.vitesse/155f) - 0.15f);
		
            SN_textfield.text = Singleton<game_manager_script>.Instance.vitesse.ToString();
            // Uses the same minute, second and millisecond split and padding as the result screen;
            // a timer of 61.25 shows "01' 01'' 250".
            milliSec = (int)Mathf.Floor((Singleton<game_manager_script>.Instance.timer - Mathf.Floor(Singleton<game_manager_script>.Instance.timer)) * 1000);
            minute = (int)Mathf.Floor((Mathf.Floor(Singleton<game_manager_script>.Instance.timer)) / 60);

            second = (int)Mathf.Floor(Singleton<game_manager_script>.Instance.timer) - minute * 60;

            string1 = minute.ToString();
            if (string1.Length == 1)
            {
                string1 = "0" + string1;
            }
            string2 = second.ToString();
            if (string2.Length == 1)
            {
                string2 = "0" + string2;
            }
            string3 = milliSec.ToString();
            if (string3.Length == 1)
            {
                string3 = "00" + string3;
            }
            else if (string3.Length == 2)
            {
                string3 = "0" + string3;
            }

            SN_textfieldTotalT.text = string1 + "' " + string2 + "'' " + string3;


            // Repeats the split for lapTimer, reusing the same scratch fields.
            milliSec = (int)Mathf.Floor((Singleton<game_manager_script>.Instance.lapTimer - Mathf.Floor(Singleton<game_manager_script>.Instance.lapTimer)) * 1000);
            minute = (int)Mathf.Floor((Mathf.Floor(Singleton<game_manager_script>.Instance.lapTimer)) / 60);

            second = (int)Mathf.Floor(Singleton<game_manager_script>.Instance.lapTimer) - minute * 60;

            string1 = minute.ToString();
            if (string1.Length == 1)
            {
                string1 = "0" + string1;
            }
            string2 = second.ToString();
            if (string2.Length == 1)
            {
                string2 = "0" + string2;
            }
            string3 = milliSec.ToString();
            if (string3.Length == 1)
            {
                string3 = "00" + string3;
            }
            else if (string3.Length == 2)
            {
                string3 = "0" + string3;
            }

            SN_textfieldLapT.text = string1 + "' " + string2 + "'' " + string3;

            if (lastLap != Singleton<game_manager_script>.Instance.lapNum)
            {
                SN_LapNum.text = "L>" + Singleton<game_manager_script>.Instance.lapNum.ToString();
                lastLap = Singleton<game_manager_script>.Instance.lapNum;
            }

            if (lastPos != Singleton<game_manager_script>.Instance.pos)
            {
                SN_posText.text = "P>" + Singleton<game_manager_script>.Instance.pos.ToString();
                lastPos = Singleton<game_manager_script>.Instance.pos;
            }

            delais = 0;
        }
    }

    /// <summary>
    /// Sets the touch flag for this frame only, since InputManagerIphone clears it after reading;
    /// the button has to fire on each frame it is held.
    /// </summary>
    void accelerate()
    {
        if(InputManagerIphone.Instance != null)
            InputManagerIphone.Instance.acc = true;

    }

    void brake()
    {
        if (InputManagerIphone.Instance != null)
            InputManagerIphone.Instance.braking = true;
    }

    
    public void hideCache() {

        if (cache != null)
        {
            cache.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles pause_bool and shows or hides the pause menu to match; the P key calls it too.
    /// </summary>
    public void pauseBt_S()
    {
        Singleton<game_manager_script>.Instance.pause_bool = !Singleton<game_manager_script>.Instance.pause_bool;
        if (Singleton<game_manager_script>.Instance.pause_bool)
            pauseMenu_S.SetActive(true);
        else
            pauseMenu_S.SetActive(false);
    }

    /// <summary>
    /// The same toggle as pauseBt_S, for a button handler.
    /// </summary>
    void pauseBt()
    {
        Singleton<game_manager_script>.Instance.pause_bool = !Singleton<game_manager_script>.Instance.pause_bool;
        if (Singleton<game_manager_script>.Instance.pause_bool)
            pauseMenu_S.SetActive(true);
        else
            pauseMenu_S.SetActive(false);
    }

    void vueBt()
    {
        camExt = !camExt;
    }

    /// <summary>
    /// Clears pause instead of toggling it, so a second press keeps the game running.
    /// </summary>
    void resume()
    {
        Singleton<game_manager_script>.Instance.pause_bool = false;
        pauseMenu.SetActive(false);
    }

    /// <summary>
    /// Hides the in-race GUI, asks scene_manager to restart, then clears pause so the next race
    /// does not start paused.
    /// </summary>
    void restart()
    {
        if (SN_ingame_gui != null)
            SN_ingame_gui.SetActive(false);

        Singleton<scene_manager_script>.Instance.restart();
        if (Singleton<game_manager_script>.Instance.pause_bool == true)
        {
            Singleton<game_manager_script>.Instance.pause_bool = false;
        }

    }

    /// <summary>
    /// Resets Time.timeScale to 1 before loading the main menu and shows the loading screen while
    /// the scene loads.
    /// </summary>
    void exit()
    {
        if (SN_ingame_gui != null)
            SN_ingame_gui.SetActive(false);

        Time.timeScale = 1;
        Singleton<scene_manager_script>.Instance.playZik1();
        loadingScreen.SetActive(true);
        SceneManager.LoadScene("SN_GUI_mainMenu");
    }

    /// <summary>
    /// Waits 0.1 s, hides the in-race GUI, then fills the name and place from scene_manager. The
    /// background shows for every place, but a medal only for places 1, 2 or 3. LBL appears 0.3 s
    /// later on every run.
    /// </summary>
    IEnumerator star()
    {
        if (!getRanks)
        {
            yield return new WaitForSeconds(0.1f);

            if (SN_ingame_gui != null && SN_ingame_gui.activeSelf)
                SN_ingame_gui.SetActive(false);

            finalRank = Singleton<scene_manager_script>.Instance.pos;

            LBL.SetActive(false);
            getRanks = true;
            Name.text = Singleton<scene_manager_script>.Instance.player_name;
            rank.text = finalRank.ToString();
            med1.SetActive(false);
            med2.SetActive(false);
            med3.SetActive(false);
            switch (finalRank)
            {
                case 1:
                    SN_RatingListBg.SetActive(true);
                    med1.SetActive(true);
                    break;
                case 2:
                    SN_RatingListBg.SetActive(true);
                    med2.SetActive(true);
                    break;
                case 3:
                    SN_RatingListBg.SetActive(true);
                    med3.SetActive(true);
                    break;
                default:
                    SN_RatingListBg.SetActive(true);
                    med1.SetActive(false);
                    med2.SetActive(false);
                    med3.SetActive(false);
                    break;
            }            
        }
        yield return new WaitForSeconds(0.3f);
        LBL.SetActive(true);
    }

    /// <summary>
    /// Unpauses and hides the pause and race menus before the result coroutine starts.
    /// </summary>
    public void startEnd()
    {
            Singleton<game_manager_script>.Instance.pause_bool = false;
            pauseMenu.SetActive(false);

            if (menu != null)
                menu.SetActive(false);

            StartCoroutine(star());
       
    }

    /// <summary>
    /// Unlike exit, this stops the music instead of restarting it and leaves Time.timeScale as it
    /// is.
    /// </summary>
    void loader()
    {
		Singleton<scene_manager_script>.Instance.stopZik();
        loadingScreen.SetActive(true);
        SceneManager.LoadScene("SN_GUI_mainMenu");
    }
}
