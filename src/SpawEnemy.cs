/*
 * Spawns enemies at random Waypoint-tagged positions and keeps score and level on Canvas texts.
 * Start caches the texts and waypoints and publishes the instance in the static ins. FixedUpdate
 * raises the level after each 180 seconds and spawns enemies every 8 seconds. The static addScore
 * needs Start to have run first, since it writes textScore and starts the toast on ins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpawEnemy : MonoBehaviour {
	public GameObject enemy;
	public static Text textScore = null;
	public static Text textLevel;
	private Text textToast;
	public static int score;
	public static int level;
	float time;
	private GameObject[] arrPos;
	public static SpawEnemy ins;
	public GameObject canvasText;
	private float timeLevel;

	void Start () {
		textScore = GameObject.Find ("Canvas").transform.FindChild ("TextScore").GetComponent<Text> ();
		textLevel = GameObject.Find ("Canvas").transform.FindChild ("TextLevel").GetComponent<Text> ();
		textToast = GameObject.Find ("Canvas").transform.FindChild ("TextToast").GetComponent<Text> ();
		arrPos = GameObject.FindGameObjectsWithTag ("Waypoint");
		timeLevel = 0;
		level = 1;
		textLevel.text = "Level " + level;
		ins = this;
	}
	IEnumerator levelUpEffect(){
		GameObject obj = (GameObject)Instantiate (canvasText, transform.position, transform.rotation);
		float time = 0;
		GameObject objText =obj.transform.FindChild ("Text").gameObject;
		// Moves the text up 50 units per second for about 3 seconds, then destroys the copy.
		while (time < 3) {
			time += Time.deltaTime;
			RectTransform t = objText.GetComponent<RectTransform>();
			t.position +=  new Vector3(0, Time.deltaTime * 50, 0);
			yield return new WaitForSeconds( Time.deltaTime);
		}
		Destroy (obj);
	}
	void FixedUpdate(){
		timeLevel += Time.deltaTime;
		if (timeLevel > 180) {
			level++;
			timeLevel = 0;
			textLevel.text = "Level " + level;
			StartCoroutine(levelUpEffect());
		}
		time += Time.deltaTime;
		if (time > 8) {
			time = 0;
			// Spawns one enemy per level, each at its own random waypoint, so at level 3 three
			// enemies appear and may share a waypoint.
			for(int i=0; i< level; i++){
				Instantiate(enemy, arrPos[Random.Range(0, arrPos.Length)].transform.position, transform.rotation);
			}
		}
	}
	public IEnumerator showToast(){
		textToast.transform.gameObject.SetActive (true);
		yield return new WaitForSeconds (2);
		textToast.transform.gameObject.SetActive (false);
	}
	public static void addScore(int v){
		score += v;
		textScore.text = "Score " + SpawEnemy.score;
		ins.StartCoroutine (ins.showToast ());
	}
}
