/*
 * Tracks who owns a tile. A ball hit sets ownedBy to the index the ball carries, tints the mesh
 * material with that player's colour and plays Illuminating, then loops Lit. After onPlayerWin
 * sets a winner, ball hits are ignored.
 */
using UnityEngine;

public class TileController : MonoBehaviour
{

    private LwfSprite m_sprite;

    public int ownedBy { get; private set; }
    private int winningPlayer;

    // Use this for initialization
    void Start()
    {
        m_sprite = GetComponent<LwfSprite>();
        m_sprite.PlayAnimation("Unlit", LwfSprite.AnimationType.Loop);

        ownedBy = -1;

        winningPlayer = -1;


    }

    // Update is called once per frame
    void Update()
    {

    }

    void onPlayerWin(int playerIndex)
    {

        MeshRenderer renderer = GetComponent<MeshRenderer>();
        renderer.material.color = InputManager.getPlayerColor(playerIndex);

        m_sprite.PlayAnimation("Illuminating", LwfSprite.AnimationType.Loop);

        winningPlayer = playerIndex;
    }

    void onBallTouch(int playerIndex)
    {

        // -1 means there is no winner yet. A ball no player has touched passes -1, which leaves
        // the tile tinted white with ownedBy set to -1.
        if (winningPlayer == -1)
        {
            ownedBy = playerIndex;
            MeshRenderer renderer = GetComponent<MeshRenderer>();
            renderer.material.color = InputManager.getPlayerColor(playerIndex);

            m_sprite.PlayAnimation("Illuminating", LwfSprite.AnimationType.PlayOnce, "Lit", LwfSprite.AnimationType.Loop);

        }
    }



}
