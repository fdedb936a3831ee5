/*
 * Downloads the rankings whenever the panel is enabled and hands the raw response to the
 * scene_manager object through SendMessage. That object parses it into name and score arrays for
 * three tracks, and a grid of row items is then filled for the track being shown. The arrays are
 * cached, so the left and right buttons only change listNumToShow and refill the grid from them
 * without another download. Scores are parsed as seconds and shown through convertToDisplayTime.
 * Disabling the panel clears the loading label and hides the scroll list, which populateList shows
 * again.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;
using System;
using System.Globalization;



public class SN_UI_RankingListCreator : MonoBehaviour {
	public UILabel labelMenuHeader;

	private int milliSec;
	private int second;
	private int minute;
	
	/// <summary>
	/// Which track is shown: 1, 2 or 3, wrapping in both directions.
	/// </summary>
	private int listNumToShow = 1;
	
	private string string1 = string.Empty;
	private string string2 = string.Empty;
	private string string3 = string.Empty;
	
	private GameObject scene_managerGO;
	public GameObject ListItemPrefab;
	public GameObject scrollListGO;
	public UIGrid uiGrid;
	
	int itemCount = 100;
	
	
	public UILabel labelLoading;
	
	string result = string.Empty;
	
	string[] rankName1 = new string[0];
	string[] rankScore1 = new string[0];
	
	string[] rankName2 = new string[0];
	string[] rankScore2 = new string[0];
	
	string[] rankName3 = new string[0];
	string[] rankScore3 = new string[0];
	
	void Start()
	{
		if(scene_managerGO == null)
		{
			scene_managerGO = GameObject.Find("scene_manager");
		}
	}
	
	void OnEnable()
	{
		listNumToShow = 1;
		
		labelMenuHeader.text = "Ranking - Track I";
		
		if(scene_managerGO == null)
		{
			scene_managerGO = GameObject.Find("scene_manager");
		}
		
		StartCoroutine("loadRankings",0);
	}

	
	//for onPress on button "previous" on the top menu
	public void onRankingListLeftButtonPressed()
	{
		// From 1 the previous button wraps round to 3.
		if(listNumToShow > 1)
		{
			listNumToShow--;	
		}
		else
		{
			listNumToShow = 3;	
		}
		
		populateList();
	}
	
	//for onPress on the button "next" on the top menu
	public void onRankingListRightButtonPressed()
	{
		// From 3 the next button wraps back to 1.
		if(listNumToShow < 3)
		{
			listNumToShow++;	
		}
		else
		{
			listNumToShow = 1;	
		}
		
		populateList();
	}
	
	
	/// <summary>
	/// Shows the rank arrays that loadRankings filled; before a load succeeds they are empty and
	/// every row is hidden.
	/// </summary>
	void populateList()
	{
		if(listNumToShow == 1)
		{
			labelMenuHeader.text = "Ranking - Track I";	
		}
		if(listNumToShow == 2)
		{
			labelMenuHeader.text = "Ranking - Track II";	
		}
		if(listNumToShow == 3)
		{
			labelMenuHeader.text = "Ranking - Track III";	
		}
		{
			scrollListGO.SetActive(true);
			
			
			
			int counter = 0;
			// The grid's children are pre-built rows, and each must carry an SN_RankingListItem;
			// rows are numbered from 1 in child order and their labels are cleared before filling.
			foreach(Transform child in uiGrid.gameObject.transform)
			{
				
				SN_RankingListItem rankingItemScript = child.gameObject.GetComponent<SN_RankingListItem>();
				
				
				rankingItemScript.playerNameLabel.text = string.Empty;
				rankingItemScript.playerScoreLabel.text = string.Empty;
				
				child.gameObject.SetActive(true);
				
				
				rankingItemScript.rankNumLabel.text = (counter+1).ToString();
				
				
				if(listNumToShow == 1)
				{
					
					// Same as counter < Length: a row past the end of the data is hidden, so with
					// 20 entries rows 21 onward are hidden.
					if(counter <= rankName1.Length-1)
					{
						rankingItemScript.playerNameLabel.text = rankName1[counter];
						// Scores come with a dot decimal, whatever the device's culture.
						rankingItemScript.playerScoreLabel.text =convertToDisplayTime(float.Parse(rankScore1[counter], CultureInfo.InvariantCulture));
					}
					else
					{ 
						child.gameObject.SetActive(false);
					}
				}
				if(listNumToShow == 2)
				{
					
					if(counter <= rankName2.Length-1)
					{
						rankingItemScript.playerNameLabel.text = rankName2[counter];
						rankingItemScript.playerScoreLabel.text = convertToDisplayTime(float.Parse(rankScore2[counter], CultureInfo.InvariantCulture));
						
					}
					else
					{ 
						child.gameObject.SetActive(false);
					}
				}
				if(listNumToShow == 3)
				{
					
					if(counter <= rankName3.Length-1)
					{
						rankingItemScript.playerNameLabel.text = rankName3[counter];
						rankingItemScript.playerScoreLabel.text = convertToDisplayTime(float.Parse(rankScore3[counter], CultureInfo.InvariantCulture));
						
					}
					else
					{ 
						child.gameObject.SetActive(false);
					}
				}
				
				counter = counter + 1;
			}
			
		}
	}
	
	/// <summary>
	/// Formats a time in seconds as minutes'seconds''milliseconds, padding seconds to two digits
	/// and milliseconds to three, while minutes are not padded; 61.5 gives 1 minute, 1 second and
	/// 500 ms, shown as 1'01''500.
	/// </summary>
	string convertToDisplayTime(float pTime)
	{
					milliSec = Mathf.FloorToInt((pTime-Mathf.Floor(pTime)) * 1000);
					minute = Mathf.FloorToInt(Mathf.Floor(pTime)/60);
					second = Mathf.FloorToInt(pTime)-(minute*60);
					
					string1 = minute.ToString();
					
					
					string2 = second.ToString();
					if(string2.Length == 1)
					{
						string2 = "0"+string2;
					}
					
					
					
					
					
					string3 = milliSec.ToString();
					if(string3.Length == 1)
					{
						string3 = "00"+string3;
					}
					else if(string3.Length == 2)
					{
						string3 = "0"+string3;
					}
					
					
					return string1 + "'" + string2 + "''" + string3;
	}
	
	void OnDisable()
	{
		
		labelLoading.text = string.Empty;
		
		if(scrollListGO != null)
		{
			scrollListGO.SetActive(false);
		}
	}
	
	IEnumerator loadRankings()
	{
		bool breaking = false;
		labelLoading.text = "Loading ...";
		labelLoading.gameObject.SetActive(true);
		
		// With no network the request is skipped and the label keeps its loading text.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			breaking = true;
		}
		
		if(!breaking)
		{
			string url;
			
			if( Application.dataPath.Contains("https://") )
			{
				url = "https://rankings.example/game/apis/apitruck.php?action=getranks";
			}
			else
			{
				url = "http://rankings.example/game/apis/apitruck.php?action=getranks";
			}
			
			
			WWW download = new WWW(url);
			
			// Suspends the coroutine until the download finishes.
			yield return download;
			
			// On failure the arrays keep whatever they held before and the list is not refilled.
			if(download.error != null)
			{
				labelLoading.text = "Loading fail.";
				
			} 
			else 
			{
				labelLoading.gameObject.SetActive(false);
				labelLoading.text = string.Empty;
				result = download.text;
				
				yield return null;
				
				
				if(scene_managerGO == null)
				{
					scene_managerGO = GameObject.Find("scene_manager");
				}
				
				
				SN_RankingListMenuMessageArgs args = new SN_RankingListMenuMessageArgs();
				args.unparsedData = result;
				
				// SendMessage runs the receiver at once, so the args object has been filled by the
				// time the next lines read its arrays.
				scene_managerGO.SendMessage("SN_XMLRanking", args);
				
				rankName1 = args.rankName1;
				rankScore1 = args.rankScore1;
				
				rankName2 = args.rankName2;
				rankScore2 = args.rankScore2;
				
				rankName3 = args.rankName3;
				rankScore3 = args.rankScore3;
				
				// Only track I's array decides whether the failure message is shown.
				if(rankName1 == null || rankName1.Length < 1)
				{
					labelLoading.text = "Couldn't load scores.";
					labelLoading.gameObject.SetActive(true);
				}
				
				populateList();
			}
		}
		
		
		
	}
}
