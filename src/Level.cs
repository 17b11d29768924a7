/*
 * Spawns the players and builds a ring of tiles around the camera's centre, then runs a timed
 * state machine. The states run inactive, intro, play, end. Update checks the current state each
 * frame and calls changeState, which resets stateTimer and broadcasts messages to players or
 * tiles. Play ends once getWinningPlayerIndex finds a single leader among the tile owners, and the
 * end state returns to the start screen after five seconds. Pressing R returns there at any time.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public GameObject player;
    public GameObject tile;

    private GameObject[] players;
    private GameObject[] tiles;

    // Game state
    enum GameState
    {
        inactive,
        intro,
        play,
        end
    }

    // Level settings
    private int numPlayers = 4;
    private int numTilesWide = 9;
    private int numTilesHigh = 5;
    private float tileWidth = 4.0f;
    private float tileHeight = 1.0f;

    private float stateTimer;
    private GameState currentState;

    private LwfSprite m_introSprite;

    void Start()
    {
        InputManager.initKeys();

        stateTimer = 0.0f;

        // Create players
        players = new GameObject[numPlayers];
        // With 9 by 5 tiles this holds 28 tiles. Bottom and top tiles interleave at indices 0 to
        // 17, and left and right tiles interleave at 18 to 27.
        tiles = new GameObject[(numTilesHigh*2)+(numTilesWide*2)];

        float tileWide = tileWidth * numTilesWide;
        // Both extents use tileWidth, because the side tiles are the same tiles turned upright: 4
        // * 9 = 36 wide and 4 * 5 = 20 high.
        float tileHigh = tileWidth * numTilesHigh;

        for (int i = 0; i < numPlayers; i++)
        {
            // With four players the x positions are -7.5, -2.5, 2.5 and 7.5, and y is 5 - 10 = -5.
            players[i] = (GameObject)Instantiate(player, new Vector3(-7.5f+(i*5), 5.0f-(tileHigh/2)), new Quaternion());
            getPlayerController(i).PlayerIndex = i;
        }

        // Set up bottom tiles
        for (int i = 0; i < numTilesWide; i++)
        {
            // Centres run from -18 + 2 = -16 to 16 in steps of 4. Each centre sits half a tile
            // height below the field's lower edge. The spawn position on the next line is
            // overwritten by this one.
            Vector3 tilePosition = new Vector3(-(tileWide / 2) + (tileWidth * i) + (tileWidth/2), -(tileHigh/2) + Camera.main.transform.position.y - (tileHeight/2));
            GameObject t = (GameObject)Instantiate(tile, new Vector3(-10+(i*5), 5.0f), new Quaternion());
            BoxCollider2D box = t.GetComponent<BoxCollider2D>();
            // The collider is sized 4 by 1 before rotation, so rotated tiles get a matching
            // rotated collider.
            box.size = new Vector2(tileWidth, tileHeight);
            t.transform.position = tilePosition;
            tiles[i * 2] = t;

            // Top tiles
            tilePosition = new Vector3(-(tileWide / 2) + (tileWidth * i) + (tileWidth / 2), (tileHigh / 2) + Camera.main.transform.position.y + (tileHeight / 2));
            t = (GameObject)Instantiate(tile, new Vector3(-10+(i * 5), 5.0f), new Quaternion());
            box = t.GetComponent<BoxCollider2D>();
            box.size = new Vector2(tileWidth, tileHeight);
            t.transform.position = tilePosition;
            t.transform.eulerAngles = new Vector3(0, 0, 180);
            t.transform.position = tilePosition;
            tiles[(i * 2) + 1] = t;
        }

        // Left and right tiles
        for (int i = 0; i < numTilesHigh; i++)
        {
            // The x is -18 - 0.5 = -18.5, just outside the field. The y runs from camera y - 8 to
            // camera y + 8.
            Vector2 tilePosition = new Vector3(-(tileWide / 2) - (tileHeight / 2), -(tileHigh / 2) + (i*tileWidth)+(tileWidth/2) + Camera.main.transform.position.y);
            GameObject t = (GameObject)Instantiate(tile, new Vector3(-10 + (i*5), 5.0f), new Quaternion());
            BoxCollider2D box = t.GetComponent<BoxCollider2D>();
            box.size = new Vector2(tileWidth, tileHeight);
            t.transform.position = tilePosition;
            // Turning the tile by 270 degrees here, or 90 on the right side, makes the 4-unit
            // length run vertically.
            t.transform.eulerAngles = new Vector3(0, 0, 270);
            t.transform.position = tilePosition;
            tiles[(numTilesWide*2) + (i*2)] = t;

            // Right tiles
            tilePosition = new Vector3(tileWide / 2 + (tileHeight/2), -(tileHigh / 2) + (i * tileWidth) + (tileWidth / 2) + Camera.main.transform.position.y);
            t = (GameObject)Instantiate(tile, new Vector3(-10 + (i*5), 5.0f), new Quaternion());
            box = t.GetComponent<BoxCollider2D>();
            box.size = new Vector2(tileWidth, tileHeight);
            t.transform.eulerAngles = new Vector3(0, 0, 90);
            t.transform.position = tilePosition;
            tiles[(numTilesWide*2) + (i*2)+1] = t;
        }
        // The intro sprite must be fetched before the first changeState, because the intro state
        // plays its animation.
        m_introSprite = GetComponent<LwfSprite>();
        changeState(GameState.inactive);
    }

    void Update()
    {
        // Check for restart
        if(Input.GetKeyDown(KeyCode.R))
        {
            Application.LoadLevel("StartScreen");
        }
        switch (currentState)
        {
            case (GameState.inactive):
                // stateTimer is reset on every state change, so this waits about one second in the
                // inactive state.
                if (stateTimer > 1.0f)
                {
                    changeState(GameState.intro);
                }
            break;
            case (GameState.intro):
                // The intro animation is queued as a loop followed by a stop. The play state
                // begins once it reaches the stop animation type.
                if(m_introSprite.currAnimationType == LwfSprite.AnimationType.Stop)
                {
                    changeState(GameState.play);
                    m_introSprite.transform.Translate(new Vector3(100.0f, 0.0f, 0.0f));
                }
            break;
            case (GameState.play):
                if(isGameOver())
                {
                    changeState(GameState.end);
                }
            break;
            case (GameState.end):
                if (stateTimer > 5.0f)
                {
                    Application.LoadLevel("StartScreen");
                }
            break;

            default:

            break;
        }

        // Update time
        stateTimer+=Time.deltaTime;
    }

    /// <summary>
    /// No messages are sent for the inactive state. Only the intro, play and end states broadcast
    /// messages.
    /// </summary>
    void changeState(GameState nextState)
    {
        currentState = nextState;
        stateTimer = 0.0f;
        if (nextState == GameState.intro)
        {

            sendMessageToAllPlayers("onIntroStart");
            m_introSprite.PlayAnimation("321GO",LwfSprite.AnimationType.Loop,"321GO",LwfSprite.AnimationType.Stop);
        }

        if (nextState == GameState.play)
        {
            sendMessageToAllPlayers("onGameStart");
        }

        if (nextState == GameState.end)
        {
            sendMessageToAllPlayers("onGameOver");
            // This runs only after isGameOver was true, so the index passed to tiles should be a
            // real player.
            sendMessageToAllTiles("onPlayerWin", getWinningPlayerIndex());
        }
    }

    void sendMessageToAllPlayers(string messageName, object value = null)
    {
        for (int i = 0; i < numPlayers; i++)
        {
            players[i].SendMessage(messageName, value);
        }
    }

    void sendMessageToAllTiles(string messageName, object value = null)
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SendMessage(messageName, value);
        }
    }

    bool isGameOver()
    {
        return getWinningPlayerIndex() >= 0;
    }

    int getPlayerScore(int index)
    {
        // As soon as any tile has ownedBy below zero, the score is 0. So every player scores 0
        // until all tiles are owned.
        int score = 0;
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i].GetComponent<TileController>().ownedBy == index) score++;
            else if (tiles[i].GetComponent<TileController>().ownedBy < 0) return 0; // no winner yet
        }
        return score;
    }

    int getWinningPlayerIndex()
    {
        // Because highScore starts at 0, a player needs at least one tile to lead. A score equal
        // to the current best clears the winner. For scores 10, 10, 8, 0, the winner is 0 after
        // the first player, then -1 after the second, and stays -1. For scores 10, 10, 18, 0, the
        // third player sets the winner to 2.
        int highScore = 0;
        int winningIndex = -1;
        bool tiedGame = false;

        for (int i = 0; i < numPlayers; i++)
        {
            if (getPlayerScore(i) > highScore)
            {
                highScore = getPlayerScore(i);
                winningIndex = i;
                tiedGame = false;
            }
            else if (getPlayerScore(i) == highScore)
            {
                tiedGame = true;
                winningIndex = -1;
            }
        }
        return winningIndex;
    }

    PlayerController getPlayerController(int playerIndex)
    {
        return players[playerIndex].GetComponent<PlayerController>();
    }
}
