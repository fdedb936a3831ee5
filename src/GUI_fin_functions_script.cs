/*
 * Runs the end-of-race screen. On wake it reads the race results held by the scene_manager
 * singleton, orders the trucks by total time, fills a grid of labels, highlights the player's
 * place and opens the email panel for score submission. In championship mode (gameMode 3), next()
 * hands out rewardTab points in time order and adds the points stored in playersPts. It then
 * reorders the trucks by points and redraws the same grid. next2() goes on to the following track,
 * or home after the third, and restart() takes this race's points back out before scene_manager
 * reloads. Score submission runs through validMail(), which checks the address, saves it and
 * starts the sendScore coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Globalization;

public class GUI_fin_functions_script : MonoBehaviour
{

    /// <summary>
    /// Tracks whether the email panel is open; submit() sets it and a successful send clears it.
    /// </summary>
    private bool toggleSub = false;
    /// <summary>
    /// May be left unassigned; Awake only writes the welcome text when it is set.
    /// </summary>
    public SpriteText msg;

    /// <summary>
    /// Shows the championship track out of three, for example "2/3".
    /// </summary>
    public UILabel trackNum;

    /// <summary>
    /// menuClassement holds the time ranking, menuChampionnat the points ranking and menuMail the
    /// email entry; next() swaps the first two.
    /// </summary>
    public GameObject menuClassement,menuChampionnat,menuMail;
    public UIInput txtFld;
    public UILabel log; 
    /// <summary>
    /// A flat label grid used three entries per truck (name, then two value columns), so it needs
    /// at least three labels per truck in the list being drawn; the second truck fills entries 3, 4
    /// and 5.
    /// </summary>
    public UILabel[] msgTab;

    /// <summary>
    /// Points by finishing place, with index 0 for first.
    /// </summary>
    public int[] rewardTab;
    private int rank = 5;

    /// <summary>
    /// One highlight object per place; selectRank turns on only the entry at place minus one.
    /// </summary>
    public List<GameObject> tabSel = new List<GameObject>();
		
	public AudioSource musiqueSource;

    /// <summary>
    /// tabTime holds the time ranking shown first; its order decides which rewardTab entry each truck
    /// receives in next().
    /// </summary>
    private List<truckClass> tabTime = new List<truckClass>();
    /// <summary>
    /// The points ranking, built in next() from a copy of truckTab.
    /// </summary>
    private List<truckClass> tabPoints = new List<truckClass>();

    /// <summary>
    /// Both extra menus are hidden first, so the submit(true) at the end is what opens the mail
    /// panel over the time ranking.
    /// </summary>
    void Awake()
    {
		musiqueSource.volume = Singleton<scene_manager_script>.Instance.volumeGeneral;
		Singleton<scene_manager_script>.Instance.playZik1();
		
            if (msg != null)
                msg.Text = "Welcome - " + Singleton<scene_manager_script>.Instance.player_name;
        trackNum.text = Singleton<scene_manager_script>.Instance.champTrack + "/3";
        menuChampionnat.SetActive(false);
        menuMail.SetActive(false);
        

        // pos is 1-based, so selectRank(3) lights tabSel[2].
        selectRank(Singleton<scene_manager_script>.Instance.pos);
        // setTabPerTime returns a new sorted list and leaves truckTab in its own order.
        tabTime = setTabPerTime(Singleton<scene_manager_script>.Instance.truckTab);
        fillTab(tabTime);

        PublishToWall();
        submit(true);
    }
	
	
	/// <summary>
	/// Volume is copied again each frame, so a change to volumeGeneral is followed while this
	/// screen is open.
	/// </summary>
	void Update(){
		musiqueSource.volume = Singleton<scene_manager_script>.Instance.volumeGeneral;
	}

    /// <summary>
    /// The bool parameter is a guard: a call with false does nothing. The same holds for restart,
    /// next and next2.
    /// </summary>
    public void home(bool check)
    {
        if (check == false)
            return;

        SceneManager.LoadScene("SN_GUI_mainMenu");
    }

    /// <summary>
    /// Once the points table is showing, next() has already added this race's points, so they are
    /// subtracted from each totalPoints and playersPts entry before the reload. For example, a
    /// truck with totalPoints 18 and points 10 goes back to 8.
    /// </summary>
    public void restart(bool check)
    {
        if (check == false)
            return;

        // activeSelf on menuChampionnat tells whether next() has already run for this race.
        if (menuChampionnat.activeSelf)
        {
            for (int i = 0; i < Singleton<scene_manager_script>.Instance.truckTab.Count; i++)
            {
                truckClass tc = Singleton<scene_manager_script>.Instance.truckTab[i];
                tc.totalPoints -= tc.points;
                // Writes by index i of scene_manager's truckTab, which shares its order with
                // playersPts.
                Singleton<scene_manager_script>.Instance.playersPts[i] = tc.totalPoints;
            }
        }

        Singleton<scene_manager_script>.Instance.restart();
    }

    /// <summary>
    /// Opens or closes the email panel; on opening, it refills the field from the email that
    /// validMail saved in PlayerPrefs.
    /// </summary>
    void submit(bool check)
    {
        toggleSub = check;
        if (toggleSub)
        {
            menuMail.SetActive(true);
            if (PlayerPrefs.HasKey("email"))
                txtFld.text = PlayerPrefs.GetString("email");
        }
        else
        {
            menuMail.SetActive(false);
        }
    }

    /// <summary>
    /// Picks an ordinal suffix from pos (1 st, 2 nd, 3 rd, otherwise th), a track title from track
    /// 1 to 3 and a difficulty tag from diff 1 to 3, then builds two strings with the stored player
    /// name. A track or diff outside 1 to 3 leaves that part empty.
    /// </summary>
    private void PublishToWall()
    {

        string posi = string.Empty;
        if (Singleton<scene_manager_script>.Instance.pos == 1)
            posi = "st";
        else if (Singleton<scene_manager_script>.Instance.pos == 2)
            posi = "nd";
        else if (Singleton<scene_manager_script>.Instance.pos == 3)
            posi = "rd";
        else
            posi = "th";

        string trk = string.Empty;
        if (Singleton<scene_manager_script>.Instance.track == 1)
            trk = "Premium Ring";
        else if (Singleton<scene_manager_script>.Instance.track == 2)
            trk = "Speed Truck Ring";
        else if (Singleton<scene_manager_script>.Instance.track == 3)
            trk = "High Wind Track";

        string dif = string.Empty;
        if (Singleton<scene_manager_script>.Instance.diff == 1)
            dif = " (Easy)";
        if (Singleton<scene_manager_script>.Instance.diff == 2)
            dif = " (Medium)";
        if (Singleton<scene_manager_script>.Instance.diff == 3)
            dif = " (Hard)";
        string name = PlayerPrefs.GetString("Player Name") + " has made a race in Jalberex trucks Racing";
        // transformInTimeUnits turns 83.5 seconds into "01m 23s 500ms".
        string txt = PlayerPrefs.GetString("Player Name") + " has completed the " + trk + " in " + transformInTimeUnits(Singleton<scene_manager_script>.Instance.score) + " and finished in " + Singleton<scene_manager_script>.Instance.pos + posi + " position" + dif;
    }

    /// <summary>
    /// Share results are only logged: a cancel or error first, otherwise the post id when one comes
    /// back, otherwise a plain success line.
    /// </summary>
    void FBFeedShareCallback(Facebook.Unity.IShareResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("FaceBook Published");
        }
    }

    /// <summary>
    /// Outside championship mode this just goes to the main menu.
    /// </summary>
    void next(bool check)
    {
        if (check == false)
            return;

        if (Singleton<scene_manager_script>.Instance.gameMode == 3)
        {
            menuChampionnat.SetActive(true);
            menuClassement.SetActive(false);
            menuMail.SetActive(false);
            truckClass tc;
            // Index i doubles as the finishing place, so rewardTab needs at least tabTime.Count
            // entries. For example, with rewardTab = {10,8,6,...} the fastest truck gets 10.
            for (int i = 0; i < tabTime.Count; i++)
            {
                tc = tabTime[i];
                tc.points = rewardTab[i];
                tc.totalPoints += rewardTab[i];
            }
            // truckTab and playersPts are walked by the same index. Each truck's running total
            // gets its stored playersPts entry added, and the sum is written back for the next
            // race.
            for (int i = 0; i < Singleton<scene_manager_script>.Instance.truckTab.Count; i++)
            {
                tc = Singleton<scene_manager_script>.Instance.truckTab[i];
                tc.totalPoints += Singleton<scene_manager_script>.Instance.playersPts[i];
                Singleton<scene_manager_script>.Instance.playersPts[i] = tc.totalPoints;
            }

            // setTabPerPoint sorts a copy, so truckTab keeps its order for a restart.
            tabPoints = setTabPerPoint(Singleton<scene_manager_script>.Instance.truckTab);
            fillTabPoints(tabPoints);
            // getRank gives the 1-based place of the truck whose Name matches player_name.
            selectRank(getRank(tabPoints));
        }
        else
            home(true);
    }

    /// <summary>
    /// champTrack counts from 1 to 3. Below 3 it advances and reloads through scene_manager; at 3
    /// the championship ends at the main menu.
    /// </summary>
    void next2(bool check)
    {
        if (check == false)
            return;

        if (Singleton<scene_manager_script>.Instance.champTrack != 3)
        {
            Singleton<scene_manager_script>.Instance.champTrack += 1;
            Singleton<scene_manager_script>.Instance.restart();
        }
        else
            home(true);
    }

    /// <summary>
    /// The check only requires at least three characters and an @ anywhere, so "a@b" passes and
    /// "ab" fails. Every message shown in log is hidden three seconds later through hideLog.
    /// </summary>
    void validMail()
    {
        Debug.Log("validMail");
        bool valid = false;
        if (txtFld.text.Length >= 3 && txtFld.text.IndexOf("@") != -1)
            valid = true;

        if (valid != true)
        {
            Debug.Log("Mail is invalid");
            log.gameObject.SetActive(true);
            log.text = "invalid email.";
            Invoke("hideLog", 3);
        }
        else
        {
            Debug.Log("Mail is valid");
            PlayerPrefs.SetString("email", txtFld.text);
            // Platform 2 sends straight away; other platforms first require some network to be
            // reachable.
            if (Singleton<scene_manager_script>.Instance.plateforme != 2)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    StartCoroutine(sendScore());
                }
                else
                {
                    Debug.Log("No internet");
                    log.gameObject.SetActive(true);
                    log.text = "check your device connection.";
                    Invoke("hideLog", 3);
                }
            }
            else
                StartCoroutine(sendScore());
        }
    }

    /// <summary>
    /// Clears the saved name and email and the in-memory player_name before leaving, so the next
    /// session starts without them.
    /// </summary>
    void decoName()
    {
        PlayerPrefs.DeleteKey("Player Name");
        PlayerPrefs.DeleteKey("email");
        Singleton<scene_manager_script>.Instance.player_name = string.Empty;
        home(true);
    }

    /// <summary>
    /// Shows progress in log, sends the request and waits for it. Only a success closes the email
    /// panel; a failure leaves it open for another try.
    /// </summary>
    IEnumerator sendScore()
    {
        Debug.Log("sendScore");
        log.gameObject.SetActive(true);
        log.text = "submitting score ...";
        string urlBase;
        if (Application.dataPath.Contains("https://"))
            urlBase = "https://scores.example/game/apis/apitruck.php?action=savescore&email=";
        else
            urlBase = "http://scores.example/game/apis/apitruck.php?action=savescore&email=";
        // The email and player name are URL-escaped. The track id and the score go into the query
        // as they are, the score with a dot decimal.
        WWW download = new WWW(urlBase + WWW.EscapeURL(PlayerPrefs.GetString("email")) + "&scoreid=" + Singleton<scene_manager_script>.Instance.track + "&score=" + Singleton<scene_manager_script>.Instance.score.ToString(CultureInfo.InvariantCulture) + "&pseudo=" + WWW.EscapeURL(Singleton<scene_manager_script>.Instance.player_name));
        yield return download;

        if (download.error != null)
        {
            log.text = "submit fail.";
            Invoke("hideLog", 3);
        }
        else
        {
            log.text = "score successfully sent.";
            Invoke("hideLog", 3);
            toggleSub = false;
            menuMail.SetActive(false);
        }
    }

    /// <summary>
    /// Scans t from the top and returns index plus one, so the leader gives 1.
    /// </summary>
    int getRank(List<truckClass> t)
    {
        int i = 0;
        truckClass tc = t[i];
        while (tc.Name != Singleton<scene_manager_script>.Instance.player_name)
        {
            i++;
            tc = t[i];
        }
        return i + 1;
    }

    /// <summary>
    /// Selection sort by ascending totalTime on a copy: each pass moves the smallest remaining time
    /// into the result. Only a strictly smaller time replaces the pick, so ties keep the earlier
    /// truck; times {95, 90, 90} give the order second, third, first.
    /// </summary>
    List<truckClass> setTabPerTime(List<truckClass> tab)
    {
        List<truckClass> tempTab = new List<truckClass>();
        tab.ForEach(delegate(truckClass i) {
            tempTab.Add(i);
        });
        float n;
        int k, l, x;
        truckClass tc;
        List<truckClass> temp = new List<truckClass>();
        x = tempTab.Count;
        for (l = 0; l < x; l++)
        {
            tc = tempTab[0];
            n = tc.totalTime;
            k = 0;
            for (int j = 0; j < tempTab.Count; j++)
            {
                tc = tempTab[j];
                if (n > tc.totalTime)
                {
                    n = tc.totalTime;
                    k = j;	
                }
            }
            temp.Add(tempTab[k]);
            tempTab.RemoveAt(k);
        }
        return temp;
    }

    /// <summary>
    /// Selection sort by descending totalPoints on a copy, so the caller's list is left untouched.
    /// </summary>
    List<truckClass> setTabPerPoint(List<truckClass> tab)
    {
        int n, k, l;
        truckClass tc;
        List<truckClass> temp = new List<truckClass>(tab);
        List<truckClass> fin = new List<truckClass>();
        l = temp.Count;
        for (int i = 0; i < l; i++)
        {
            tc = temp[0];
            n = tc.totalPoints;
            k = 0;
            for (int j = 0; j < temp.Count; j++)
            {
                tc = temp[j];
                // The strict < keeps the earlier truck when points are equal, so ties stay in
                // truckTab order.
                if (n < tc.totalPoints)
                {
                    n = tc.totalPoints;
                    k = j;
                }
            }
            fin.Add(temp[k]);
            temp.RemoveAt(k);
        }
        return fin;
    }

    /// <summary>
    /// Writes the name, best lap and total time for each truck; unfinished times show as "---".
    /// </summary>
    void fillTab(List<truckClass> tab)
    {
        int k = 0;
        foreach (truckClass tc in tab)
        {
            msgTab[k++].text = tc.Name;
            msgTab[k++].text = transformInTime(tc.bestLap);
            msgTab[k++].text = transformInTime(tc.totalTime);
        }
    }

    /// <summary>
    /// Writes the name, the running total and then this race's points.
    /// </summary>
    void fillTabPoints(List<truckClass> tab)
    {
        int k = 0;
        foreach (truckClass tc in tab)
        {
            msgTab[k++].text = tc.Name;
            msgTab[k++].text = tc.totalPoints.ToString();
            msgTab[k++].text = tc.points.ToString();
        }
    }


    /// <summary>
    /// i is a 1-based place; a place of 0, or one beyond tabSel, hides every entry.
    /// </summary>
    void selectRank(int i)
    {
        for (int j = 0; j < tabSel.Count; j++)
        {
            if (j == i - 1)
                tabSel[j].SetActive(true);
            else
                tabSel[j].SetActive(false);
        }
    }

    /// <summary>
    /// Splits seconds into minutes, seconds and milliseconds, padded to 2, 2 and 3 digits. For
    /// example, 83.5 gives "01' 23'' 500"; minutes above 99 simply grow wider.
    /// </summary>
    string transformInTime(float t)
    {
        int mill, minut, sec;
        string s1 = string.Empty;
        string s2 = string.Empty;
        string s3 = string.Empty;
        // Times of Vehicle.unfinished (3000 seconds) or more, an unfinished driver's, are shown as
        // "---".
        if (t < Vehicle.unfinished)
        {
            mill = (int)Mathf.Floor((t - Mathf.Floor(t)) * 1000);
            minut = (int)Mathf.Floor((Mathf.Floor(t)) / 60);

            sec = (int)Mathf.Floor(t) - minut * 60;

            s1 = minut.ToString();
            if (s1.Length == 1)
            {
                s1 = "0" + s1;
            }
            s2 = sec.ToString();
            if (s2.Length == 1)
            {
                s2 = "0" + s2;
            }
            s3 = mill.ToString();
            if (s3.Length == 1)
            {
                s3 = "00" + s3;
            }
            else if (s3.Length == 2)
            {
                s3 = "0" + s3;
            }
            return s1 + "' " + s2 + "'' " + s3;
        }
        else
        {
            return "---";
        }
    }

    /// <summary>
    /// Uses the same split as transformInTime but with unit letters, for the text built in
    /// PublishToWall.
    /// </summary>
    string transformInTimeUnits(float t)
    {
        int mill, minut, sec;
        string s1 = string.Empty;
        string s2 = string.Empty;
        string s3 = string.Empty;
        if (t < Vehicle.unfinished)
        {
            mill = (int)Mathf.Floor((t - Mathf.Floor(t)) * 1000);
            minut = (int)Mathf.Floor((Mathf.Floor(t)) / 60);

            sec = (int)Mathf.Floor(t) - minut * 60;

            s1 = minut.ToString();
            if (s1.Length == 1)
            {
                s1 = "0" + s1;
            }
            s2 = sec.ToString();
            if (s2.Length == 1)
            {
                s2 = "0" + s2;
            }
            s3 = mill.ToString();
            if (s3.Length == 1)
            {
                s3 = "00" + s3;
            }
            else if (s3.Length == 2)
            {
                s3 = "0" + s3;
            }
            return s1 + "m " + s2 + "s " + s3 + "ms";
        }
        else
        {
            return "---";
        }
    }

    /// <summary>
    /// Target of the delayed Invoke calls that hide log messages.
    /// </summary>
    void hideLog()
    {
        log.gameObject.SetActive(false);
    }
}
