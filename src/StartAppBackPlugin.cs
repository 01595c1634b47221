using UnityEngine;

public class StartAppBackPlugin : MonoBehaviour {
 
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			// The plugin gets the back press first; the app quits only if it returns false.
			if (!StartApp.StartAppWrapper.onBackPressed(gameObject.name))
				exit ();
		}
	}
	
	void exit()
	{
		Application.Quit ();
	}
	
	
}
