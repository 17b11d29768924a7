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
            if (InputManager.IsLeftDown(i) || InputManager.IsRightDown(i))
            {
                Application.LoadLevel("Level");
            }
	    }
	}
}
