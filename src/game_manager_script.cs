/*
 * Runs one truck race from scene load to the results screen. Awake picks a solo or opponent setup
 * from the scene manager's game mode. The Init coroutine queues the in-game GUI and track scenes
 * and waits for them, then plays a skippable camera flyover, spawns the trucks behind a fade and
 * starts the countdown. Each frame Update applies pause changes once, detects the end of the race
 * and advances the timers, while LateUpdate re-ranks the trucks once loading has finished. The
 * truckClass records, shared with each vehicle, feed the ranking and are copied to the scene
 * manager before the results scene loads.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Per-truck race state. The same instance is held in truckArray and by the truck's Vehicle or
/// Vehicleia through truckClassReference; computeRanks reads lap, curvePoint and curvePointDist and
/// writes rank.
/// </summary>
[System.Serializable]
public class truckClass
{
	public string Name="noName";

	public GameObject truck;
	public int rank;
	
	public int lap;
	
	public int curvePoint;
	public float curvePointDist=-1f;
	
	public float totalTime=0;
	public float bestLap=1000000f;
	
	public int points;
	public int totalPoints;
}

/// <summary>
/// An opponent's display name and colour; colori is overwritten in initTrucks with a shuffled
/// material.
/// </summary>
[System.Serializable]
public class opposant 
{
	public string Name="noName";
	public Material colori;
	public int pts;
}

public class game_manager_script : Singleton<game_manager_script> 
{
	private float lastAndroidBackButtonPressTime    = 0; 
	
	// Variables Debug (N_DEBUG_MODE)
	private bool SN_DebugEndRace = false;
	
	
	/// <summary>
	/// May be set from outside; Update compares it with pauseTemp so that pauseOn or pauseOff runs
	/// once per change rather than every frame.
	/// </summary>
	public bool pause_bool { get; set; }
	public bool pauseTemp{ get; private set; }
	
	public List<Transform> waypoints {get;private set;}     
	public List<Collider> checkpoints {get; private set;}
	
	private bool _endrace = false;
	
	public int opposantNumber;
	
	/// <summary>
	/// Recomputed each Update from initTime, and left unchanged while initTime is 0, which means
	/// startTimer has not been called; lapTimer works the same way from initLapTime.
	/// </summary>
	public float timer { get; private set; }
	private float initTime;
	public float lapTimer { get; private set; }
	private float initLapTime;
	public float lap1 { get; private set; }
	public float lap2 { get; private set; }
	public float lap3 { get; private set; }
	
	private bool loaded = false;
	
	/// <summary>
	/// Reaching lapMax + 1 ends a race that has opponents; the value also selects the slot that
	/// stopLapTimer writes.
	/// </summary>
	public int lapNum { get; set; }
	
	
	public int playerMax = 6;
	
	private bool withOpposant = true;
	
	public int lapMax = 3;
	
	public int pos { get; private set; }
	
	public GameObject playerTruck;
	public truckClass playerTruckClass;
	public GameObject iaTruck;
	
	
	
	public List<truckClass> truckArray {get;private set;}
	
	public Camera mainCamera;
	
	public int vitesse;
	
	/// <summary>
	/// True from Awake until initRaceDelay seconds after the last fade-out in Init.
	/// </summary>
	public bool raceInit {get;private set;}
	
	public float initRaceDelay = 7;
	
	public AudioSource soundStart1;
	public AudioSource soundStart2;
	
	private AudioSource[] soundsArray;
	public List<AudioSource> activeSoundsArray {get;private set;}
	
	public opposant[] opposants;
	
	private bool endPreview = false;
	
	public GUITexture fadePannel_S;	
	private Texture2D[] textureArray;
	
	public SN_StartCountdown panelM;
	
	public Material[] matList;
	Material player_color;
	Texture playerTexture;
 
	void Awake()
	{
		checkpoints = new List<Collider>();
		waypoints = new List<Transform>();
		
		activeSoundsArray = new List<AudioSource>();
		
		truckArray = new List<truckClass>();
		
		// Stretches the fade panel over the whole screen.
		Rect r = fadePannel_S.pixelInset;
		r.width = Screen.width;
		r.height = Screen.height;
		fadePannel_S.pixelInset = r;
		
		raceInit = true;
		
		pause_bool = false;
		timer = 0;
		initTime = 0;
		lapTimer = 0;
		initLapTime = 0;
		lap1 = 0;
		lap2 = 0;
		lap3 = 0;
		lapNum = 0;
		
		
		
		// Game mode 1 races alone: no opponents and one player, with pos fixed at 1 because
		// LateUpdate never ranks.
		if(Singleton<scene_manager_script>.Instance.gameMode == 1)
		{
			withOpposant = false;
			playerMax = 1;
			pos = 1;
		}
		else
		{
			withOpposant = true;
			playerMax = 6;
			pos = 0;	
		}
		
		
		// Game mode 3 takes its track from champTrack, forcing 0 to 1 so the scene can be started
		// directly.
		if(Singleton<scene_manager_script>.Instance.gameMode == 3)
		{
			if(Singleton<scene_manager_script>.Instance.champTrack == 0) //pour test directe
			{
				Singleton<scene_manager_script>.Instance.champTrack = 1;
			}
			
			Singleton<scene_manager_script>.Instance.track = Singleton<scene_manager_script>.Instance.champTrack;
		}
		
	}
	
	void Start ()
	{
		_endrace = false;

		StartCoroutine(Init());
	}
	
	private IEnumerator Init()
	{
		Time.timeScale = 1;
		Singleton<scene_manager_script>.Instance.playZik1();


        // Platform 0 queues "gui_ingame 1"; any other value queues "gui_ingame Ipad", or
        // "gui_ingame Ipad 2" on mobile.
        switch(Singleton<scene_manager_script>.Instance.plateforme)
        {
            case 0 : 
	     Singleton<scene_manager_script>.Instance.queue.Add("gui_ingame 1");
                break;
            default :
                string stringToPush = "gui_ingame Ipad";
                
                if(Application.isMobilePlatform)
                {
                    stringToPush += " 2";
                }
	              Singleton<scene_manager_script>.Instance.queue.Add(stringToPush);
                break;
            
        }

               
               // The track scene name is built from the track number, so track 2 gives scene_2.
               Singleton<scene_manager_script>.Instance.queue.Add("scene_"+Singleton<scene_manager_script>.Instance.track);
   
               Singleton<scene_manager_script>.Instance.loadQueue();
		
		
		// Waits until loadQueue has emptied the queue, then polls each frame for an object tagged
		// trackParent, since the preview points hang off it.
		while(Singleton<scene_manager_script>.Instance.queue.Count > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		
		GameObject trackParent = null;
		
		do
		{
			trackParent = GameObject.FindWithTag("trackParent");
			
			yield return new WaitForEndOfFrame();
		}
		while(trackParent==null);
		
		
		Singleton<scene_manager_script>.Instance.stopZik();
		
		
		// Starts fully black so the flyover fades in from black.
		setFade(1);
		Singleton<scene_manager_script>.Instance.loadingOff();
		
		previewPoint[] previewPoints = GameObject.FindWithTag("trackParent").GetComponent<trackPreview>().previewPointsArray;
		
		// Each preview point moves the camera from startPos to endPos over processTime while
		// looking at targetPoint; with processTime 4, one second in gives t = 0.25. A key press or
		// touch sets endPreview, which ends this shot and skips all later ones.
		if(previewPoints.Length != 0)
		{
			for(int i=0;i<previewPoints.Length;i++)
			{
				previewPoint camPoint = previewPoints[i];
				
				if(!endPreview)
				{
					mainCamera.transform.position = camPoint.startPos.transform.position;
					
					float startTime = Time.time;
		        		float endTime = startTime + camPoint.processTime;
					
					// Fades the black screen out over the start of each flyover.
					StartCoroutine(fadeOut());
					while (Time.time < endTime)
		        		{
						if(!endPreview)
						{
							if(Input.touchCount > 0 || Input.anyKey)
							{
								endPreview = true;
								break;
							}
							
		            		float t = (Time.time-startTime) / camPoint.processTime;
							mainCamera.transform.position = Vector3.Lerp(camPoint.startPos.transform.position, camPoint.endPos.transform.position, t);
							mainCamera.transform.LookAt(camPoint.targetPoint.transform);
							
							yield return null;
						}
	        		}
				}
				
			}
		}
		
		 
		
		// Countdown volumes are the effects volume scaled by the general volume.
		soundStart1.volume =  Singleton<scene_manager_script>.Instance.volumeFx * Singleton<scene_manager_script>.Instance.volumeGeneral;
		soundStart2.volume = Singleton<scene_manager_script>.Instance.volumeFx * Singleton<scene_manager_script>.Instance.volumeGeneral;
		
		// The trucks are spawned while the screen is black. setTextureBias needs playerTexture
		// from initTrucks, and the AudioSource search runs after spawning so the trucks' sounds
		// are included when pausing.
		yield return StartCoroutine(fadeIn());
		initTrucks();
		setTextureBias();
		soundsArray = FindObjectsOfType<AudioSource>();
		initCamera();
		Singleton<gui_script>.Instance.hideCache();
		loaded = true;
		// Not awaited, so the countdown runs alongside the fade-out and the delay below.
		StartCoroutine(startSounds());
		Singleton<gui_script>.Instance.camExt = true;
		
		yield return StartCoroutine(fadeOut());
		Singleton<scene_manager_script>.Instance.playZik2();
		GameObject.FindWithTag("guiCam").GetComponent<Camera>().enabled = true;
		GameObject.FindWithTag("guiCamSN").GetComponent<Camera>().enabled = true;
		yield return new WaitForSeconds(initRaceDelay);
		raceInit = false;
	}
	
	// Update is called once per frame
	public void Update () {
		// On Android the back and menu keys act as the pause button.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
			{
				Singleton<gui_script>.Instance.pauseBt_S();
			}
		}
		
		if(pause_bool != pauseTemp) //uniquement pour faire une seule fois le changement
		{
			if(pause_bool)
			{
				pauseOn();
			}
			else
			{
				pauseOff();
			}
			
			pauseTemp = pause_bool;
		}
		
		
		// && binds tighter than ||, so the debug flag alone also ends the race. Otherwise a race
		// with opponents ends once lapNum reaches lapMax + 1 (4 with 3 laps); _endrace keeps this
		// from running again, and the results scene loads 8 seconds later.
		if(lapNum == lapMax + 1 && Singleton<scene_manager_script>.Instance.gameMode != 1 && !_endrace || SN_DebugEndRace)
		{
			if(SN_DebugEndRace)
			{
				Singleton<scene_manager_script>.Instance.pos = 2;
			}
			
			GameObject guiInput = GameObject.Find("GUI_inputs");
			guiInput.GetComponent<gui_script>().startEnd();
			switch(Singleton<scene_manager_script>.Instance.plateforme)
			{
				case 0 :
					Invoke("gotoMenuFin1", 8.0f);
					break;
				default :
					Invoke("gotoMenuFinIpad", 8.0f);
					break;
			}
			SN_DebugEndRace = false;
			_endrace = true;
		}
		
		
		if(initTime != 0)
		timer = Time.time - initTime;
		
		if(initLapTime != 0)
		lapTimer = Time.time - initLapTime;
	}
	
	public void LateUpdate() {
		
		if(loaded && withOpposant)
		{
			computeRanks();
		}
	}
	
	public void  OnApplicationPause() {
	}
	
	public void  OnApplicationFocus( bool status  ){
	}
	

	/// <summary>
	/// Counts down on panelM: soundStart1 beeps at initRaceDelay - 3, - 2 and - 1 seconds,
	/// soundStart2 at initRaceDelay seconds, and one more panel step follows a second later; with
	/// the default 7 that is 4, 5, 6, 7 and 8 seconds.
	/// </summary>
	public IEnumerator startSounds()
	{
		panelM.reset();
		
		yield return new WaitForSeconds(initRaceDelay - 3);
		
		soundStart1.Play();
		panelM.MoveForward();
		
		yield return new WaitForSeconds(1);
		
		soundStart1.Play();
		panelM.MoveForward();
		
		yield return new WaitForSeconds(1);
		
		soundStart1.Play();
		panelM.MoveForward();
		
		yield return new WaitForSeconds(1);
		
		soundStart2.Play();
		panelM.MoveForward();
		
		yield return new WaitForSeconds(1);
		
		panelM.MoveForward();
	}
	
	public void startTimer()
	{
		initTime = Time.time;
	}
	
	public void startLapTimer()
	{
		initLapTime = Time.time;
	}
	
	/// <summary>
	/// Stores the running lap time into lap1, lap2 or lap3 by lapNum, and stores nothing for lap 0
	/// or above 3. Both lap timer values are then reset, so the next lap needs startLapTimer.
	/// </summary>
	public void stopLapTimer()
	{
		switch(lapNum)
		{
			case 0 :
				break;
			case 1 :
				lap1 = lapTimer;
				break;
			case 2 :
				lap2 = lapTimer;
				break;
			case 3 :
				lap3 = lapTimer;
				break;
		}
		
		initLapTime = 0;
		lapTimer = 0;
	}
	
	
	 
	
	public void initTrucks()
	{
		
		
		if(Singleton<scene_manager_script>.Instance.gameMode == 1)
		{
			opposantNumber = 0;
		}
		else
		{
			opposantNumber = 5;
		}
		
		
		GameObject startPositions = GameObject.FindWithTag("startPosition");
		Transform start = startPositions.transform;
		
		int counter = 1;
		List<Material> tmpMatList = new List<Material>();
		
		// Opponent colours come from matList without index 0, the player's material or any null
		// entry.
		Material playerMaterial = matList[Singleton<scene_manager_script>.Instance.truck]; //le material du joueur n'est pas dedans
		
		for(int i=1;i<matList.Length;i++)
		{
			if(matList[i] != playerMaterial && matList[i] != null)
			{
				tmpMatList.Add(matList[i]);
			}
		}
		
		// Shuffles the opponent materials; Random.Range with integers excludes its upper bound, so
		// the swap partner is always below i.
		for(int i = tmpMatList.Count - 1; i > 0; i--) //on shuffle la liste
		{
			int rndValue = UnityEngine.Random.Range(0, i);
			Material rndMatTemp = tmpMatList[i];
			tmpMatList[i] = tmpMatList[rndValue];
			tmpMatList[rndValue] = rndMatTemp;
		}
		

		
		// Needs at least as many spare materials as there are opponents.
		for(int i =0;i<opposants.Length;i++)
		{
			opposants[i].colori = tmpMatList[i];
		}
		
		truckArray.Clear();
		
		// The first opposantNumber start positions get AI trucks and the next one gets the player,
		// after which the loop stops, so the player's record is always last in truckArray. Each
		// truck spawns half a unit above its start point.
		foreach(Transform child in start)
		{
			truckClass tempTruckClass = new truckClass();
			
			truckArray.Add(tempTruckClass);
			
			if(counter <= opposantNumber) //si c'est un opposant
			{
				GameObject temp =
				Instantiate(iaTruck, child.position + new Vector3(0,0.5f,0), child.rotation);
				
				// Difficulty 1 fixes AI difficulty 3; 2 rounds a value from 2 to 3.1, giving 2 or
				// 3; 3 gives 1 or 2. Any other value keeps the prefab's setting.
				switch(Singleton<scene_manager_script>.Instance.diff)
				{
					case 1 :
						temp.GetComponent<Vehicleia>().difficulty = 3;
						break;
					case 2 :
						temp.GetComponent<Vehicleia>().difficulty = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(2f,3.1f));
						break;
					case 3 :
						temp.GetComponent<Vehicleia>().difficulty = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(1f,2.1f));
						break;
				}
				
				
				
				temp.GetComponent<Vehicleia>().truckClassReference = tempTruckClass;
				tempTruckClass.truck = temp;
				tempTruckClass.Name = opposants[counter-1].Name;
				
				
				temp.transform.Find("body/truck_body").GetComponent<Renderer>().material = opposants[counter-1].colori;
				temp.transform.Find("body/truck_lp").GetComponent<Renderer>().material = opposants[counter-1].colori;
				
			}
			else //si c'est le joueur
			{
				GameObject temp = Instantiate(playerTruck, child.position + new Vector3(0,0.5f,0), child.rotation);
				temp.GetComponent<Vehicle>().truckClassReference = tempTruckClass;
				
				
				
				player_color = matList[ Singleton<scene_manager_script>.Instance.truck ] ;
				temp.transform.Find("truck_body").GetComponent<Renderer>().material = player_color;
				playerTexture = temp.transform.Find("truck_body").GetComponent<Renderer>().material.mainTexture;
				
				tempTruckClass.truck = temp;
				tempTruckClass.Name = Singleton<scene_manager_script>.Instance.player_name;
				
				break;
			}
			
			counter = counter + 1;
		}
		
		playerTruckClass = truckArray[truckArray.Count-1];
	}
	  
	
	/// <summary>
	/// Stops scaled time and pauses every sound that is playing, remembering each one in
	/// activeSoundsArray for pauseOff; before Init has collected the sources, only time stops.
	/// </summary>
	public void pauseOn()
	{
		Debug.Log("PauseON");
		
	 
		pause_bool = true;
		Time.timeScale = 0;
		
		if(soundsArray==null)
		{
			return;	
		}
		if(soundsArray.Length == 0)
		{
			return;	
		}
		
		
		foreach(AudioSource source in soundsArray)
		{
			{
				if(source.isPlaying)
				{
					source.Pause();
					activeSoundsArray.Add(source);
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the remembered sounds again, empties the list and restores normal time.
	/// </summary>
	public void pauseOff()
	{
		Debug.Log("PauseOFF");
		
		
		
		pause_bool = false;
		
		if(activeSoundsArray != null)
		{
			foreach(AudioSource source in activeSoundsArray)
			{
				source.Play();
			}
		}
		activeSoundsArray.Clear();
		
		
		
		Time.timeScale = 1;
	}

	public void initCamera()
	{
		print ("game_manager_script initCamera() : " + mainCamera);
		mainCamera.GetComponent<cameraManager>().enabled = true;
	}
	
	/// <summary>
	/// Orders the trucks by lap, then waypoint index, then smaller curvePointDist, and writes ranks
	/// 1, 2 and onward. If any truck is on the first or last waypoint, the pass is skipped and
	/// ranks keep their previous values.
	/// </summary>
	public void computeRanks()
	{
		bool endLap = false;
		foreach(truckClass truck in truckArray)
		{
			if(truck.curvePoint == 0 || truck.curvePoint == waypoints.Count-1)
			{
				endLap = true;
			}
		}
		
		
		if(!endLap)
		{
			List<truckClass> array = new List<truckClass>();
			foreach(truckClass truck in truckArray)
			{
				array.Add(truck);
			}
			
			
			// Each round picks the leader among the remaining trucks and removes it. With A on lap
			// 2 at point 5 and B on lap 2 at point 7, B gets rank 1 and A rank 2.
			for(int rank = 0;rank< truckArray.Count; rank++)
			{
				int leadLap = -1;
				int leadPoint = -1;
				float leadDist = 1000;
				
				int leader = -1;
				
				for(int i=0; i < array.Count; i++)
				{
					truckClass temp = array[i];
					// leadLap starts at -1, so the first truck always takes the lap branch and sets
					// the leader.
					if(temp.lap == leadLap)
					{
						leadLap = temp.lap;
						
						if(temp.curvePoint > leadPoint) 
						{
							leadPoint = temp.curvePoint;
							leadDist = temp.curvePointDist;
							leader = i;
						}
						else if(temp.curvePoint == leadPoint)
						{
							if(temp.curvePointDist < leadDist)
							{
								leadDist = temp.curvePointDist;
								leader = i;
							}
						}
					}
					else if(temp.lap > leadLap)
					{
						leadPoint = temp.curvePoint;
						leadDist = temp.curvePointDist;
						leader = i;
						
						leadLap = temp.lap;
					}
				}
				
				array[leader].rank = rank + 1;
				
				array.RemoveAt(leader);
			}
			
			pos = playerTruckClass.rank;
		}
	}
	
	/// <summary>
	/// Copies the truck records into the scene manager's truckTab before the scene changes, so the
	/// results screen can read them.
	/// </summary>
	public void gotoMenuFin1()
	{
		Singleton<scene_manager_script>.Instance.truckTab.Clear();
		
		foreach(truckClass c in this.truckArray)
		{
			Singleton<scene_manager_script>.Instance.truckTab.Add(c);
		}
		
		Debug.Log("gotoMenuFin1 - "+Singleton<scene_manager_script>.Instance.truckTab.Count);
		SceneManager.LoadScene("GUI_fin 1");
	}
	
	public void gotoMenuFin2()
	{
		Singleton<scene_manager_script>.Instance.truckTab.Clear();
		
		foreach(truckClass c in this.truckArray)
		{
			Singleton<scene_manager_script>.Instance.truckTab.Add(c);
		}
		Debug.Log("gotoMenuFin2 - " + Singleton<scene_manager_script>.Instance.truckTab.Count);
		SceneManager.LoadScene("GUI_fin 2");
	}
	
	public void gotoMenuFinIpad()
	{
		Singleton<scene_manager_script>.Instance.truckTab.Clear();
		
		foreach(truckClass c in this.truckArray)
		{
			Singleton<scene_manager_script>.Instance.truckTab.Add(c);
		}
		Debug.Log("gotoMenuFinIpad - " + Singleton<scene_manager_script>.Instance.truckTab.Count);
		SceneManager.LoadScene("GUI_fin Ipad");
	}
	
	/// <summary>
	/// Raises the panel's alpha from 0 to 1 over about half a second of scaled time, since t grows
	/// by twice deltaTime, then disables the panel.
	/// </summary>
	public IEnumerator fadeIn()
	{
		Rect oldRect = fadePannel_S.pixelInset;
		oldRect.width = Screen.width;
		oldRect.height = Screen.height;
		fadePannel_S.pixelInset = oldRect;
		
		Color c = fadePannel_S.color;
        c.a = 0.0f;
        fadePannel_S.color = c;
		fadePannel_S.enabled = true;
		
		float t = 0;
        
        while (t < 1f)
        {
            t += Time.deltaTime * 2.0f;

            var interValue = Mathf.Lerp(0, 1, t);
			c = fadePannel_S.color;
			c.a = Mathf.Lerp(0f,1,interValue);
			fadePannel_S.color = c;
			
            yield return null;
        }
		
		fadePannel_S.enabled = false;
	}
	
	/// <summary>
	/// The reverse of fadeIn: alpha goes from 1 to 0, then the panel is disabled.
	/// </summary>
	public IEnumerator fadeOut()
	{
		Rect oldRect = fadePannel_S.pixelInset;
		oldRect.width = Screen.width;
		oldRect.height = Screen.height;
		fadePannel_S.pixelInset = oldRect;
		
		Color c = fadePannel_S.color;
        c.a = 1;
        fadePannel_S.color = c;
		fadePannel_S.enabled = true;
		
		float t = 0;
        
        while (t < 1f)
        {
            t += Time.deltaTime * 2.0f;

            var interValue = Mathf.Lerp(0, 1, t);
			c = fadePannel_S.color;
			c.a = Mathf.Lerp(1f,0,interValue);
			fadePannel_S.color = c;
			
            yield return null;
        }
		
		
		
		
		fadePannel_S.enabled = false;
	}
	
	/// <summary>
	/// Sets only the alpha; the panel's enabled state is not changed.
	/// </summary>
	public void setFade(float v)
	{
		Color c = fadePannel_S.color;
        c.a = v;
        fadePannel_S.color = c;
	}
	
	/// <summary>
	/// The negative bias makes sampling prefer more detailed mip levels; playerTexture is set by
	/// initTrucks, which must run first.
	/// </summary>
	public void setTextureBias( )
	{
		// Resources.FindObjectsOfTypeAll() returns all the loaded objects of the given type, assets included.
		textureArray   = Resources.FindObjectsOfTypeAll(typeof( Texture2D )) as Texture2D[];
		
		// setting the mipMapBias of Texture2D to -1
		foreach ( Texture2D text  in  textureArray ){
	        text.mipMapBias = -1.0f;
    	}
		
		playerTexture.mipMapBias = -1;
	}
	
}
