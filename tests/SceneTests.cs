using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, through the scenes as the host builds them and plays them at 50 steps a second.
/// </summary>
public class SceneTests
{
    public SceneTests()
    {
        Scenes.Register();
    }

    static PlayerController Player(int index)
    {
        return Scenes.Find<PlayerController>().Single(p => p.PlayerIndex == index);
    }

    static List<TileController> Tiles()
    {
        return Scenes.Find<TileController>().ToList();
    }

    static LwfSprite Countdown()
    {
        return Scenes.Find<Level>().Single().GetComponent<LwfSprite>();
    }

    static GameObject Ball()
    {
        return Scenes.Find<BallController>().Single().gameObject;
    }

    static void StartRound()
    {
        Scenes.Play("Level");
        Scenes.Run(220);
        Assert.Equal(LwfSprite.AnimationType.Stop, Countdown().currAnimationType);
    }

    static void OwnTiles(int count, int playerIndex)
    {
        Tiles().Take(count).ToList().ForEach(t => t.gameObject.SendMessage("onBallTouch", playerIndex));
    }

    [Fact]
    public void AnyPlayersKeyStartsTheRound()
    {
        Scenes.Play("StartScreen");
        Scenes.Run(5);
        Assert.Equal("StartScreen", Engine.Scene);
        Scenes.Run(1, KeyCode.D);
        Assert.Equal("Level", Engine.Scene);
        Scenes.Play("StartScreen");
        Scenes.Run(1, KeyCode.G);
        Assert.Equal("Level", Engine.Scene);
    }

    [Fact]
    public void TheArenaHoldsFourFlyersAndARingOf28Tiles()
    {
        Scenes.Play("Level");
        Scenes.Run(1);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(new Vector2(-7.5f + i * 5, -5), (Vector2)Player(i).transform.position);
        }
        Scenes.Run(1);
        Assert.Equal("Flyer/2/", Player(2).GetComponent<LwfSprite>().lwfImagePath);

