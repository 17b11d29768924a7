/*
 * Tints the ball with the colour of the last player who touched it and passes that player's index
 * to any Tile-tagged object the ball hits.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{



    private int TouchedByPlayer;


	// Use this for initialization
	void Start()
	{
        // -1 means no player has touched the ball yet, and that is the index tiles receive until
        // one does.
        TouchedByPlayer = -1;
	}
	
	// Update is called once per frame
	void Update()
	{

	
	}

    private void onPlayerTouch(int playerIndex)
    {

        TouchedByPlayer = playerIndex;

        SpriteRenderer r = GetComponent<SpriteRenderer>();
        r.color = InputManager.getPlayerColor(playerIndex);


    }

    private void OnCollisionEnter2D(Collision2D coll)
    {

        if (coll.gameObject.tag == "Tile")
        {
            coll.gameObject.SendMessage("onBallTouch", TouchedByPlayer);

        }
        
    }

}
