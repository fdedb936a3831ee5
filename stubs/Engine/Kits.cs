// Stand-ins of the outside kits that the game uses: the NGUI and EZ GUI UI kits (the members the
// game calls), HOTween (its namespace only), the Facebook SDK's share result, and Unity's standard
// asset SmoothFollow.
using UnityEngine;

// NGUI
public class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIInput : MonoBehaviour
{
    public string text = "";
}

public class UIButtonColor : MonoBehaviour { }

public class UIButtonSound : MonoBehaviour { }

public class UIGrid : MonoBehaviour { }

public class UICamera : MonoBehaviour
{
    // The UI object under the pointer; the host sets it.
    public static GameObject hoveredObject;
}

// EZ GUI
public class SpriteText : MonoBehaviour
{
    public string Text = "";
}

public class UVAnimation
{
    public float clipPosition { get; private set; }
    public void SetClipPosition(float pos) { clipPosition = pos; }
}

public class PackedSprite : MonoBehaviour
{
    readonly System.Collections.Generic.Dictionary<string, UVAnimation> animations = new System.Collections.Generic.Dictionary<string, UVAnimation>();

    public UVAnimation GetAnim(string name)
    {
        if (!animations.ContainsKey(name)) animations[name] = new UVAnimation();
        return animations[name];
    }
}

public class UIPanelManager : MonoBehaviour { }

// Unity's standard asset: follows the truck tagged "Player" from behind and above, looking at it.
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10, height = 5;

    void LateUpdate()
    {
        if (!target)
        {
            GameObject player = GameObject.FindWithTag("Player");
            if (!player) return;
            target = player.transform;
        }
        Vector3 back = target.forward * -distance;
        transform.position = target.position + new Vector3(back.x, height, back.z);
        transform.LookAt(target);
    }
}

namespace Holoville.HOTween
{
    public static class HOTween { }
}

namespace Facebook.Unity
{
    public interface IShareResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string PostId { get; }
    }
}
