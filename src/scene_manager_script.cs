using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Lives across every scene: holds the player's choices and the race results, loads the scenes of a
/// race, shows the loading screen and plays the menu and race musics.
/// </summary>
public class scene_manager_script : Singleton<scene_manager_script>
{
	public string player_name = string.Empty;
	// 1 drive alone, 2 race, 3 championship of tracks 1 to 3.
	public int gameMode = 2;
	public int track = 1;
	public int champTrack;
	// 1 easy to 3 hard.
	public int diff = 1;
	// The player's colour, an index into game_manager_script.matList.
	public int truck = 1;
	// 0 desktop, 1 tablet or phone, 2 web.
	public int plateforme;
	public float volumeGeneral = 1;
	public float volumeFx = 1;
	public float sensitivity = 0.5f;

	// Results of the last race: the player's place and total time.
	public int pos;
	public float score;
	public List<truckClass> truckTab = new List<truckClass>();
	// Championship points, in the trucks' spawn order.
	public int[] playersPts = new int[6];

	public List<string> queue = new List<string>();

	public AudioSource zik1, zik2;
	public GameObject loadingScreen;

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		if(PlayerPrefs.HasKey("Player Name"))
		{
			player_name = PlayerPrefs.GetString("Player Name");
		}
		SceneManager.LoadScene("SN_GUI_mainMenu");
	}

	/// <summary>
	/// Adds every queued scene to the loaded ones; the queue is empty afterwards.
	/// </summary>
	public void loadQueue()
	{
		foreach(string scene in queue)
		{
			SceneManager.LoadScene(scene, LoadSceneMode.Additive);
		}
		queue.Clear();
	}

	public void restart()
	{
		loadingScreen.SetActive(true);
		SceneManager.LoadScene("race");
	}

	public void loadingOff()
	{
		loadingScreen.SetActive(false);
	}

	public void playZik1()
	{
		playZik(zik1, zik2);
	}

	public void playZik2()
	{
		playZik(zik2, zik1);
	}

	public void stopZik()
	{
		zik1.Stop();
		zik2.Stop();
	}

	void playZik(AudioSource music, AudioSource other)
	{
		other.Stop();
		music.volume = volumeGeneral;
		if(!music.isPlaying)
		{
			music.Play();
		}
	}

	/// <summary>
	/// Parses &lt;ranks&gt;&lt;track id="1"&gt;&lt;rank name="" score=""/&gt;... into the three tracks' names and
	/// scores, scores as written. Unreadable data or a missing track gives empty arrays.
	/// </summary>
	public void SN_XMLRanking(SN_RankingListMenuMessageArgs args)
	{
		List<string>[] names = { new List<string>(), new List<string>(), new List<string>() };
		List<string>[] scores = { new List<string>(), new List<string>(), new List<string>() };
		try
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(args.unparsedData);
			foreach(XmlElement trackNode in doc.DocumentElement.SelectNodes("track"))
			{
				int id = int.Parse(trackNode.GetAttribute("id")) - 1;
				foreach(XmlElement rank in trackNode.SelectNodes("rank"))
				{
					names[id].Add(rank.GetAttribute("name"));
					scores[id].Add(rank.GetAttribute("score"));
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.Log("Rankings unreadable: " + e.Message);
			for(int i = 0; i < 3; i++)
			{
				names[i].Clear();
				scores[i].Clear();
			}
		}
		args.rankName1 = names[0].ToArray();
		args.rankScore1 = scores[0].ToArray();
		args.rankName2 = names[1].ToArray();
		args.rankScore2 = scores[1].ToArray();
		args.rankName3 = names[2].ToArray();
		args.rankScore3 = scores[2].ToArray();
	}
}
