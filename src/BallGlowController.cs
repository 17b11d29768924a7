using UnityEngine;

public class BallGlowController : MonoBehaviour
{

	
    // Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
        // The colour is copied from the parent every frame, so the glow follows the ball's player
        // colour.
        SpriteRenderer r = GetComponent<SpriteRenderer>();
        r.color = this.transform.parent.gameObject.GetComponent<SpriteRenderer>().color;
	}



}
