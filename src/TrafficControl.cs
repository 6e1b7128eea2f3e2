using UnityEngine;

/* Traffic of the road race (raceMode 4): from the green light (Racing sets startInstansiate) until
 * the race menu closes, a traffic car appears every interval seconds, ahead of the player's car on
 * one of the race lanes*/
public class TrafficControl : MonoBehaviour
{
	public bool startInstansiate; //traffic runs
	const float interval = 3f; //seconds between two traffic cars
	const int ahead = 20; //waypoints ahead of the player's car where a traffic car appears

	private float timer;
	private CreatTraffic CT;

	void Start ()
	{
		CT = GetComponent<CreatTraffic> ();
	}

	void Update ()
	{
		if (!startInstansiate)
			return;
		if (Values.raceMode != 4 || Values.menuIndex != 10) {
			startInstansiate = false;
			timer = 0;
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0) {
			timer = interval;
			Vector3[] lane = CT.targetsMiddle2;
			if (Random.Range (0, 2) == 1)
				lane = CT.targetsMiddle3;
			CT.CreateCar (lane, CT.current_tar_index + ahead);
		}
	}
}
