using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Splash screen: draws the logo for two seconds, then loads the scene_manager scene.
/// </summary>
public class LogoSerious : MonoBehaviour {
   private bool logoDrawn = false;
    public Texture logoTexture;
  private   float adShowingOffsetTime, targetX, targetY;
    // Use this for initialization
    void Start()
    {

        //Cache the time when this script is running.
        adShowingOffsetTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        //After the logo has been shown, load the next scene.
        if (logoDrawn)
        {
            SceneManager.LoadScene("scene_manager");
        }

    }

    void OnGUI()
    {
        // The two-second limit is checked in OnGUI, so the load happens in the next Update once it
        // passes.
        if(Time.time > adShowingOffsetTime + 2)
        {
            logoDrawn = true;
        }

        else
        {

            if (logoTexture != null && logoTexture.width > 2)
            {
                // The logo is scaled to full screen width with its aspect ratio kept, then centred
                // vertically when it is shorter than the screen. Otherwise it is drawn from the
                // top.
                float scale = (Screen.width * 1.0f) / logoTexture.width;
                if (logoTexture.height * scale < Screen.height)
                {
                    targetY = Screen.height / 2 - (logoTexture.height * scale) / 2;
                }
                else
                {
                    targetY = 0;
                }

                GUI.DrawTexture(new Rect(0, targetY, Screen.width, (logoTexture.height * scale)), logoTexture);

            }
        }
    }
}
