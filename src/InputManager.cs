/*
 * Maps each player index from 0 to 3 to a right key, a left key and a tint colour, and answers
 * held-key and just-pressed queries through Unity's Input class. initKeys has to run before any
 * query, because until then both arrays hold the default KeyCode.None.
 */
using System;
using UnityEngine;

public static class InputManager
{

    private static KeyCode[] rightCodes = new KeyCode[4];
    private static KeyCode[] leftCodes = new KeyCode[4];


    public static void initKeys()
    {
        // Index i in both arrays is player i's pair. For example, player 1 uses S for right and C
        // for left.
        rightCodes[0] = KeyCode.X;
        rightCodes[1] = KeyCode.S;
        rightCodes[2] = KeyCode.P;
        rightCodes[3] = KeyCode.D;

        leftCodes[0] = KeyCode.Z;
        leftCodes[1] = KeyCode.C;
        leftCodes[2] = KeyCode.Q;
        leftCodes[3] = KeyCode.G;
    }

    /// <summary>
    /// player indexes the key arrays directly, so any value outside 0..3 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static Boolean IsRightDown( int player = 0)
    {

        return Input.GetKey(rightCodes[player]);
    }

    public static Boolean IsLeftDown(int player = 0)
    {

        return Input.GetKey(leftCodes[player]);
    }

    /// <summary>
    /// GetKeyDown is true only in the frame the key went down. GetKey, used by the Down methods,
    /// stays true while the key is held.
    /// </summary>
    public static Boolean IsRightPressed(int player = 0)
    {

        return Input.GetKeyDown(rightCodes[player]);
    }

    public static Boolean IsLeftPressed(int player = 0)
    {
        return Input.GetKeyDown(leftCodes[player]);
    }

    /// <summary>
    /// Every index outside 0..3, including the -1 an untouched ball carries, falls back to white.
    /// </summary>
    public static Color getPlayerColor(int playerIndex)
    {

        if (playerIndex == 0)
        {
            return new Color(1, 0.57f, 0.57f); //red
        }
        if (playerIndex == 1)
        {
            return new Color(0.57f, 0.57f, 1); //blue
        }
        if (playerIndex == 2)
        {
            return new Color(0.57f, 1, 0.57f); //green
        }
        if (playerIndex == 3)
        {
            return new Color(1, 1, 0.57f); //yellow
        }
        else
        {
            return Color.white;
        }

    }

}
