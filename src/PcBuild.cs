using UnityEngine;

public class PcBuild : MonoBehaviour {

	// Use this for initialization
	void Start () {
		

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
