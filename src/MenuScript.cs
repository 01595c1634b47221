/*
 * Runs the main menu: Start resets time scale and score, shows ads, and binds a native Android
 * helper object to the current activity once. startGame shows a loading panel and runs loadLevel,
 * which loads the scene asynchronously while spinning an image. Escape opens a quit panel whose
 * buttons either hide it and call the native helper for rating or more games, or quit the
 * application.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour
{
	public static AndroidJavaObject activityContext;
	public static  AndroidJavaObject toastExample = null;
	Transform loadingImg;
	static AndroidJavaRunnable bf;
	static AndroidJavaRunnable bg;
	// Use this for initialization
	void Start () {
		// A time scale of 0 would stall the scaled WaitForSeconds in loadLevel.
		Time.timeScale = 1;
		loadingImg = GameObject.Find ("Canvas").transform.FindChild ("Loading").transform.FindChild ("Image");
		SpawEnemy.score = 0;
		StartApp.StartAppWrapper.addBanner(StartApp.StartAppWrapper.BannerType.AUTOMATIC, StartApp.StartAppWrapper.BannerPosition.BOTTOM);
		StartApp.StartAppWrapper.loadAd ();
		StartApp.StartAppWrapper.showAd (); 
		StartApp.StartAppWrapper.loadAd ();
		// Static fields survive scene loads, so the native helper is bound only on the first menu
		// visit.
		if (toastExample == null) {
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				activityContext = cls_UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			}
			using (AndroidJavaClass cls_ToastExample = new AndroidJavaClass("com.plugins.lanronix.ToastExample")) {
				if(cls_ToastExample!=null){
					toastExample = cls_ToastExample.CallStatic<AndroidJavaObject> ("instance");
					toastExample.Call("setContext",activityContext);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) { 
			showQuitDialog();
		}
	}
	public void showQuitDialog(){
		GameObject.Find ("Canvas").transform.FindChild ("GroupQuit").gameObject.SetActive(true);
	}
	public void startGame(){
		GameObject.Find ("Canvas").transform.FindChild ("Loading").gameObject.SetActive(true);
		StartCoroutine(loadLevel());
	}

	IEnumerator loadLevel(){
		StartApp.StartAppWrapper.removeBanner (StartApp.StartAppWrapper.BannerPosition.BOTTOM);
		AsyncOperation async = Application.LoadLevelAsync ("scene");
		while(!async.isDone){
			int progress = (int)(async.progress * 100);
			// Example: at progress 0.5 the value is 50, so each step turns the image by -5000
			// times deltaTime degrees about z.
			loadingImg.Rotate(new Vector3(0,0,-progress *100 *Time.deltaTime));
			yield return new WaitForSeconds (Time.deltaTime);
		}
	}

	public void rateGame(){
		GameObject.Find ("Canvas").transform.FindChild ("GroupQuit").gameObject.SetActive(false);
		rate ();
	}
	public void yes(){
		GameObject.Find ("Canvas").transform.FindChild ("GroupQuit").gameObject.SetActive(false);
		moreGame ();
	}
	public void no(){
		Application.Quit ();
	}
	public void moreGame(){
		// This runs on Android's UI thread and needs Start to have set activityContext and
		// toastExample first.
		activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			toastExample.Call("moreGame","NORTH PIXEL");
		}));
	}
	public void rate(){
		activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			toastExample.Call("rate");
		}));

	}
}
