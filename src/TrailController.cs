using UnityEngine;

public class TrailController : MonoBehaviour
{

    private float timeAlive;
	// Use this for initialization
	void Start()
	{
        timeAlive = 0;
	}
	
	// Update is called once per frame
	void Update()
	{
        timeAlive += Time.deltaTime;

        // Each trail piece removes itself after half a second.
        if (timeAlive > .5)
        {
            Destroy(gameObject);
        }
	}

}
