using UnityEngine;

public class StartScreenController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        InputManager.initKeys();

	}
	
	// Update is called once per frame
	void Update () {
	    // Any of the four players can start the game.
	    for(int i = 0; i < 4; i++)
	    {
            // Both tests check the same input, so only left starts the level.
            if (InputManager.IsLeftDown(i) || InputManager.IsLeftDown(i))
            {
                Application.LoadLevel("Level");
            }
	    }
	}
}
