using UnityEngine;

/// <summary>
/// Unity still calls the empty Start and Update, since it finds them by name.
/// </summary>
public class XGhostAICar : MonoBehaviour 
{
    float curTime;
    float lastTime;

	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}
}
