using UnityEngine;

/// <summary>
/// Draws a custom cursor over NGUI buttons, labels and meshes on desktop; mobile platforms are
/// skipped.
/// </summary>
public class CustomCursor : MonoBehaviour{
	
	int cursorSizeX = 24;
	int cursorSizeY = 24;
	
	public Texture2D myCursor;
	
	private GameObject Seleccion;
	
	private bool Dragging;
	
	
	
	
	
	void Start ()
	{
				if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
				{
						// Kept across scene loads on desktop only.
						DontDestroyOnLoad(this);
				}	
	}
	
	
	/// <summary>
	/// OnGUI can run several times per frame; the cursor texture must be drawn in every call.
	/// </summary>
	void OnGUI()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
		{
	
		Seleccion = null; // Resetear lo seleccionado, si no se deja de apuntar a nada entonces daba error
	
		    // Asignar seleccionado si hay un objeto debajo del puntero, en precisamente UI (OnPress de NGUI)
		if( UICamera.hoveredObject != null)
		{
			Seleccion = UICamera.hoveredObject;
		}
		else
		{
			Seleccion = null;
		}
	
		if(Seleccion != null) // Se entra solo si se esta seleccionando algo
		{
		    // Detección por componentes, NGUI recomienda hacerlo así en vez de por etiquetas
		    UIButtonColor Boton = Seleccion.GetComponent<UIButtonColor>();
		    UIButtonSound Texto = Seleccion.GetComponent<UIButtonSound>();
		    MeshRenderer Menu = Seleccion.GetComponent<MeshRenderer>();

		    // Si el elemento seleccionado es un botón, un mensaje o el menú principal
            if (Boton || Texto || Menu)
		    {
		        Cursor.visible = false;
		        // Dibujar el cursor personalizado en el puntero
		        GUI.DrawTexture(new Rect(Input.mousePosition.x - (cursorSizeX / 2) + (cursorSizeX / 2),
		                                Screen.height - (Input.mousePosition.y) - (cursorSizeY / 2) + (cursorSizeY / 2),
		                                cursorSizeX, cursorSizeY), myCursor);
		    }
		    else
		    {
		        // Si el elemento a seleccionar no es un botón, un texto o el menú
		        Cursor.visible = true;
		    }
		}
		else
		{
		    // Si no se selecciona nada el cursor de windows se hace visible
		    Cursor.visible = true;
		}
	
		}
	}

}