        List<TileController> tiles = Tiles();
        Assert.Equal(28, tiles.Count);
        Assert.All(tiles, t => Assert.Equal(new Vector2(4, 1), t.GetComponent<BoxCollider2D>().size));
        Assert.Equal(9, tiles.Count(t => t.transform.eulerAngles.z == 0 && t.transform.position.y == -10.5f));
        Assert.Equal(9, tiles.Count(t => t.transform.eulerAngles.z == 180 && t.transform.position.y == 10.5f));
        Assert.Equal(5, tiles.Count(t => t.transform.eulerAngles.z == 270 && t.transform.position.x == -18.5f));
        Assert.Equal(5, tiles.Count(t => t.transform.eulerAngles.z == 90 && t.transform.position.x == 18.5f));
    }

    [Fact]
    public void ARoundRunsFromTheCountdownToTheWinnerAndBack()
    {
        Scenes.Play("Level");
        Scenes.Run(45);
        Assert.Equal(LwfSprite.AnimationType.None, Countdown().currAnimationType);
        Scenes.Run(10);
        Assert.Equal(LwfSprite.AnimationType.Loop, Countdown().currAnimationType);
        Assert.StartsWith("321GO", Scenes.Shown(Countdown()));
        Assert.StartsWith("Ready4", Scenes.Shown(Player(3).GetComponent<LwfSprite>()));
        Scenes.Run(60);
        Assert.StartsWith("Idle", Scenes.Shown(Player(3).GetComponent<LwfSprite>()));
        Scenes.Run(100);
        Assert.Equal(100, Countdown().transform.position.x);

        OwnTiles(28, 2);
        Scenes.Run(1);
        Assert.All(Tiles(), t => Assert.Equal(InputManager.getPlayerColor(2), t.GetComponent<MeshRenderer>().material.color));
        Scenes.Run(30);
        Assert.All(Tiles(), t => Assert.StartsWith("Illuminating", Scenes.Shown(t.GetComponent<LwfSprite>())));
        Scenes.Run(215);
        Assert.Equal("Level", Engine.Scene);
        Scenes.Run(10);
        Assert.Equal("StartScreen", Engine.Scene);
    }

    [Fact]
    public void RReturnsToTheStartScreen()
    {
        Scenes.Play("Level");
        Scenes.Run(1, KeyCode.R);
        Assert.Equal("StartScreen", Engine.Scene);
    }

    [Fact]
    public void ATieOrAnUnownedTileEndsNoRound()
    {
        StartRound();
        OwnTiles(14, 1);
        Tiles().Skip(14).ToList().ForEach(t => t.gameObject.SendMessage("onBallTouch", 3));
        Scenes.Run(300);
        Assert.Equal("Level", Engine.Scene);

        OwnTiles(27, 0);
        Tiles().Last().gameObject.SendMessage("onBallTouch", -1);
        Scenes.Run(300);
        Assert.Equal("Level", Engine.Scene);
    }

    [Fact]
    public void KeysTurnAndPushTheFlyerWithItsFlames()
    {
        StartRound();
        PlayerController player = Player(0);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        LwfSprite[] thrusters = Scenes.Find<LwfSprite>().Where(s => s.transform.parent == player.transform).ToArray();
        Scenes.Run(3, KeyCode.X);
        Assert.Equal((4f, 20f), (body.drag, body.angularDrag));
        Assert.InRange(player.transform.eulerAngles.z, 1, 90);
        Assert.StartsWith("StartFlame", Scenes.Shown(thrusters[1]));
        Assert.StartsWith("Blank", Scenes.Shown(thrusters[0]));
        Scenes.Run(10, KeyCode.X);
        Assert.StartsWith("LoopFlame", Scenes.Shown(thrusters[1]));

        HashSet<string> moves = new HashSet<string>();
        void Fly(int steps, params KeyCode[] keys)
        {
            for (int i = 0; i < steps; i++)
            {
                Scenes.Run(1, keys);
                moves.Add(Scenes.Shown(player.GetComponent<LwfSprite>()).Split(':')[0]);
            }
        }
        Fly(40, KeyCode.Z, KeyCode.X);
        Assert.Equal((2f, 25f), (body.drag, body.angularDrag));
        Fly(40);
        Fly(30, KeyCode.Z);
        Fly(30, KeyCode.X);
        Assert.Superset(new HashSet<string> { "UpStart", "DownStart", "LeftStart", "RightStart" }, moves);
        Scenes.Run(1);
        Assert.All(thrusters, t => Assert.StartsWith("Blank", Scenes.Shown(t)));
    }

    [Fact]
    public void ControlsWaitForPlayButTheWrapDoesNot()
    {
        Scenes.Play("Level");
        Scenes.Run(60, KeyCode.Z, KeyCode.X);
        Assert.InRange(Player(0).transform.position.y, -10, -4.9f);
        Assert.Equal(0, Player(0).transform.eulerAngles.z);

        Player(0).transform.position = new Vector3(25, 0);
        Player(0).GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        Scenes.Run(1);
        Assert.InRange(Player(0).transform.position.x, -21, -19);
    }

    [Fact]
    public void AFlyerColoursTheBallAndTheBallLightsATile()
    {
        StartRound();
        GameObject ball = Ball();
        ball.transform.position = new Vector3(0, 5);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2();
        Player(1).transform.position = new Vector3(0, 4.1f);
        Scenes.Run(1);
        Assert.Equal(InputManager.getPlayerColor(1), ball.GetComponent<SpriteRenderer>().color);

        ball.transform.position = new Vector3(0, 9.6f);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2();
        Scenes.Run(1);
        TileController tile = Tiles()[9];
        Assert.Equal(new[] { 1 }, Tiles().Select(t => t.ownedBy).Where(owner => owner >= 0));
        Assert.Equal(1, tile.ownedBy);
        Assert.Equal(InputManager.getPlayerColor(1), tile.GetComponent<MeshRenderer>().material.color);
        Assert.StartsWith("Illuminating", Scenes.Shown(tile.GetComponent<LwfSprite>()));
        Scenes.Run(20);
        Assert.StartsWith("Lit", Scenes.Shown(tile.GetComponent<LwfSprite>()));
    }

    [Fact]
    public void AWinFixesTheTiles()
    {
        StartRound();
        OwnTiles(28, 0);
        Scenes.Run(1);
        OwnTiles(1, 3);
        Assert.Equal(0, Tiles()[0].ownedBy);
        Assert.Equal(InputManager.getPlayerColor(0), Tiles()[0].GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void TheGlowTakesTheBallsColour()
    {
        Scenes.Play("Level");
        Scenes.Run(1);
        Ball().SendMessage("onPlayerTouch", 3);
        Scenes.Run(1);
        Assert.Equal(InputManager.getPlayerColor(3), Scenes.Find<BallGlowController>().Single().GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void AShortMoveAQuarterDonePlaysItsEnd()
    {
        StartRound();
        LwfSprite sprite = Player(0).GetComponent<LwfSprite>();
        while (!Scenes.Shown(sprite).StartsWith("UpStart"))
        {
            Scenes.Run(1, KeyCode.Z, KeyCode.X);
        }
        Scenes.Run(3, KeyCode.Z, KeyCode.X);
        Player(0).GetComponent<Rigidbody2D>().velocity = new Vector2();
        Scenes.Run(2);
        Assert.StartsWith("UpEnd", Scenes.Shown(sprite));
    }

    [Fact]
    public void FlyingFlyersLeaveTrailPiecesThatLastHalfASecond()
    {
        Scenes.Play("Level");
        Scenes.Run(150);
        Assert.Empty(Scenes.Find<TrailController>());
        Scenes.Run(70);
        List<TrailController> pieces = Scenes.Find<TrailController>().ToList();
        Assert.NotEmpty(pieces);
        Scenes.Run(26);
        Assert.All(pieces, piece => Assert.False(piece));
    }

    [Fact]
    public void ASpriteHoldsLoopsStopsFlipsAndReloads()
    {
        Scenes.Play("Level");
        Scenes.Run(2);
        LwfSprite sprite = Tiles()[0].GetComponent<LwfSprite>();
        sprite.PlayAnimation("Illuminating", LwfSprite.AnimationType.PlayOnce);
        Scenes.Run(25);
        Assert.Equal("Illuminating:13", Scenes.Shown(sprite));
        sprite.PlayAnimation("Illuminating", LwfSprite.AnimationType.Loop);
        Scenes.Run(20);
        Assert.InRange(sprite.lwf.rootMovie.currentFrame, 4, 6);
        sprite.PlayAnimation("Lit", LwfSprite.AnimationType.Stop);
        Scenes.Run(5);
        Assert.Equal("Lit:15", Scenes.Shown(sprite));

        sprite.lwf.width = 8;
        sprite.Flip(true);
        Assert.Equal((-1f, 8f), (sprite.lwf.rootMovie.scaleX, sprite.lwf.rootMovie.x));
        sprite.Flip(false);
        Assert.Equal((1f, 0f), (sprite.lwf.rootMovie.scaleX, sprite.lwf.rootMovie.x));

        LWF.LWF before = sprite.lwf;
        sprite.reloadImages();
        Assert.NotSame(before, sprite.lwf);
        Assert.Equal(new[] { 14, 15 }, sprite.lwfFlags["Lit"]);
    }
}
